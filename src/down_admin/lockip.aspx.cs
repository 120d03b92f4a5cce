/*
 * Admin page that lists the addresses in the lockip table in a paged DataGrid and lets them be
 * added or deleted. Page_Load turns away locked IPs and sessions without a login, then binds allip
 * on first load. add_ip_Click inserts an address only when Page.IsValid, which includes Cv_id
 * refusing an address already stored. Adding and deleting both reset the grid to page 0 before
 * rebinding. change_page turns the page number into the row offset startIndex that allipbind
 * reads.
 */
namespace gardavo.down_admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	// 管理禁止提交信息的网址，并可以添加。
	#region 代码……
	public class lockip : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.RequiredFieldValidator checkname;
		protected System.Web.UI.WebControls.ValidationSummary show_error;
		protected System.Web.UI.WebControls.CustomValidator Cv_id;
		protected System.Web.UI.WebControls.DataGrid allip;
		protected System.Web.UI.WebControls.TextBox ipaddress;
		protected System.Web.UI.WebControls.Button add_ip;
		protected System.Data.SqlClient.SqlCommand cmd;
		protected System.Data.SqlClient.SqlDataReader dr;
		protected System.Data.SqlClient.SqlDataAdapter adcmd;
		protected System.Data.SqlClient.SqlConnection Con=new System.Data.SqlClient.SqlConnection (System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);
		protected System.Data.DataSet ds = new DataSet();
		protected string sql;
		protected int startIndex = 0;
		protected other ubbid= new other();
		protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		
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
				allipbind();
		}

		private void allipbind()
		{
			sql="select id,ip from lockip order by id";
			adcmd = new System.Data.SqlClient.SqlDataAdapter(sql,Con);
			// Two fills of one query. curdata holds one page starting at row startIndex. tb1 holds
			// every row, so its count sets VirtualItemCount and therefore the number of pages.
			adcmd.Fill(ds,startIndex,allip.PageSize,"curdata");
			adcmd.Fill(ds,"tb1");
			allip.VirtualItemCount = ds.Tables["tb1"].Rows.Count;
			allip.DataSource=ds.Tables["curdata"];
			// When DataBind throws, CurrentPageIndex is stepped back by one and binding is tried
			// again. The loop exits only after a bind that does not throw.
			while (true)
			{
				try
				{
					allip.DataBind();
				}
				catch
				{
					allip.CurrentPageIndex -= 1;
					continue;
				}
				break;
			}			
		}

		public void change_page(Object sender, DataGridPageChangedEventArgs e) 
		{
			allip.CurrentPageIndex = e.NewPageIndex;
			// Example: zero-based page 3 with PageSize 15 starts the fill at row 45.
			startIndex = allip.PageSize * allip.CurrentPageIndex;
			allipbind();
		}

		public void allip_delete(Object sender, DataGridCommandEventArgs e) 
		{
			sql="delete from lockip where id=" + ((int) this.allip.DataKeys[e.Item.ItemIndex]);
			cmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			Con.Open();
			cmd.ExecuteNonQuery();
			Con.Close();
			// Returning to page 0 after a delete keeps the index from pointing past a list that
			// just shrank.
			allip.CurrentPageIndex = 0;
			allipbind();
		}

		#region 代码……
		override protected void OnInit(EventArgs e)
		{	
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.add_ip.Click += new System.EventHandler(this.add_ip_Click);
			this.Cv_id.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.Cv_id_ServerValidate);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


		private void Cv_id_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
		{
			// Valid only when no lockip row already holds this exact trimmed address.
			sql="select id from lockip where ip=@ip";
			cmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			cmd.Parameters.AddWithValue("@ip",ipaddress.Text.Trim());
			Con.Open();
			dr=cmd.ExecuteReader();
			if(dr.Read())
				args.IsValid=false;
			else
				args.IsValid=true;
			Con.Close();
		}

		private void add_ip_Click(object sender, System.EventArgs e)
		{			
			if(this.Page.IsValid)
			{
				sql="insert into lockip(ip) values(@ip)";            			
				cmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
				cmd.Parameters.AddWithValue("@ip",ipaddress.Text.Trim());
				Con.Open();
				cmd.ExecuteNonQuery();
				Con.Close();
				// Page 0 is where allipbind starts reading, since startIndex keeps its default of
				// 0 on this postback.
				allip.CurrentPageIndex = 0;
				allipbind();
			}
		}
		/// <summary>
		/// Pager styling: adds a total-pages label, brackets the page links and wraps the current
		/// page's Label in page-number text. Stepping by two passes over the separators between
		/// entries.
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
				info.Text="&nbsp;&nbsp;&nbsp;&nbsp;共有"+allip.PageCount+"页"; 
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
						hlabel.Text = "第" + hlabel.Text + "页";
					} 
				} 
			} 
		}
	}
	#endregion

}
