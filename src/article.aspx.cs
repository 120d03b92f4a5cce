/*
 * Shows the article list page for one column. It reads the column's name, builds two HTML link
 * lists of the ten most viewed articles (all articles, and only those with iscmd=1), and binds a
 * paged DataGrid of the column's own articles. Page_Load fills text1, text2 and text3, which the
 * markup reads as public strings. articlebind reads the shared id and pageindex fields, and
 * change_page sets pageindex before it rebinds. Every query shares the single Con connection,
 * which is opened and closed around each reader.
 */
namespace gardavo
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	//文章点击
	#region 代码……
	public class article : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid articlelist;
		protected System.Data.SqlClient.SqlCommand mycmd;
		protected System.Data.SqlClient.SqlDataReader dr;
		protected string sql;
		protected System.Data.DataSet ds = new DataSet();
		protected SqlDataAdapter Cmd;
		protected System.Data.DataTable dt = new DataTable();
		protected System.Data.SqlClient.SqlConnection Con =new System.Data.SqlClient.SqlConnection (System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);
		protected int id;
		protected int pageindex = 0;
		protected other idcheck =new other();			
		protected int i;
		protected DataRow drw;
		public string text1,text2,text3;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
			// When checkid rejects typeid, Response.Redirect ends the request, so the queries
			// below never run with an unset id.
			if(idcheck.checkid(Request.Params["typeid"]))
				id=int.Parse(Request.Params["typeid"]);
			else
				Response.Redirect("error.htm");			
			sql="select sort from sorts where id="+ id;
			Con.Open();
			mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			dr=mycmd.ExecuteReader();
			// If no sorts row matches, text1 stays null and the column name renders empty.
			if(dr.Read())	
				text1=dr[0].ToString();
			Con.Close();
			
			sql="select top 10 a.id,a.article_name,a.look_count,b.sort from article a,sorts b where a.from_sortid=b.id order by look_count desc";
			Con.Open();
			mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			dr=mycmd.ExecuteReader();
			// i caps the loop at ten rows, the same limit as the top 10 in the query.
			i=10;
			string temp;
			while(dr.Read()&&i>0)
			{				
				i--;
				temp=dr[1].ToString();
				// A title longer than 15 characters keeps its first 15 characters plus "...". For
				// example, a 20-character title drops its last 5. The full title, column and view
				// count go into the link's title attribute.
				if(temp.Length>15)
					temp=temp.Remove(15,temp.Length-15)+"...";
				text2+="&nbsp;&nbsp;<a title='文章标题:"+dr[1].ToString()+"<br>所属栏目:"+dr[3].ToString()+"<br>查看次数:"+dr[2].ToString()+"' href='article_show.aspx?id="+dr[0].ToString()+"'>"+temp+"</a><br>";
			}
			Con.Close();

			// Same list as text2, limited to rows with iscmd=1, and appended to text3.
			sql="select top 10 a.id,a.article_name,a.look_count,b.sort from article a,sorts b where iscmd=1 and a.from_sortid=b.id order by look_count desc";
			Con.Open();
			mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			dr=mycmd.ExecuteReader();
			i=10;
			while(dr.Read()&&i>0)
			{				
				i--;
				temp=dr[1].ToString();
				if(temp.Length>15)
					temp=temp.Remove(15,temp.Length-15)+"...";
				text3+="&nbsp;&nbsp;<a title='文章标题:"+dr[1].ToString()+"<br>所属栏目:"+dr[3].ToString()+"<br>查看次数:"+dr[2].ToString()+"' href='article_show.aspx?id="+dr[0].ToString()+"'>"+temp+"</a><br>";
			}
			Con.Close();

			// Only the first request records the visitor IP through idcheck.online and binds the
			// grid. On postbacks, change_page does the rebinding.
			if(!Page.IsPostBack)
			{
				//插入本IP
				idcheck.online(System.DateTime.Now,idcheck.getip());
				articlebind();
			}			
		}

		private void articlebind()
		{
			// Fills two tables from one query. thispage holds only PageSize rows, starting at row
			// pageindex. tb1 holds every row, so its count can set VirtualItemCount, which decides
			// how many pages the pager shows.
			sql="select id,article_name,addtime,look_count,difficulty from article where from_sortid="+ id+" order by addtime desc" ;
			Cmd=new SqlDataAdapter(sql,Con);
			Cmd.Fill(ds,pageindex,articlelist.PageSize,"thispage");
			Cmd.Fill(ds,"tb1");
			articlelist.VirtualItemCount=ds.Tables["tb1"].Rows.Count;
			articlelist.DataSource=ds.Tables["thispage"];
			dt=ds.Tables["thispage"];
			i=0;
			while(i<dt.Rows.Count)
			{				
				drw=dt.Rows[i];
				if(drw["article_name"].ToString().Length>18)
					drw["article_name"]=drw["article_name"].ToString().Remove(18,drw["article_name"].ToString().Length-18)+"...";
				i++;
			}
			articlelist.DataBind();
		}
		
		public void change_page(Object sender, DataGridPageChangedEventArgs e) 
		{
			articlelist.CurrentPageIndex = e.NewPageIndex;
			// pageindex is a row offset, not a page number. With PageSize 10 and zero-based page
			// 2, the fill starts at row 20.
			pageindex = articlelist.PageSize * articlelist.CurrentPageIndex;
			articlebind();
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

		/// <summary>
		/// Runs for every created grid item but changes only the pager row. It appends a label
		/// showing the page count and the VirtualItemCount total.
		/// </summary>
		public void pageset(Object sender, DataGridItemEventArgs e) 
		{
			ListItemType type = e.Item.ItemType; 
			if (type == ListItemType.Pager) 
			{ 
				TableCell pager = (TableCell) e.Item.Controls[0]; 
				Label info = new Label(); 
				info.EnableViewState = false; 
				pager.Controls.Add(info); 
				info.Text="&nbsp;&nbsp;&nbsp;&nbsp;共"+articlelist.PageCount+"页&nbsp;&nbsp;&nbsp;&nbsp;共记<font color=\"#FF0000\">"+articlelist.VirtualItemCount+"</font>条记录"; 
				// Stepping by two visits every other pager control, passing over the separators
				// between entries. Links are wrapped in brackets, and the current page, which is a
				// Label, is shown in red.
				for (int i = 0; i < pager.Controls.Count; i=i+2) 
				{ 
					object o = pager.Controls[i];
					if (o is LinkButton) 
					{ 
						LinkButton hbutton = (LinkButton) o; 
						hbutton.Text = "[" + hbutton.Text + "]";
					} 
					else 
					{ 
						Label hlabel = (Label) o; 
						hlabel.Text = "<font color=\"#FF0000\">第" + hlabel.Text + "页</font>";
					} 
				} 
				// Count-2 skips the info label appended above, so the last pager link gets the
				// last-page text and the first link gets the first-page text.
				object first=pager.Controls[0];
				if(first is LinkButton)
				{
					LinkButton hbutton=(LinkButton)first;
					hbutton.Text="首页";
				}
				object last=pager.Controls[pager.Controls.Count-2];
				if(last is LinkButton)
				{
					LinkButton hbutton=(LinkButton)last;
					hbutton.Text="尾页";
				}
			} 
		}
	}
	#endregion

}
