/*
 * Admin page that lists columns with typeid 1 as table rows in out_sort, which the markup prints.
 * Each row links to add_soft.aspx for that column and has an icon that calls the registered
 * displaythis script, which loads frame_type.aspx for the column into frame1. The list is rebuilt
 * on every request, postback or not.
 */
namespace gardavo.down_admin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	// 软件栏目列表
	#region 代码……
	public class sort_list : System.Web.UI.Page
	{
		protected System.Data.SqlClient.SqlConnection Con =new System.Data.SqlClient.SqlConnection (System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);
		protected System.Data.SqlClient.SqlCommand cmd;
		protected System.Data.SqlClient.SqlDataReader dr;
		protected string sql;
		public string out_sort;
		protected other ubbid= new other();

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (ubbid.check_ip(ubbid.getip()))
			{
				Response.Write("<script>alert(\"对不起,你的IP已被锁定\");window.location.href='../error.htm';</script>");
				Response.End();
			}
			else
				if(!ubbid.checkadmin(Session["username"],Session["ispass"]))
			{
				Response.Write("<script>alert(\"请先登陆\");window.location.href='default.aspx';</script>");
				Response.End();
			}
			// displaythis takes the numeric column id and builds frame_type.aspx?id= from it.
			string csStartupScript =@"<script language=javascript> function displaythis(frame_id){ frame1.location=""frame_type.aspx?id=""+frame_id;} </script>";
			Page.RegisterStartupScript("Setfirstfocus",csStartupScript);

			sql="select id,sort from sorts where typeid=1 order by id";
			Con.Open();
			cmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			dr=cmd.ExecuteReader();
			while (dr.Read())
			{
				// dr[0] is cast to int, so the same numeric id goes into both the add_soft link
				// and the displaythis call.
				out_sort+="<tr><td bgcolor='#FFFFFF' align='center' height=20>&nbsp;<a title='请选择您要添加的对象后方可进入软件添加界面' href='add_soft.aspx?id="+(int)dr[0]+"'>"+dr[1].ToString()+"</a></td><td><a href='javascript:void(null)'><img alt='单击可以看到该栏目的相关分类' onclick=\"displaythis("+(int)dr[0]+")\" src='gif/filebox.gif' width=21 height=16 border=0></a></td></tr>";
			}			
			Con.Close();
		}

		#region 代码……
		override protected void OnInit(EventArgs e)
		{	
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
	#endregion

}
