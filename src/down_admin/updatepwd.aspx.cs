/*
 * Admin page for changing the logged-in administrator's password. After the locked-IP and login
 * checks, login_Click loads the userdata row for Session username. It refuses once errorcount
 * reaches five, counts a wrong old password against errorcount, and otherwise stores the MD5 hash
 * of the new password. Whatever the outcome, the session is cleared and the browser is sent to
 * default.aspx.
 */
namespace gardavo.down_admin
{
	using System;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.Security;

	// 修改密码
	#region 代码……
	public class updatepwd : System.Web.UI.Page
	{

		protected System.Web.UI.WebControls.Button login;
		protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator2;
		protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator1;
		protected System.Web.UI.WebControls.TextBox oldpwd;
		protected System.Web.UI.WebControls.TextBox pwd1;
		protected System.Web.UI.WebControls.TextBox pwd2;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected System.Web.UI.WebControls.CompareValidator CompareValidator1;
		protected System.Data.SqlClient.SqlCommand cmd;
		protected System.Data.SqlClient.SqlDataReader dr;
		protected string sql;
		protected int id;
		protected System.Data.SqlClient.SqlConnection Con =new System.Data.SqlClient.SqlConnection (System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);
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
		}

		#region 代码……
		override protected void OnInit(EventArgs e)
		{	
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.login.Click += new System.EventHandler(this.login_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void login_Click(object sender, System.EventArgs e)
		{			
			string oldpassword=oldpwd.Text;
			string newpassword=pwd1.Text;
			int id;
			string admin_pwd,script;
			int count=0;
			// Once errorcount reaches 5, every change is refused; nothing here lowers the count.
			const int maxcount=5;
			bool readok=true;

			//对密码进行md5加密
			oldpassword =System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(oldpassword, "MD5");
			
			// Stored passwords are MD5 hashes from HashPasswordForStoringInConfigFile, so the old
			// password was hashed above before this comparison.
			sql="select id,errorcount,admin_pwd from userdata where admin_name=@admin_name";
			cmd= new SqlCommand(sql,Con);
			cmd.Parameters.AddWithValue("@admin_name",Session["username"].ToString());
			Con.Open();		
			dr=cmd.ExecuteReader();
			try
			{
				// A missing row is turned into an exception, so the catch handles it the same way
				// as a reader failure: it closes the connection and sets readok to false.
				if(!dr.Read()) throw new InvalidOperationException();
			}
			catch
			{
				Con.Close();
				Response.Write("<script>alert(\"发生错误,密码修改失败\")</script>");
				readok=false;
			}
			if(readok)
			{
				id=(int)dr[0];
				count=(int)dr[1];
				admin_pwd=dr[2].ToString();
			
				Con.Close();
				// With count at or above five, even a correct old password is refused.
				if(count>=maxcount)
				{
					Response.Write("<script>alert(\"发生错误,密码修改失败\")</script>");
				}
				else if(admin_pwd!=oldpassword)
				{
					// Each wrong old password adds one to errorcount, so after five failures the
					// branch above refuses every attempt.
					sql="update userdata set errorcount=errorcount+1 where id="+id;
					cmd=new SqlCommand(sql,this.Con);
					Con.Open();
					cmd.ExecuteNonQuery();
					Con.Close();
					Response.Write("<script>alert(\"发生错误,密码修改失败\")</script>");
				}
				else
				{
					// The new password is hashed the same way as the old one, so the stored value
					// stays comparable with the check above.
					newpassword =FormsAuthentication.HashPasswordForStoringInConfigFile(newpassword, "MD5");
					sql="update userdata set admin_pwd='"+newpassword +"' where id="+id;

					cmd=new SqlCommand(sql,this.Con);
					Con.Open();
					cmd.ExecuteNonQuery();
					Con.Close();
					script=@"<script language=javascript> alert(""密码修改成功,请用新密码登陆"");window.location.href='default.aspx';</script>";
					Page.RegisterStartupScript("Setfirstfocus",script);
				}
			}
			// The session is cleared on every path, including failures, so any outcome requires a
			// fresh login.
			Session["username"]=null;
			Session["ispass"]=null;
			
			// RegisterStartupScript ignores a key that is already registered. On success, the
			// earlier alert-and-redirect script is kept; on every other path this plain redirect
			// is emitted.
			script=@"<script language=javascript>window.location.href='default.aspx';</script>";
			Page.RegisterStartupScript("Setfirstfocus",script);	
		}
	}
	#endregion

}
