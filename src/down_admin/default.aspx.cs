/*
 * Admin login page. Page_Load shows the management panels when the session already passes
 * checkadmin, and the login panel otherwise. login_Click reads the account's errorcount, refuses
 * accounts with 5 or more failures, then compares the MD5 hash of the password. A success stores
 * the session values and resets the count; a wrong password for a known name adds one to it.
 * Unknown names, successes and known-name failures are appended to the log file named by the
 * logfile setting.
 */
namespace gardavo.down_admin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.Configuration;
	using System.IO;
	using System.Web.Security;  
	/// <summary>
	///		down_admin_default 的摘要说明。
	/// </summary>
	public class _default : System.Web.UI.Page
	{
		protected System.Data.SqlClient.SqlConnection Con=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);//申明连接。这些命令具体见ASP.NET类库帮助文档。
		protected System.Web.UI.WebControls.TextBox name;
		protected System.Web.UI.WebControls.TextBox pwd;
		protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator2;
		protected System.Web.UI.WebControls.Button login;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected SqlCommand cmd;
		protected SqlDataReader dr;
		protected string sql;
		/// <summary>
		/// A path relative to this page; it is passed through Server.MapPath each time the log is
		/// written.
		/// </summary>
		protected string log =ConfigurationSettings.AppSettings["logfile"];//获取存储日志文件的文件名
		protected System.Web.UI.WebControls.Panel showlogin;
		protected other isadmin=new other();//实例化外部DLL
		protected System.Web.UI.WebControls.Panel Panel1;
		protected int id;
		protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator1;
		protected System.Web.UI.WebControls.Panel leftshow;
	  
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (isadmin.check_ip( isadmin.getip()))//以下的判断方式为必须的,会根据不同IP来锁定管理系统
			{
				Response.Write("<script>alert(\"对不起,你的IP已被锁定\");window.location.href='../error.htm';</script>");
				Response.End();
			}
			else if(isadmin.checkadmin(Session["username"],Session["ispass"]))
				//判断是否已经存在用户名和密码变量
			{
				//已存在用户名和密码
				Panel1.Visible=true;
				leftshow.Visible=true;
			}
			else
			{
				showlogin.Visible=true;
				//显示登陆面板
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
			this.login.Click += new System.EventHandler(this.login_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void login_Click(object sender, System.EventArgs e)
		{
			// check holds the alert script that is registered for the browser.
			string textname,textpwd,check;//check为错误信息，依情况打印
			bool findname=false;
			int errorcount=0;//定义一个错误次数的变量
			// With 5, an account whose errorcount has reached 5 is refused before its password is
			// checked.
			int max_errorcount=5;//最多错误次数，此数据为一个参考数，用户可根据实际情况自行修改
			textname=name.Text;//记录文本框内容
			textpwd=pwd.Text;//记录文本框内容
				sql="select errorcount from userdata where admin_name=@admin_name";
				cmd=new SqlCommand(sql,Con);
				cmd.Parameters.Add(new SqlParameter("@admin_name",textname));
				Con.Open();
				dr=cmd.ExecuteReader();
				// For an unknown name, errorcount stays 0 and findname stays false, so the lock
				// check passes and the password query simply finds no row.
				if(dr.Read())
				{
					// 该用户名已存在，设置相应变量
					errorcount=(int)dr[0];
					findname=true;
				}
			
				else
				{
					//登陆失败，并记录用户状况在日志文件中，提醒管理员注意
					StreamWriter file=new StreamWriter(Server.MapPath(log),true,System.Text.Encoding.Default);
					// The true argument opens the file for appending, so each attempt adds one
					// line to the log.
					file.WriteLine("ip:"+isadmin.getip()+"在时间:"+DateTime.Now.ToString()+"使用非法用户名:"+textname+"登陆失败");
					file.Close();
				}
				Con.Close();
				// The count read before this attempt decides: after five failed tries errorcount
				// is 5, and the sixth attempt is refused even with the right password.
				if(errorcount>=max_errorcount)
				{
					check="<script language=javascript> alert(\"该管理员账号已被锁定\")</script>";
					this.Page.RegisterStartupScript("Setfirstfocus", check); //注册脚本
				}
				else
				{
					// 加密输入的密码
					textpwd=FormsAuthentication.HashPasswordForStoringInConfigFile(textpwd,"MD5");
					//判断用户名密码是否正确
					sql="select admin_name from userdata where admin_name=@admin_name and admin_pwd=@admin_pwd";
					cmd=new SqlCommand(sql,Con);
					cmd.Parameters.Add(new SqlParameter("@admin_name",textname));
					cmd.Parameters.Add(new SqlParameter("@admin_pwd",textpwd));
					Con.Open();
					dr=cmd.ExecuteReader();
					if(dr.Read())
					{
						// These two session values are what checkadmin receives on the other admin
						// pages.
						Session["username"]=dr[0].ToString();//session变量username
						Session["ispass"]="true";//session变量ispass
						Con.Close();
						// A successful login clears the failure count.
						sql="update userdata set errorcount=0 where admin_name=@admin_name";// 成功登陆,销零
						cmd=new SqlCommand(sql,Con);
						cmd.Parameters.Add(new SqlParameter("@admin_name",textname));
						Con.Open();
						cmd.ExecuteNonQuery();
						Con.Close();
						Panel1.Visible=true;
						leftshow.Visible=true;
						showlogin.Visible=false;//显示管理面板隐藏登陆面板
						StreamWriter file=new StreamWriter(Server.MapPath(log),true,System.Text.Encoding.Default);
						file.WriteLine("ip:"+isadmin.getip()+"在时间:"+DateTime.Now.ToString()+"使用合法用户名:"+textname+"登陆成功");
						file.Close();
					}
					else
					{
						Con.Close();
						// An unknown name gets no alert and no count change; it was only logged
						// above.
						if(findname)
						{
							sql="update userdata set errorcount=errorcount+1 where admin_name=@admin_name";
							cmd=new SqlCommand(sql,Con);
							cmd.Parameters.Add(new SqlParameter("@admin_name",textname));
							Con.Open();
							cmd.ExecuteNonQuery();//这一条命令是记录密码错误次数，当错误次数答到最高次数后将禁用该账号
							Con.Close();
							// The alert uses the count read before this failure: with errorcount
							// 3, it shows 5-3-1 = 1 chance left, and the database now holds 4.
							int count=max_errorcount-errorcount-1;//记录剩余次数
							check="<script language=javascript> alert(\"密码错误,你还有"+count+"次机会\")</script>";
							this.Page.RegisterStartupScript("Setfirstfocus", check); //注册脚本
							StreamWriter file=new StreamWriter(Server.MapPath(log),true,System.Text.Encoding.Default);
							file.WriteLine("ip:"+isadmin.getip()+"在时间:"+DateTime.Now.ToString()+"使用合法用户名:"+textname+"和错误密码"+"登陆失败");
							file.Close();
						}
					}
				}
			
		}
		}
}
