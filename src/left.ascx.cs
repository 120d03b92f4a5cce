/*
 * Fills the sidebar statistics and lists. After calling ubb.online for the current visitor, it
 * counts the online table and reads affiche from basic.xml. It then gathers counts and sums from
 * soft and article, plus how many of each were added today, and renders them into totaldata. Next
 * it builds hotdown from the twenty most downloaded soft rows dated up to now, and cmddown from
 * the twenty most downloaded rows with iscmd=1. Every query opens and closes the shared Con around
 * its reader.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace gardavo 
{
	public class left : System.Web.UI.UserControl
	{
		public      int soft_count;
		public      int new_soft;
		public      int down_count;
		public      int article_count;
		public      int new_article;
		public      int all_lookcount;
		public      int online_count;
		public      int i;
		public      string totaldata;
		protected  SqlCommand cmd;
		protected  SqlDataReader dr;
		protected  string sql;
		public      string hotdown;
		public      string cmddown;
		public      string affiche;
		protected  string short_name;
		protected  int onlinecount;
		protected  DataSet ds=new DataSet();
		protected  DateTime nowtime;
		protected SqlConnection Con=new SqlConnection(ConfigurationSettings.AppSettings["SqlConn"]); 
		protected  other ubb=new other();
        private void Page_Load(object sender, System.EventArgs e)
        {
			ubb.online(DateTime.Now,ubb.getip());
			sql="select count(*) from online";
			cmd=new SqlCommand(sql,Con);
			Con.Open();
			dr=cmd.ExecuteReader();
			dr.Read();
			onlinecount=Convert.ToInt32(dr[0]);
			Con.Close();
			ds.ReadXml(Server.MapPath("basic.xml"));
			// Takes the first column of the first row of the first table read from the file. A
			// file with no rows throws here.
			affiche=ds.Tables[0].Rows[0][0].ToString();
			ds.Clear();
			ds.Dispose();
			// When no row qualifies, sum() is NULL and Convert.ToInt32 throws on DBNull, so the
			// catch reports both values as 0, including the count.
			sql="select count(*) as softcount,sum(downcount) as downcount from soft where soft_names<>''";
			Con.Open();
			cmd=new SqlCommand(sql,Con);
			dr=cmd.ExecuteReader();
			try
			{
				dr.Read();
				soft_count=Convert.ToInt32(dr["softcount"]);
				down_count=Convert.ToInt32(dr["downcount"]);
			}catch
			{
				soft_count=0;
				down_count=0;
			}
			Con.Close();
			// datediff in days below 1 counts rows dated today. A row added yesterday at 23:59
			// gives 1 and is left out.
			sql="select count(*) from soft where datediff(d,addtime,getdate())<1";
			cmd=new SqlCommand(sql,Con);
			Con.Open();
			dr=cmd.ExecuteReader();
			dr.Read();
			new_soft=Convert.ToInt32(dr[0]);
			Con.Close();
			sql="select count(*),sum(look_count) from article";
			cmd=new SqlCommand(sql,Con);
			Con.Open();
			dr=cmd.ExecuteReader();
			// The same DBNull fallback as for soft: an empty article table zeroes both totals.
			try
			{
				dr.Read();
				article_count=Convert.ToInt32(dr[0]);
				all_lookcount=Convert.ToInt32(dr[1]);
			}catch
			{
				article_count=0;
				all_lookcount=0;
			}
			Con.Close();
			sql="select count(*) from article where datediff(d,addtime,getdate())<1";
			Con.Open();
			cmd=new SqlCommand(sql,Con);
			dr=cmd.ExecuteReader();
			dr.Read();
			new_article=Convert.ToInt32(dr[0]);
			totaldata="<TABLE cellSpacing=0 cellPadding=2 width='173' align=center border=0><TBODY><TR><TD height=25 valign='bottom'>·共有软件：<FONT color=#ff0000><STRONG>"+soft_count+"</STRONG></FONT>个</TD></TR><TR><TD>·今日更新软件：<FONT color=#ff0000><STRONG>"+new_soft+"</STRONG></FONT> 个</TD></TR>";
			totaldata=totaldata+"<TR><TD>·软件总下载次数：<FONT color=#ff0000><STRONG>"+down_count+"</STRONG></FONT>次</TD></TR><TR><TD>·共有文章：<FONT color=#ff0000><STRONG>"+article_count+"</STRONG></FONT> 篇</TD></TR><TR><TD>·今日更新文章：<FONT color=#ff0000><STRONG>"+new_article+"</STRONG></FONT>篇</TD></TR>";
			totaldata=totaldata+"<TR><TD>·文章总浏览次数：<FONT color=#ff0000><STRONG>"+all_lookcount+"</STRONG></FONT>个</TD></TR> <TR><TD>·当前在线人数：<FONT color=#ff0000><STRONG>"+onlinecount+"</STRONG></FONT>人</TD></TR><TR><TD height=12></TD></TR></TBODY></TABLE>";
			Con.Close();
			sql="select TOP 20 id,soft_names,downcount,from_type from soft where addtime<=getdate() order by downcount desc";
			cmd=new SqlCommand(sql,Con);
			Con.Open();
			dr=cmd.ExecuteReader();
			// i stops the loop at 20 rows, matching TOP 20.
			i=20;
			while(dr.Read() && i>0)
			{
				i--;
				short_name=dr[1].ToString();
				// Names are cut to 13 characters plus "..." for the link text, and the tooltip
				// shows the full name, category and download count.
				if(short_name.Length>13)short_name=short_name.Remove(13,short_name.Length-13)+"...";
				hotdown=hotdown+"<tr><td height=20>&nbsp;&nbsp;<a title='程序名:"+dr[1].ToString()+"<br>所属类别:["+dr[3].ToString()+"]<br>下载次数:"+dr[2].ToString()+"' href='show.aspx?id="+dr[0].ToString()+"'>"+short_name+"</a></td></tr>";
			}
			Con.Close();
			// Unlike the hot list, this query has no addtime filter, and its tooltip starts with
			// the bare name instead of a label.
			sql="select TOP 20 id,soft_names,downcount,from_type from soft where iscmd=1 order by downcount desc";
			cmd=new SqlCommand(sql,Con);
			Con.Open();
			dr=cmd.ExecuteReader();
			i=20;
			while(dr.Read() && i>0)
			{
				i--;
				short_name=dr[1].ToString();
				if(short_name.Length>13)short_name=short_name.Remove(13,short_name.Length-13)+"...";
				cmddown=cmddown+"<tr><td height=20>&nbsp;&nbsp;<a title='"+dr[1].ToString()+"<br>所属类别:["+dr[3].ToString()+"]<br>下载次数:"+dr[2].ToString()+"' href='show.aspx?id="+dr[0].ToString()+"'>"+short_name+"</a></td></tr>";
			}
			Con.Close();
        }

		#region Web 窗体设计器生成的代码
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
}
