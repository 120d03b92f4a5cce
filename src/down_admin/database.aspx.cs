/*
 * Backs up, restores and deletes one backup file, backdata/backdata.bak, under this page's folder.
 * Page_Load checks the IP and session; when the file exists, it shows its size, disables the
 * backup button, shows the delete/download panel and builds the download link. Backup runs only
 * when the file is absent and restore only when it is present, so at most one backup exists.
 * Successful actions reload database.aspx, so Page_Load refreshes this state.
 */
namespace gardavo.down_admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.IO;
	/// <summary>
	///		down_admin_database 的摘要说明。
	/// </summary>
	public class database : System.Web.UI.Page
	{
		protected System.Data.SqlClient.SqlConnection Con=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);//申明连接
		protected other ubbid=new other();//实例化外部DLL
		protected System.Web.UI.WebControls.Button deldata;
		protected System.Web.UI.WebControls.Panel showdel;
		protected System.Web.UI.WebControls.Button backto;
		/// <summary>
		/// datasize and downchar are public so the markup can print them; both stay null when no
		/// backup file exists.
		/// </summary>
		public string datasize;
		public string downchar;
		protected string path;
		protected string xpath;
		protected string sql;
		protected SqlCommand cmd;
		protected System.Web.UI.WebControls.Button Button1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if (ubbid.check_ip( ubbid.getip()))//以下的判断方式为必须的
			{
				Response.Write("<script>alert(\"对不起,你的IP已被锁定\");window.location.href='../error.htm';</script>");
				Response.End();
			}
			else if (!ubbid.checkadmin(Session["username"],Session["ispass"]))
			{
				Response.Write("<script>alert(\"请先登陆\");window.location.href='default.aspx';</script>");
				Response.End();
			}
			path=Server.MapPath("backdata/backdata.bak");
			FileInfo temp=new FileInfo(path);
			if(File.Exists(path))
			{
				//存在文件
				datasize="当前数据库名称:"+temp.Name+"<br>当前数据库大小:"+temp.Length/1024+"KB";
				// Backup stays off while a file exists, matching the check in backto_Click.
				backto.Enabled=false;//备份数据
				showdel.Visible=true;//显示下载面板
				downchar="<a href='backdata/backdata.bak'>数据库下载</a>";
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
			this.backto.Click += new System.EventHandler(this.backto_Click);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.deldata.Click += new System.EventHandler(this.deldata_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void backto_Click(object sender, System.EventArgs e)
		{
			if(File.Exists(Server.MapPath("backdata/backdata.bak")))
			Response.Write("<script>alert(\"原先备份的数据库未删除,所以无法备份\")</script>");
			else
			{
			try
			{
				
				// The database and the file path are sent as parameters; the path is the same
				// backdata.bak that the existence checks look at.
				sql="use "+this.Con.Database+";";
				sql+=" backup database @dbname to disk=@path";
				cmd=new SqlCommand(sql,Con);
				cmd.Parameters.Add(new SqlParameter("@dbname",SqlDbType.Char));
				cmd.Parameters.Add(new SqlParameter("@path",SqlDbType.Char));
				cmd.Parameters["@dbname"].Value=this.Con.Database;
				cmd.Parameters["@path"].Value=this.Server.MapPath("backdata")+"\\backdata.bak";
			   
				Con.Open();
				cmd.ExecuteNonQuery();
				Con.Close();
				Response.Write("<script>alert('备份成功！');window.location.href='database.aspx';</script>");
			}
			catch
			{
				// The exception may come after Open, so the connection is closed here too.
				Con.Close();
				Response.Write("<script>alert(\"备份数据库失败,可能是管理员禁用了此功能\\n请联系服务器管理员\")</script>");
			}
			}
		}

		private void deldata_Click(object sender, System.EventArgs e)
		{
			if (File.Exists(Server.MapPath("backdata/backdata.bak")))
			{
				try
				{
					// Deleting the file lets the next load enable backup again and hide the panel.
					File.Delete(Server.MapPath("backdata/backdata.bak"));
					Response.Write("<script>alert(\"删除成功\");window.location.href='database.aspx';</script>");
				}
				catch
				{
					Response.Write("<script>alert(\"删除操作时出现错误,\\n请检查你的服务器是否支持文件删除操作\")</script>");

				}

			}
			else
			{
				Response.Write("<script>alert(\"要删除的对象不存在\")</script>");
			}
		}

		private void Button1_Click(object sender, System.EventArgs e)
		{
			if(!File.Exists(Server.MapPath("backdata/backdata.bak")))
				Response.Write("<script>alert(\"数据库备份文件不存在\\n无法还原！\")</script>");
			else
			{		
			try
			{
				// The restore runs from master, so this connection is not using the database being
				// restored.
				sql="use master;";
				sql+=" restore database @dbname from disk=@path";
				cmd=new SqlCommand(sql,Con);
				cmd.Parameters.Add(new SqlParameter("@dbname",SqlDbType.Char));
				cmd.Parameters.Add(new SqlParameter("@path",SqlDbType.Char));
				cmd.Parameters["@dbname"].Value=this.Con.Database;
				cmd.Parameters["@path"].Value=this.Server.MapPath("backdata")+"\\backdata.bak";
			   
				// cmd.Connection is Con, so the Con.Close in the catch block closes this same
				// connection.
				cmd.Connection.Open();
				cmd.ExecuteNonQuery();
				cmd.Connection.Close();
				Response.Write("<script>alert('还原成功！');window.location.href='database.aspx';</script>");
			}
			catch
			{
				Con.Close();
				Response.Write("<script>alert(\"数据还原失败,可能是服务器管理员禁止了此功能\\n请自行联系管理员\")</script>");
			}
			}
		}
}
}
