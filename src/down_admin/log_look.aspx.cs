/*
 * Admin page that shows the login log file named by the logfile app setting and can empty it.
 * After the locked-IP and login checks, log_show reads the whole file into the logshow label, one
 * line per <br>, and adds a download link. clear_log_Click overwrites the file with a single start
 * line and shows it again.
 */
namespace gardavo.down_admin
{
	using System;
	using System.IO;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	// 查看及清除登陆日志
	#region 代码……
	public class log_look : System.Web.UI.Page
	{
		
		protected System.Web.UI.WebControls.Button clear_log;
		protected System.IO.StreamWriter fs;
		protected System.Web.UI.WebControls.Label logshow;
		protected string logfile=System.Configuration.ConfigurationSettings.AppSettings["logfile"];
		protected System.IO.StreamReader rs;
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
			if(!Page.IsPostBack)
				log_show();
		}

		private void log_show()
		{
			// Server.MapPath turns the configured virtual path into a disk path. Reading and
			// writing both use the system default encoding, so the text round-trips.
			rs = new StreamReader(Server.MapPath(logfile),System.Text.Encoding.Default);
			string tempstr="<strong>登陆日志</strong><br>";

			string temp;
			// Peek returns -1 only at end of file, so every line, including the last, is read.
			while(rs.Peek()>-1)
			{
				temp=rs.ReadLine();
				tempstr+=temp+"<br>";				
			}
			rs.Close();
			tempstr+="<br>*注若日志太多了,可能会影响到日志写入的速度,建议将日志下载到自己电脑上,再清除服务器上的日志.<br><a href=\""+ logfile+ "\">下载日志</a>(<FONT color=#ff6633>不能直接下载请点鼠标右键,选择目标另存为</FONT>)";
			logshow.Text=tempstr;
		}
		#region 代码……
		override protected void OnInit(EventArgs e)
		{	
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.clear_log.Click += new System.EventHandler(this.clear_log_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void clear_log_Click(object sender, System.EventArgs e)
		{
			// Passing false for append truncates the file before the timestamped start line is
			// written.
			fs = new StreamWriter(Server.MapPath(logfile),false,System.Text.Encoding.Default);
			fs.WriteLine(System.DateTime.Now+"开始统计:");
			fs.Close();
			log_show();		
		}		
	}
	#endregion

}
