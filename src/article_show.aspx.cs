/*
 * Renders one article page. Page_Load reads the article and its sort by the numeric id parameter,
 * builds the breadcrumb in text1 and the body label, then gathers every reply into retext. On the
 * first request it also records the visit through idcheck, fills the side panel through
 * Label1show, and adds one to look_count when the caller's address differs from the stored lastip.
 * Button1_Click checks a posted reply against lockip and a three-minute limit per address, stores
 * it and rebuilds retext. The Session key leftshow is set true on first load and false by
 * close2_Click, and it decides whether a reply post rebuilds the side panel.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;

namespace gardavo 
{
	public class article_show : System.Web.UI.Page
	{
		/// <summary>
		/// Minutes in a 30-day month (30 × 1440), a day (24 × 60) and an hour.
		/// </summary>
		protected const int monthint=43200;
		protected const int dayint=1440;
		protected const int hourint=60;
		/// <summary>
		/// One connection is shared by every method, and each opens and closes it around its own
		/// queries, so a method must be entered with Con closed.
		/// </summary>
		protected SqlConnection Con=new SqlConnection(ConfigurationSettings.AppSettings["SqlConn"]); 
		protected  SqlCommand mycmd;
		protected  SqlDataReader dr;
		protected  string sql;
		protected  string lastip;
	    protected  string checkip;
	    protected  string article_name;
        protected System.Web.UI.WebControls.Label article_body;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.LinkButton close2;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.TextBox body;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected   int id;
        protected   int i;
	    public      string text1;
	    public      string text2;
	    public      string text3;
	    public      string articlenames;
	    public      string outgarde;
	    /// <summary>
	    /// Starts empty because both reply loops build it by appending.
	    /// </summary>
	    public      string retext="";
            protected   other idcheck=new other();
        private void Page_Load(object sender, System.EventArgs e)
        {
			// The raw id parameter is parsed only after idcheck.checkid returns true for it;
			// otherwise the request goes to error.htm.
			if(idcheck.checkid(Request.Params["id"]))
			{
				id=int.Parse(Request.Params["id"]);
				// Readers below use column positions: 0 sort id, 1 sort name, 2 title, 3 body, 4
				// lastip, 5 difficulty. Reordering this select list shifts every one of them.
				sql="select a.id,a.sort,b.article_name,b.article_body,b.lastip,b.difficulty from sorts a,article b where b.from_sortid=a.id and b.id="+id;
				Con.Open();
				mycmd=new SqlCommand(sql,Con);
				dr=mycmd.ExecuteReader();
				// When no article matches, text1 and the body label stay unset, but the reply
				// query below still runs.
				if(dr.Read())
				{
					article_name=dr[2].ToString();
					articlenames=dr[2].ToString();
					lastip=dr[4].ToString();
					outgarde=dr[5].ToString();
					// A 30-character title keeps its first 25 characters plus "...", while
					// articlenames keeps the full title.
					if(article_name.Length>25)article_name=article_name.Remove(25,article_name.Length-25)+"...";
					text1="&nbsp;<img src='images/ico1.gif' width=8 height=8 border=0>&nbsp;<a href='article.aspx?typeid="+dr[0].ToString()+"'>"+dr[1].ToString()+"</a>&nbsp;<img src='images/ico1.gif' width=8 height=8 border=0>&nbsp;"+article_name+"";
					article_body.Text="&nbsp;&nbsp;"+idcheck.Ubbcode(dr[3].ToString());

				}
				dr.Close();
				sql="select ip,retime,rebody from revert where fromid="+id;
				mycmd=new SqlCommand(sql,Con);
				dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					// Each reply adds two table rows, a header with address and time and then the
					// body passed through Ubbcode.
					retext=retext+"<tr><td height=25 bgcolor=#dddddd align=center><strong>ip:"+dr[0].ToString()+"&nbsp;&nbsp;&nbsp;&nbsp;回复时间:"+dr[1].ToString()+"</strong></td></tr><tr><td bgcolor=#ffffff align=center>"+idcheck.Ubbcode(dr[2].ToString())+"</td></tr>";
				}
				dr.Close();
				Con.Close();
				// The visit is recorded and the side panel built only on the first GET, not on
				// postbacks from the reply button or the close link.
				if(!IsPostBack)
				{
					idcheck.online(DateTime.Now,idcheck.getip());
					// Con was closed just above, which Label1show needs because it opens the
					// connection itself.
					Label1show();
					Session["leftshow"]=true;
					checkip=idcheck.getip();
					checkip=checkip.Trim();
					// A repeat view from the stored address is not counted. For example, A views
					// (count +1, lastip becomes A), A views again (no change), then B views (+1,
					// lastip becomes B).
					if(checkip!=lastip)
					{
						sql="update article set look_count=look_count+1,lastip=@lastip where id="+id;
						mycmd=new SqlCommand(sql,Con);
						mycmd.Parameters.Add(new SqlParameter("@lastip",checkip));
						// The connection was closed after the reply query, so it is reopened for
						// this update.
						Con.Open();
						mycmd.ExecuteNonQuery();
						Con.Close();
					}
				}
			}else
				Response.Redirect("error.htm");
        }
		/// <summary>
		/// Builds two lists of up to ten articles ordered by look_count, all articles into text2
		/// and those with iscmd=1 into text3, and wraps them in panel markup for Label1. text2 and
		/// text3 are appended to and never reset, so it runs at most once per request: on the first
		/// load, or after a reply post.
		/// </summary>
		private void Label1show()
		{
				sql="select top 10 a.id,a.article_name,a.look_count,b.sort from article a,sorts b where a.from_sortid=b.id order by a.look_count desc";
				mycmd=new SqlCommand(sql,Con);
				Con.Open();
				dr=mycmd.ExecuteReader();
				i=10;
				while(dr.Read())
				{
					i--;
					article_name=dr[1].ToString();
					// Link text is cut to 15 characters plus "...", and the tooltip keeps the full
					// title, the sort and the view count.
					if(article_name.Length>15)article_name=article_name.Remove(15,article_name.Length-15)+"...";
					this.text2=text2+"&nbsp;&nbsp;<a title='文章名称:"+dr[1].ToString()+"<br>所属类别:"+dr[3].ToString()+"<br>查看次数:"+dr[2].ToString()+"' href='article_show.aspx?id="+dr[0].ToString()+"'>"+article_name+"</a><br>";
				}
				dr.Close();
				sql="select top 10 a.id,a.article_name,a.look_count,b.sort from article a,sorts b where a.iscmd=1 and a.from_sortid=b.id order by a.look_count desc";
				mycmd=new SqlCommand(sql,Con);
				dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					article_name=dr[1].ToString();
					if(article_name.Length>15)article_name=article_name.Remove(15,article_name.Length-15)+"...";
					this.text3=text3+"&nbsp;&nbsp;<a title='文章名称:"+dr[1].ToString()+"<br>所属栏目:"+dr[3].ToString()+"<br>查看次数:"+dr[2].ToString()+"' href='article_show.aspx?id="+dr[0].ToString()+"'>"+article_name+"</a><br>";
				}
				dr.Close();
				Con.Close();
				string downhot="<td width=200 valign=top bgcolor=#ffffff><table width=200 border=0 align=center cellpadding=0 cellspacing=0 class='TableBorder'><tr><td height=25 align=center bgcolor=#6b696b><strong><font color='#ffffff'>热门文章</font></strong></td>";
				downhot=downhot+"<td width=1 background='images/de1.gif'></td></tr><tr><td height='4' colspan='2' background='images/de1.gif'></td></tr><tr><td height='20' colspan='2'>"+text2+"<br></td></tr></table><table width=200 border=0 align=center cellpadding=0 cellspacing=0 class='TableBorder'>";
				downhot=downhot+"<tr><td height=25 align=center bgcolor=#6b696b><strong><font color=#ffffff>推荐文章</font></strong></td><td width=1 background='images/de1.gif'></td></tr><tr><td height=4 colspan=2 background='images/de1.gif'></td></tr><tr><td height=20 colspan=2>"+text3+"<br></td></tr></table></td>";
				Label1.Text=downhot;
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
			this.close2.Click += new System.EventHandler(this.close2_Click);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Clears and hides the panel and its close link, and stores false so that later reply
		/// posts skip rebuilding it.
		/// </summary>
		private void close2_Click(object sender, System.EventArgs e)
		{
			Label1.Text="";
			Label1.Visible=false;
			close2.Visible=false;
			Session["leftshow"]=false;
		}

		/// <summary>
		/// strok stays empty only when every check passes. A later failing check replaces an
		/// earlier message.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			DateTime now=System.DateTime.Now;
			string strok="";
			// A whitespace-only reply sets a message, but the address checks still run and can
			// overwrite it.
			if(body.Text.Trim().Length<1){strok="对不起,回复不能全为空格";}
			sql="select id from lockip where ip=@ip";
			mycmd=new SqlCommand(sql,Con);
			mycmd.Parameters.Add(new SqlParameter("@ip",idcheck.getip()));
			Con.Open();
			dr=mycmd.ExecuteReader();
			if(dr.Read())
			{
				strok="对不起,你的IP已被锁定不能回复";
				dr.Close();
			}
			else
			{
				dr.Close();
				// datediff in minutes: a reply from this address 2 minutes ago blocks the post,
				// while one from 3 minutes ago does not.
				sql="select ip from revert where ip=@ip and datediff(n,retime,getdate())<3";
				mycmd=new SqlCommand(sql,Con);
				mycmd.Parameters.Add(new SqlParameter("@ip",idcheck.getip()));
				dr=mycmd.ExecuteReader();
				if(dr.Read())strok="系统怀疑你灌水,请稍后再回复!";
				dr.Close();
			}
			if(strok=="")
			{
				// id was set by Page_Load earlier in this same request, since Load runs before the
				// click event.
				sql="insert into revert(fromid,retime,ip,rebody) values("+id+",@retime,@ip,@rebody)";
				mycmd=new SqlCommand(sql,Con);
				mycmd.Parameters.Add(new SqlParameter("@retime",now));
				mycmd.Parameters.Add(new SqlParameter("@ip",idcheck.getip()));
				// The body is stored after idcheck.HTMLEncode and later displayed through Ubbcode.
				mycmd.Parameters.Add(new SqlParameter("@rebody",idcheck.HTMLEncode(body.Text)));
				mycmd.ExecuteNonQuery();
				sql="select ip,retime,rebody from revert where fromid="+id;
				mycmd=new SqlCommand(sql,Con);
				dr=mycmd.ExecuteReader();
				// Page_Load already filled retext in this request, so it is reset here to keep
				// replies from being listed twice.
				retext="";
				while(dr.Read())
				{
					retext=retext+"<tr><td height=25 bgcolor=#dddddd align=center><strong>ip:"+dr[0].ToString()+"&nbsp;&nbsp;&nbsp;&nbsp;回复时间:"+dr[1].ToString()+"</strong></td></tr><tr><td bgcolor=#ffffff align=center>"+idcheck.Ubbcode(dr[2].ToString())+"</td></tr>";
				}
				dr.Close();
			}
			else
				Response.Write("<script>alert(\""+strok+"\")</script>");
			// Reached on both paths. Every reader is already closed at this point.
			Con.Close();
			try
			{
				// If leftshow is missing or not a bool, the cast throws, and the catch reloads the
				// article as a fresh GET.
				if((bool)Session["leftshow"])Label1show();
			}catch
			{
				Response.Redirect("article_show.aspx?id="+id);
			}
			
		}
	}
}
