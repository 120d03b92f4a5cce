/*
 * Admin page for the categories (type_sort rows) of the one column given by the id parameter.
 * Page_Load turns away locked IPs and sessions without a login, refuses columns with typeid 2,
 * puts the column name in out_text and binds typelist on first load. The grid's edit, update,
 * cancel and delete handlers and the add button all change type_sort, then call typelistbind to
 * redraw. Cv_id_ServerValidate vets a new name before add_type_Click inserts it. While a row is in
 * edit mode, add_type and checkname are disabled.
 */
namespace gardavo.down_admin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	// 分类管理
	#region 代码……
	public class frame_type : System.Web.UI.Page
	{
		protected System.Data.SqlClient.SqlConnection Con =new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);
		protected System.Data.SqlClient.SqlCommand mycmd;
		protected System.Data.SqlClient.SqlDataReader dr;
		protected string sql;
		public string out_text;
		protected int id;
		protected other idcheck =new other();
		protected System.Web.UI.WebControls.Button add_type;
		protected System.Web.UI.WebControls.TextBox typename;
		protected System.Web.UI.WebControls.DataGrid typelist;

		private void Page_Load(object sender, System.EventArgs e)
		{	
			// Response.End stops the request once the script is written, so a locked IP or missing
			// login never reaches the queries below.
			if (idcheck.check_ip(idcheck.getip()))
			{
				Response.Write("<script>alert(\"对不起,你的IP已被锁定\");window.location.href='../error.htm';</script>");
				Response.End();
			}
			else
				if(!idcheck.checkadmin(Session["username"],Session["ispass"]))
			{
				Response.Write("<script>alert(\"请先登陆\");window.location.href='default.aspx';</script>");
				Response.End();
			}
			if(idcheck.checkid(Request.Params["id"]))
				id=int.Parse(Request.Params["id"]);
			else
				Response.Redirect("../error.htm");	//非法id返回
			
			//判断类型
			sql="select id from sorts where typeid=2 and id="+ id;
			Con.Open();
			mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			dr=mycmd.ExecuteReader();
			// A row here means the column has typeid 2. The page only writes an alert with
			// history.back, and the grid is never bound.
			if(dr.Read())
			{
				Con.Close();
				Response.Write("<script>alert(\"对不起,文章类栏目暂不开放分类\");history.back();</script>");				
			}
			else
			{		
				Con.Close();	
				//取出栏目名称
				sql="select sort from sorts where id="+ id;
				Con.Open();
				mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
				dr=mycmd.ExecuteReader();
				// An id with no sorts row redirects, and the redirect ends the request, so dr[0]
				// is read only after a successful Read.
				if(!dr.Read())
				{
					Con.Close();
					Response.Redirect("../error.htm");
				}
				out_text=dr[0].ToString();
				Con.Close();
				// Postbacks keep the grid from view state; each command handler rebinds on its
				// own.
				if(!Page.IsPostBack)
					typelistbind();
			}
		}		

		private void typelistbind()
		{	
			// The grid binds straight to the open reader, and DataBind consumes it, so Con.Close
			// must stay after DataBind.
			sql="select type_name,id,soft_count from type_sort where from_sortid="+ id;
			Con.Open();
			mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			dr=mycmd.ExecuteReader();
			typelist.DataSource =dr;
			typelist.DataBind();		
			Con.Close();
		}

		#region 代码……
		override protected void OnInit(EventArgs e)
		{	
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.add_type.Click += new System.EventHandler(this.add_type_Click);
			this.Cv_id.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.Cv_id_ServerValidate);
			this.typelist.ItemCreated += new System.Web.UI.WebControls.DataGridItemEventHandler(this.typelist_ItemCreated);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// DataKeys holds each row's id, looked up by the clicked item's index. Software rows with
		/// that typeid are deleted before the type_sort row, as the confirm prompt from
		/// typelist_ItemCreated warns.
		/// </summary>
		public void type_delete(Object sender, DataGridCommandEventArgs e) 
		{
			sql="delete from soft where typeid=" + ((int) this.typelist.DataKeys[e.Item.ItemIndex]);
			Con.Open();
			mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			mycmd.ExecuteNonQuery();
			Con.Close();
			sql="delete from type_sort where id=" + ((int) this.typelist.DataKeys[e.Item.ItemIndex]);
			Con.Open();
			mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			mycmd.ExecuteNonQuery();
			Con.Close();
            typelistbind();
		}

		public void type_edit(Object sender, DataGridCommandEventArgs e) 
		{ 
			// Disabling add_type and checkname during an edit keeps an empty add box from failing
			// page validation on the update postback.
			this.typelist.EditItemIndex = e.Item.ItemIndex; 
			typelistbind(); 
			this.add_type.Enabled=false;
			this.checkname.Enabled=false;
		} 

		public void type_cancel(Object sender, DataGridCommandEventArgs e) 
		{
			this.typelist.EditItemIndex = -1;
			typelistbind();
			this.add_type.Enabled=true;
			this.checkname.Enabled=true;
		} 

		public void type_update(Object sender, DataGridCommandEventArgs e) 
		{
			// The edit TextBox is the first control in the first cell.
			TextBox tb = (TextBox) e.Item.Cells[0].Controls[0];
			string tbt=tb.Text.Trim();
			// Rejects an empty name, any semicolon, or a space after the first character; trimming
			// means index 0 can never be a space. On rejection the row stays in edit mode.
			if(tbt.Length<1||tbt.IndexOf(" ")>0||tbt.IndexOf(";")>=0)
			{
				Response.Write("<script>alert(\"请不要输入非法字符\")</script>");
				this.add_type.Enabled=false;
				this.checkname.Enabled=false;
				return;				
			}			
			// The duplicate check looks only within the same column and excludes the row being
			// edited, so saving an unchanged name succeeds.
			sql="select id from type_sort where type_name=@type_name and from_sortid="+ id +" and id<>"+ (int)this.typelist.DataKeys[e.Item.ItemIndex];
			Con.Open();
			mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			mycmd.Parameters.AddWithValue("@type_name",tbt);
			dr=mycmd.ExecuteReader();
			if(dr.Read())
			{
				Con.Close();
				Response.Write("<script>alert(\"此分类已经存在,请另行选择一个分类名\")</script>");
				this.add_type.Enabled=false;
				this.checkname.Enabled=false;
			}
			else
			{
				Con.Close();
				sql="update type_sort set type_name=@type_name where id="+ (int)this.typelist.DataKeys[e.Item.ItemIndex];				
				Con.Open(); 
				mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
				mycmd.Parameters.AddWithValue("@type_name",tbt);
				mycmd.ExecuteNonQuery();
				Con.Close(); 
				// The grid leaves edit mode only after a successful update. The duplicate branch
				// keeps the row open for another try.
				this.typelist.EditItemIndex = -1; 
				typelistbind();
				this.add_type.Enabled=true;
				this.checkname.Enabled=true;
				return;	
			}		
		}

		private void typelist_ItemCreated(Object sender, System.Web.UI.WebControls.DataGridItemEventArgs e) 
		{
			// Normal, alternating and edit rows all carry the delete link in the fourth cell, so
			// each gets a browser confirm before posting back.
			if ((e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item) || (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem) || (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.EditItem)) 
			{
				LinkButton delButton = (LinkButton) e.Item.Cells[3].Controls[0];
				delButton.Attributes.Add("onclick","return confirm('该分类的删除将导至其所属的软件也会被删除,你确认删除吗?');"); 
			}
		}

		#region 代码……
		private void Cv_id_ServerValidate(object sender, System.Web.UI.WebControls.ServerValidateEventArgs e)
		{
			string temp=typename.Text.Trim();
			// Any space or semicolon fails here, stricter than in type_update. An empty name
			// passes this check and goes on to the duplicate query.
			if(temp.IndexOf(" ")>=0 ||temp.IndexOf(";")>=0)
			{
				Cv_id.ErrorMessage="有非法字符";
				e.IsValid=false;					
				return;
			}

			sql="select id from type_sort where type_name=@type_name and from_sortid="+ id;
			Con.Open();
			mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
			mycmd.Parameters.AddWithValue("@type_name",temp);
			dr=mycmd.ExecuteReader();
			if(dr.Read())
			{
				Con.Close();
				Cv_id.ErrorMessage="此分类已存在";
				e.IsValid=false;					
			}
			else
			{
				Con.Close();
				e.IsValid=true;					
				return;
			}
		}

		private void add_type_Click(object sender, System.EventArgs e)
		{			
			// Page.IsValid includes Cv_id's result, so names it rejects never reach the count or
			// the insert.
			if(this.Page.IsValid) 
			{				
				sql="select count(*) from type_sort where from_sortid="+id;
				Con.Open();
				mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
				dr=mycmd.ExecuteReader();
				dr.Read();
				// count(*) returns an int, so the cast holds.
				int temp=(int)dr[0];
				Con.Close();
				// A count above 19 means the column already has 20 categories, the limit the alert
				// names.
				if(temp>19)
				{					
					Response.Write("<script>alert(\"对不起!测试版最多只能开设20个分类\")</script>");
					return;
				}
				sql="insert into type_sort(type_name,from_sortid) values(@type_name,"+id+")";
				Con.Open();
				mycmd =new System.Data.SqlClient.SqlCommand(sql,this.Con);
				mycmd.Parameters.AddWithValue("@type_name",typename.Text.Trim());
				mycmd.ExecuteNonQuery();
				Con.Close();							
				typelistbind();
			}
		}		
		#endregion

		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.CustomValidator Cv_id;
		protected System.Web.UI.WebControls.RequiredFieldValidator checkname;
		protected System.Web.UI.WebControls.ValidationSummary show_error;
	}
	#endregion

}
