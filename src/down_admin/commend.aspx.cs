/*
 * Sets the iscmd flag of one article row from a radio button list. Page_Load checks the IP and
 * session, parses id and, on first load, selects item 0 when iscmd is true and item 1 otherwise. A
 * change of selection writes 1 or 0 to that article and sends a script that closes the window.
 */
namespace gardavo.down_admin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;

	/// <summary>
	///		down_admin_commend 的摘要说明。
	/// </summary>
	public class commend : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.RadioButtonList RadioButtonList1;
		protected System.Data.SqlClient.SqlConnection Con=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);//申明连接
		protected other ubbid=new other();//实例化外部DLL
		protected SqlCommand cmd;
		protected SqlDataReader dr;
		protected string sql;
		protected int id;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (ubbid.check_ip( ubbid.getip()))//以下的判断方式为必须的
			{
				// A failed check writes a script that closes the window, and Response.End ends the
				// request.
				Response.Write("<script>alert(\"对不起,你的IP已被锁定\");window.close();</script>");
				Response.End();
			}
			else if (!ubbid.checkadmin(Session["username"],Session["ispass"]))
			{
				Response.Write("<script>alert(\"请先登陆\");window.close();</script>");
				Response.End();
			}

			if (ubbid.checkid(Request.Params["id"]))
			{
				id=int.Parse(Request.Params["id"]);
			}
			else
			{
				Response.Redirect("../error.htm");
			}//获取ID


			// Reading only on first load keeps a postback from resetting the selection before the
			// change handler reads it.
			if(!IsPostBack)
			{
				sql="select iscmd from article where id="+id;
				cmd=new SqlCommand(sql,Con);
				Con.Open();
				dr=cmd.ExecuteReader();
				// A missing article leaves both radio items unselected.
				if(dr.Read())
				{
					// (bool) requires a bit value; DBNull would throw an InvalidCastException.
					if((bool) dr[0])
						RadioButtonList1.Items[0].Selected=true;
					else
						RadioButtonList1.Items[1].Selected=true;

				}
				Con.Close();
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.RadioButtonList1.SelectedIndexChanged += new System.EventHandler(this.RadioButtonList1_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void RadioButtonList1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int cmdvalue;
			// "1" maps to 1 and every other value maps to 0, so iscmd only ever receives 0 or 1.
			if(RadioButtonList1.SelectedItem.Value=="1")
				cmdvalue=1;
			else
				cmdvalue=0;
			sql="update article set iscmd="+cmdvalue+" where id="+id;
			cmd=new SqlCommand(sql,Con);
			Con.Open();
			cmd.ExecuteNonQuery();
			Con.Close();
			// The window closes only after the update has run, because this block is emitted in
			// the same response.
			string Script = "<script language=javascript>window.close();</script>"; //定义脚本
            this.Page.RegisterClientScriptBlock("Setfirstfocus", Script); //注册脚本

		}
}
}
