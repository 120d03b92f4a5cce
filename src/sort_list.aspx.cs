/*
 * Lists the items of one subtype, chosen by the sortid request value, which is an id in type_sort.
 * Page_Load looks up the subtype's parent category: id and id1 get its id, text1 its title and
 * text2 the subtype name. It then builds the sibling-subtype table in output and the hot list in
 * hotdown from that parent. On the first request softlistbind binds one page of the subtype's
 * items; change_page moves the row offset and rebinds, and pageset restyles the pager.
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
	/// <summary>
	/// 前台软件列表
	/// </summary>
	public class sort_list : System.Web.UI.Page {
		protected DataSet ds=new DataSet();
		protected int i=0;
		public int pageindex=0;
		protected System.Web.UI.WebControls.DataGrid softlist;
		protected SqlCommand mycmd;
		protected SqlDataReader dr;
		protected SqlDataAdapter Cmd;
		protected string sql;
		public string output;
		public string hotdown;
		protected int id;
		/// <summary>
		/// Subtype id from the request; id holds the parent category id looked up from it.
		/// </summary>
		protected int sortid;
		public int id1;
		protected other idcheck=new other();
		protected System.DateTime nowtime=System.DateTime.Now;
		protected SqlConnection Con=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);
		public string text1;
		public string text2;
		protected System.Web.UI.WebControls.HyperLink Hyperlink2;
		
		private void Page_Load(object sender, System.EventArgs e) {
			//在此处放置用户代码以初始化页面
			//检测并取得参数来源ID
			if (idcheck.checkid(Request.Params["sortid"])) sortid=int.Parse(Request.Params["sortid"]);
			else Response.Redirect("error.htm");
			//开始装载栏目类别
			sql="select a.from_sortid,a.type_name,b.id,b.sort from type_sort a,sorts b where a.from_sortid=b.id and a.id=@sortid";
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			mycmd.Parameters.Add("@sortid",SqlDbType.Int).Value=sortid;
			dr=mycmd.ExecuteReader();
			if (dr.Read()) {
				// The join makes a.from_sortid equal b.id, so id and id1 always end up with the
				// same value.
				id=(int)dr[0];
				id1=(int)dr[2];
				text1=dr[3].ToString();
				text2=dr[1].ToString();
				Con.Close();
				sql="select id,type_name from type_sort where from_sortid=@id";
				Con.Open();
				mycmd=new SqlCommand(sql,Con);
				mycmd.Parameters.Add("@id",SqlDbType.Int).Value=id;
				dr=mycmd.ExecuteReader();
				while (dr.Read()) {
					output=output+"<td HEIGHT=20 ALIGN=CENTER><a href='sort_list.aspx?sortid="+dr[0].ToString()+"'>"+dr[1].ToString()+"</a></td>";
					i++;
					if (i%2 ==0) output = output+"</tr><tr><td height=1 background='images/line.gif' colspan=2></td></tr><tr>";
				}
				Con.Close();
			} else {
				// When no subtype row matches, id keeps its default 0, so the hot list and grid
				// queries below run with category 0.
				output="暂无分类";
				Con.Close();
			}
			//开始装载软件列表
			sql="select TOP 15 a.id,a.soft_names,a.downcount,a.from_type,b.sort from soft a,sorts b where from_sortid=@id and a.from_sortid=b.id and a.addtime<=getdate() order by downcount desc";
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			mycmd.Parameters.Add("@id",SqlDbType.Int).Value=id;
			dr=mycmd.ExecuteReader();
			i=15;
			while (dr.Read() && i >0){
				i--;
				string soft_names=dr[1].ToString();
				// Names longer than 11 characters are cut to 11 with no ellipsis, so a
				// 15-character name loses its last 4; the tooltip keeps the full name.
				if (soft_names.Length >11) soft_names=soft_names.Remove(11,soft_names.Length-11);
				hotdown=hotdown+"<tr><td height=20>&nbsp;&nbsp;<a title='软件名称:"+dr[1].ToString()+"<br>所属栏目:"+dr[4].ToString()+"<br>分类:"+dr[3].ToString()+"<br>下载次数:"+dr[2].ToString()+"' href='show.aspx?id="+dr[0].ToString()+"'>"+soft_names+"</a>- - </td></tr>";
			}
			Con.Close();
			if (!IsPostBack) {
				//统计在线用户
				idcheck.online(System.DateTime.Now,idcheck.getip());
				//开始装载软件列表
				softlistbind();
			}
		}
		private void softlistbind() {
			// Both filters apply: only items of this subtype that also belong to the parent
			// category, and whose addtime is not in the future.
			sql="select id,soft_names,addtime,softsize,soft_garde from soft where typeid=@sortid and from_sortid=@id and addtime<=getdate() order by addtime desc";
			Cmd=new SqlDataAdapter(sql,Con);
			Cmd.SelectCommand.Parameters.Add("@sortid",SqlDbType.Int).Value=sortid;
			Cmd.SelectCommand.Parameters.Add("@id",SqlDbType.Int).Value=id;
			// The first Fill takes PageSize rows starting at row pageindex for display; the second
			// loads all matches so their count can become the grid's virtual item count.
			Cmd.Fill(ds,pageindex,softlist.PageSize,"thispage");
			Cmd.Fill(ds,"tb1");
			softlist.VirtualItemCount=ds.Tables["tb1"].Rows.Count;
			softlist.DataSource=ds.Tables["thispage"].DefaultView;
			softlist.DataBind();
		}
		public void change_page(Object sender,DataGridPageChangedEventArgs e) {
			softlist.CurrentPageIndex=e.NewPageIndex;
			// Page number to row offset: new page 3 with PageSize 10 gives pageindex 30.
			pageindex=softlist.CurrentPageIndex*softlist.PageSize;
			softlistbind();

		}

		#region Web 窗体设计器生成的代码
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
				// Every second child of the pager cell is visited; LinkButtons get brackets, and
				// any other control there is cast to Label and shown in red as the current page.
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
