/*
 * Shows one category, chosen by the sortid request value. Page_Load checks that value, then runs
 * three queries on the shared connection Con: text1 gets the category title, output an HTML table
 * of its subtypes, and hotdown up to 15 most-downloaded items. On the first request softlistbind
 * binds one page of items, newest first, to softlist. change_page moves the row offset pageindex
 * and rebinds, and pageset restyles the pager row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
namespace gardavo {
	public class down : System.Web.UI.Page {
		protected SqlCommand mycmd;
		protected SqlDataReader dr;
		protected SqlDataAdapter Cmd;
		protected string sql;
		public string output;
		public string hotdown;
		protected int id;
		protected int id1;
		protected int i=0;
		/// <summary>
		/// Row offset, not a page number, used as the start record for Fill; it is 0 on each new
		/// request until change_page sets it.
		/// </summary>
		protected int pageindex=0;
		protected DataSet ds=new DataSet();
		protected System.Web.UI.WebControls.DataGrid softlist;
		protected SqlConnection Con=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);
		protected other idcheck=new other();
		protected System.DateTime nowtime=System.DateTime.Now;
		public string text1;
		protected System.Web.UI.WebControls.HyperLink Hyperlink2;
		
		private void Page_Load(object sender, System.EventArgs e) {
			//在此处放置用户代码以初始化页面
			//检测并取得参数来源ID
			if (idcheck.checkid(Request.Params["sortid"])) id=int.Parse(Request.Params["sortid"]);
			else Response.Redirect("error.htm");
			//开始装载栏目类别
			//取得类别标题
			sql ="select sort from sorts where id=@id";
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			mycmd.Parameters.Add("@id",SqlDbType.Int).Value=id;
			dr=mycmd.ExecuteReader();
			if (dr.Read()) text1=dr[0].ToString();
			Con.Close();
			//取得类别列表
			sql ="select id,type_name from type_sort where from_sortid=@id";
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			mycmd.Parameters.Add("@id",SqlDbType.Int).Value=id;
			dr=mycmd.ExecuteReader();
			while (dr.Read()) {
				output=output+"<td HEIGHT=20 ALIGN=CENTER><a href='sort_list.aspx?sortid="+dr[0].ToString()+"'>"+dr[1].ToString()+"</a></td>";
				i++;
				// Two cells go in each row: after every even count the row is closed, a one-pixel
				// separator row is added and a new row is opened, so a third subtype starts a new
				// open row.
				if (i%2 ==0) output = output+"</tr><tr><td height=1 background='images/line.gif' colspan=2></td></tr><tr>";
			}
			Con.Close();
			//开始装载软件列表
			sql="select TOP 15 a.id,a.soft_names,a.downcount,a.from_type,b.sort from soft a,sorts b where from_sortid=@id and a.from_sortid=b.id and a.addtime<=getdate() order by a.downcount desc";
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			mycmd.Parameters.Add("@id",SqlDbType.Int).Value=id;
			dr=mycmd.ExecuteReader();
			i=15;
			while (dr.Read() && i >0){
				i--;
				string soft_names=dr[1].ToString();
				// Names longer than 16 characters are cut to their first 16 plus an ellipsis, so a
				// 20-character name shows 16 and '...'; the tooltip keeps the full name.
				if (soft_names.Length > 16) soft_names=soft_names.Remove(16,soft_names.Length -16) + "...";
				hotdown=hotdown+"<tr><td height=20>&nbsp;&nbsp;<a title='软件名称:"+dr[1].ToString()+"<br>所属栏目:"+dr[4].ToString()+"<br>所属类别:"+dr[3].ToString()+"<br>下载次数:"+dr[2].ToString()+"' href='show.aspx?id="+dr[0].ToString()+"'>"+soft_names+"</a></td></tr>";
			}
			Con.Close();
			if (!IsPostBack) {
				//统计在线用户
				idcheck.online(System.DateTime.Now, idcheck.getip());
				//开始装载软件列表
				softlistbind();
			}
		}
		private void softlistbind() {
			sql="select id,soft_names,from_type,addtime,softsize,soft_garde from soft where from_sortid=@id and addtime<=getdate() order by addtime desc";
			Cmd=new SqlDataAdapter(sql,Con);
			Cmd.SelectCommand.Parameters.Add("@id",SqlDbType.Int).Value=id;
			// This Fill loads at most PageSize rows starting at row pageindex into 'thispage' for
			// display; the next Fill loads every matching row into 'tb1' only so its count becomes
			// the grid's virtual item count.
			Cmd.Fill(ds,pageindex,softlist.PageSize,"thispage");
			Cmd.Fill(ds,"tb1");
			softlist.VirtualItemCount=ds.Tables["tb1"].Rows.Count;
			softlist.DataSource=ds.Tables["thispage"].DefaultView;
			softlist.DataBind();
		}
		public void change_page(Object sender,DataGridPageChangedEventArgs e) {
			softlist.CurrentPageIndex=e.NewPageIndex;
			// Turns the page number into a row offset: with PageSize 10 and new page 2, pageindex
			// becomes 20.
			pageindex=softlist.PageSize*softlist.CurrentPageIndex;
			softlistbind();

		}
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent() {	
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		public void pageset(Object sender,DataGridItemEventArgs e) {
			//设置dategrid的页导航
			ListItemType type=e.Item.ItemType;
			if (type ==ListItemType.Pager) {
				TableCell pagetablecell=(TableCell)e.Item.Controls[0];
				Label PageCount = new Label();
				PageCount.EnableViewState = false;
				pagetablecell.Controls.Add(PageCount);
				PageCount.Text = "&nbsp;&nbsp;&nbsp;&nbsp;共"+softlist.PageCount+"页";
				// Visits every second child of the pager cell, putting brackets around each
				// LinkButton and casting any other control there to Label to show it in red as the
				// current page.
				for (int cells = 0; cells < pagetablecell.Controls.Count;cells =cells + 2) {
					//在数字导航两边加入[],添加提示链接
					
					if (pagetablecell.Controls[cells] is LinkButton) {
						LinkButton lctl=(LinkButton)pagetablecell.Controls[cells];
						lctl.Text = "[" + lctl.Text + "]";
					} else {
						Label lctl=(Label)pagetablecell.Controls[cells];
						lctl.Text = "<font color=\"#FF0000\">第"+lctl.Text+"页</font>";
					}
				}
			}
		}
	}
}
