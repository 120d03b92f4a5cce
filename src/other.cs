/*
 * Shared helpers for the site's pages: checking that an id parses as an int, reading the client
 * address, keeping an online table of addresses seen in the last 20 minutes, looking up locked
 * addresses, checking admin login values, and turning reply text into HTML. The database methods
 * share the Con, mycmd, dr and sql fields and open and close the connection themselves, so one
 * instance must not run two of them at once.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Web;

namespace gardavo 
{
	/// <summary>
	/// 公用函数:参数检查,取IP,在线统计,锁定IP,管理员验证,回复编码和UBB代码
	/// </summary>
	public class other
	{
		/// <summary>
		/// Minutes an address stays counted as online after its last request.
		/// </summary>
		protected const int onlineint=20;
		protected SqlConnection Con=new SqlConnection(ConfigurationSettings.AppSettings["SqlConn"]); 
		protected  SqlCommand mycmd;
		protected  SqlDataReader dr;
		protected  string sql;

		/// <summary>
		/// True for anything int.Parse accepts, such as "-5" or " 7 "; "1.5", "", null and values
		/// past the int range give false.
		/// </summary>
		public bool checkid(string id)
		{
			try
			{
				int.Parse(id);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public string getip()
		{
			return HttpContext.Current.Request.UserHostAddress;
		}

		public void online(DateTime nowtime,string ip)
		{
			sql="delete from online where lasttime<@oldtime";
			mycmd=new SqlCommand(sql,Con);
			// With nowtime 12:30, rows last seen before 12:10 are removed.
			mycmd.Parameters.Add("@oldtime",SqlDbType.DateTime).Value=nowtime.AddMinutes(-onlineint);
			Con.Open();
			mycmd.ExecuteNonQuery();
			sql="update online set lasttime=@lasttime where ip=@ip";
			mycmd=new SqlCommand(sql,Con);
			mycmd.Parameters.Add("@lasttime",SqlDbType.DateTime).Value=nowtime;
			mycmd.Parameters.Add("@ip",SqlDbType.NVarChar).Value=ip;
			// No row updated means the address is new, so it is inserted, which keeps one row per
			// address.
			if(mycmd.ExecuteNonQuery()<1)
			{
				sql="insert into online(ip,lasttime) values(@ip,@lasttime)";
				mycmd=new SqlCommand(sql,Con);
				mycmd.Parameters.Add("@ip",SqlDbType.NVarChar).Value=ip;
				mycmd.Parameters.Add("@lasttime",SqlDbType.DateTime).Value=nowtime;
				mycmd.ExecuteNonQuery();
			}
			Con.Close();
		}

		public bool check_ip(string ip)
		{
			bool locked;
			sql="select id from lockip where ip=@ip";
			mycmd=new SqlCommand(sql,Con);
			mycmd.Parameters.Add("@ip",SqlDbType.NVarChar).Value=ip;
			Con.Open();
			dr=mycmd.ExecuteReader();
			locked=dr.Read();
			Con.Close();
			return locked;
		}

		public bool checkadmin(object username,object ispass)
		{
			// Only the exact text "true" counts; "True" gives false.
			return username!=null && ispass!=null && ispass.ToString()=="true";
		}

		public string HTMLEncode(string text)
		{
			return HttpUtility.HtmlEncode(text);
		}

		public string Ubbcode(string text)
		{
			// Line ends become <br> first, so a \r\n pair gives one break. The text is not
			// HTML-encoded here.
			text=text.Replace("\r\n","\n").Replace("\n","<br>");
			// The backreference makes the closing tag match the opening one: [b]x[/b] becomes
			// <b>x</b>, while [b]x[/i] is left as it is.
			text=Regex.Replace(text,@"\[(b|i|u)\](.*?)\[/\1\]","<$1>$2</$1>",RegexOptions.IgnoreCase);
			text=Regex.Replace(text,@"\[url\](.*?)\[/url\]","<a href=\"$1\" target=_blank>$1</a>",RegexOptions.IgnoreCase);
			text=Regex.Replace(text,@"\[url=(.*?)\](.*?)\[/url\]","<a href=\"$1\" target=_blank>$2</a>",RegexOptions.IgnoreCase);
			text=Regex.Replace(text,@"\[img\](.*?)\[/img\]","<img src=\"$1\" border=0>",RegexOptions.IgnoreCase);
			text=Regex.Replace(text,@"\[color=(.*?)\](.*?)\[/color\]","<font color=\"$1\">$2</font>",RegexOptions.IgnoreCase);
			return text;
		}
	}
}
