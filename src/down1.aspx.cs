/*
 * Sends a visitor to a stored download address and counts the download. The referring page must
 * contain show.aspx. The code then looks up the down_addr row by numeric id, adds one to downcount
 * on the owning soft row, and registers a startup script that navigates to the address and goes
 * back in history after three seconds.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
namespace gardavo 
{
	public class down1 : System.Web.UI.Page
	{
        protected SqlConnection Con=new SqlConnection(ConfigurationSettings.AppSettings["SqlConn"]); 
  		protected  string in_addr;
		protected  string sql;
		protected  SqlCommand mycmd;
		protected  SqlDataReader dr;
		protected int id;
        private void Page_Load(object sender, System.EventArgs e)
        {
        	in_addr=Request.ServerVariables["HTTP_REFERER"];
			if( (in_addr=="") || (in_addr==null) )
			{
				Response.Write("<script>alert(\"对不起,您无权限下载\");window.close();</script>");
			}
			else
			{
				if(in_addr.IndexOf("show.aspx")<0)
				{
					Response.Write("<script>alert(\"对不起,您无权限下载\");window.close();</script>");
				}else
				{
					// Response.Redirect ends the response by default, so an id that fails to parse
					// never reaches the query.
					if(!int.TryParse(this.Request.Params["id"],out id)) Response.Redirect("error.htm");
					sql="select dwon_addr,from_softid from down_addr where id="+id;
					Con.Open();
					mycmd=new SqlCommand(sql,Con);
					dr=mycmd.ExecuteReader();
					if(dr.Read())
					{
						in_addr=dr[0].ToString();
						// The cast needs from_softid to hold a non-null int.
						int fromsoft_id=(int)dr[1];
						// Closing the connection also ends the open reader, which is required
						// before another command can run on the same connection.
						Con.Close();//一定要关闭
						sql="update soft set downcount=downcount+1 where id="+fromsoft_id;
						Con.Open();
						mycmd=new SqlCommand(sql,Con);
						mycmd.ExecuteNonQuery();	
						Con.Close();
						string script="<script language=javascript>"
							+"window.location.href='"+in_addr+"';"
							+"setTimeout(\"backto()\",3000);"
							+" function backto() { history.back(); }"
							+"</script>";
						this.Page.RegisterStartupScript("down_back",script);
					}
						else
					{
						Con.Close();
						// Closes the connection here as well, because this branch never reaches
						// the close on the found path.
						Response.Write("<script>alert(\"此下载地址不存在\");history.back();</script>");
					}
				}
			}
        }
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
