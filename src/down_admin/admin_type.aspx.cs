/*
 * Manages the subcategories (type_sort rows) under one section of the sorts table, chosen by the
 * id query value. Page_Load checks the IP and session, parses id and refuses sections whose typeid
 * is 2. For other sections it reads the section's sort value into out_text and binds the grid on
 * first load. The grid's edit, update, cancel and delete handlers, the add button and its
 * validator all use the id field and the single connection. Each query opens that connection and
 * closes it again before the next one.
 */
namespace gardavo.down_admin
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	


	/// <summary>
	///		down_admin_admin_type 的摘要说明。
	///</summary>
	public class admin_type :  System.Web.UI.Page
	{
		protected SqlCommand mycmd;
		protected SqlDataReader dr;
		protected string sql;
		/// <summary>
		/// Holds the sort column of the current section, read in Page_Load; public so the page
		/// markup can print it.
		/// </summary>
		public string out_text;
		/// <summary>
		/// Set in Page_Load on every request, postbacks included; the grid and button handlers run
		/// after Load, so they can rely on it.
		/// </summary>
		protected int id;
		protected System.Data.SqlClient.SqlConnection Con=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);//申明连接
		protected other idcheck=new other();//实例化外部DLL
		protected System.Web.UI.WebControls.Button add_type;
		protected System.Web.UI.WebControls.TextBox typename;
		protected System.Web.UI.WebControls.DataGrid typelist;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.CustomValidator Cv_id;
		protected System.Web.UI.WebControls.RequiredFieldValidator checkname;
		protected System.Web.UI.WebControls.ValidationSummary show_error;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			// Response.End stops the request, so the code below runs only when the IP check and
			// the session check both pass.
			if (idcheck.check_ip( idcheck.getip()))//以下的判断方式为必须的
			{
				Response.Write("<script>alert(\"对不起,你的IP已被锁定\");window.location.href='../error.htm';</script>");
				Response.End();
			}
			else if (!idcheck.checkadmin(Session["username"],Session["ispass"]))
			{
				Response.Write("<script>alert(\"请先登陆\");window.location.href='default.aspx';</script>");
				Response.End();
			}

			// int.Parse runs only when checkid accepts the value; Response.Redirect ends the
			// response, so an unaccepted id never reaches the queries.
			if (idcheck.checkid(Request.Params["id"]))
			{
				id=int.Parse(Request.Params["id"]);
			}
			else
			{
				Response.Redirect("../error.htm");
			}//获取ID
			sql="select id from sorts where typeid=2 and id="+id;
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			dr=mycmd.ExecuteReader();
			// Any row means this section has typeid 2: the page alerts and goes back without
			// binding the grid.
			if(dr.Read())
			{
				// The connection is closed before it is reused, because every query on this page
				// opens the same Con again.
				Con.Close();
				Response.Write("<script>alert(\"对不起,文章类栏目暂不开放分类\");history.back();</script>");
			}
			else
			{
				Con.Close();
				sql="select sort from sorts where id="+id;
				Con.Open();
				mycmd=new SqlCommand(sql,Con);
				dr=mycmd.ExecuteReader();
				// No sorts row for this id sends the user to the error page before dr[0] is read.
				if(!dr.Read())//只读取一行，无需使用While
				{
					Con.Close();
					Response.Redirect("../error.htm");
				}
				out_text=dr[0].ToString();
				Con.Close();
				// Bound only on first load; on postbacks the grid comes from view state and each
				// handler rebinds after changing data.
				if(!IsPostBack)
				   typelistbind();
			}


		}
		private void typelistbind()
		{
			// The grid's DataKeys, which the command handlers index by row, come from this
			// binding.
			sql="select type_name,id,soft_count from type_sort where from_sortid="+id;
Con.Open();
mycmd=new SqlCommand(sql,Con);
dr=mycmd.ExecuteReader();
typelist.DataSource=dr;
typelist.DataBind();
Con.Close();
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
			this.add_type.Click += new System.EventHandler(this.add_type_Click);
			this.Cv_id.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.Cv_id_ServerValidate);
			this.typelist.ItemCreated += new System.Web.UI.WebControls.DataGridItemEventHandler(this.typelist_ItemCreated);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		// Delete the category
		public void type_delete(object sender,System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The soft rows of the category are deleted before the category row itself, so no soft
			// row is left pointing at a removed type id.
			sql="delete from soft where typeid="+(int)typelist.DataKeys[e.Item.ItemIndex];
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			mycmd.ExecuteNonQuery();
			Con.Close();
			sql="delete from type_sort where id="+(int)typelist.DataKeys[e.Item.ItemIndex];
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			mycmd.ExecuteNonQuery();
			Con.Close();
			typelistbind();
		}
		// edit category
		public void type_edit(object sender,System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Puts the clicked row in edit mode; the add button and its required-name validator
			// are turned off while a row is edited.
			typelist.EditItemIndex=e.Item.ItemIndex;
			typelistbind();
			this.add_type.Enabled=false;
			this.checkname.Enabled=false;
		}
		// canceledit category
		public void type_cancel(object sender,System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// -1 leaves edit mode, and the add form is enabled again.
			typelist.EditItemIndex=-1;
			typelistbind();
			this.add_type.Enabled=true;
			this.checkname.Enabled=true;
		}
		// update category
		public void type_update(object sender,System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			TextBox tempbox;
			string temptext;
			// In edit mode, the name TextBox is the first control of the row's first cell.
			tempbox=(TextBox)e.Item.Cells[0].Controls[0];
			temptext=tempbox.Text.Trim();
			// 防止假数据混入
			if((temptext.Length<1)||(temptext.IndexOf(" ")>0)||(temptext.IndexOf(";")>=0))
			{
				Response.Write("<script>alert(\"请不要输入非法字符\")</script>");
				// The row stays in edit mode after the alert, so the add form stays disabled.
				this.add_type.Enabled=false;
				this.checkname.Enabled=false;
			}
			else
			{
			// id<> excludes the edited row itself, so saving a row under its own unchanged name is
			// not reported as a duplicate.
			sql="select id from type_sort where type_name=@type_name and from_sortid="+id+" and id<>"+(int)typelist.DataKeys[e.Item.ItemIndex];
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			mycmd.Parameters.Add(new SqlParameter("@type_name",temptext));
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
				sql="update type_sort set type_name=@type_name where id="+(int)typelist.DataKeys[e.Item.ItemIndex];
				Con.Open();
				mycmd=new SqlCommand(sql,Con);
				mycmd.Parameters.Add(new SqlParameter("@type_name",temptext));
				mycmd.ExecuteNonQuery();
				Con.Close();
				// After a successful rename, the grid leaves edit mode and is rebound, and the add
				// form is enabled again.
				typelist.EditItemIndex=-1;
				typelistbind();
				this.add_type.Enabled=true;
				this.checkname.Enabled=true;//恢复
			}
		}
		}
		// createitem in datagrid
		private void typelist_ItemCreated(object sender,System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			
			// Only plain, alternating and selected data rows carry the delete link; header, footer
			// and edit rows are skipped.
			if((e.Item.ItemType==ListItemType.Item)||(e.Item.ItemType==ListItemType.AlternatingItem)||(e.Item.ItemType==ListItemType.SelectedItem))
			{
				LinkButton delbut;
				// The delete LinkButton is the first control of the fourth cell; when confirm
				// returns false, the browser cancels the postback and nothing is deleted.
				delbut=(LinkButton)e.Item.Cells[3].Controls[0];
				delbut.Attributes.Add("onclick","return confirm('该分类的删除将导至其所属的软件也会被删除,你确认删除吗?');");
			}
		}
		// 检验是否已经在该分类底下存在该分类
		private void Cv_id_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
		{

			string temp=this.typename.Text.Trim();
			// Here any space or semicolon fails validation; an empty name is not tested in this
			// method.
			if((temp.IndexOf(" ")>=0)||(temp.IndexOf(";")>=0))
			{
				this.Cv_id.ErrorMessage="有非法字符";
				args.IsValid=false;
			}
			else
			{
			// Duplicates are checked only among subcategories of the same section, so the same
			// name may exist under another section.
			sql="select id from type_sort where type_name=@type_name and from_sortid="+id;
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			mycmd.Parameters.Add(new SqlParameter("@type_name",temp));
			dr=mycmd.ExecuteReader();
			if(dr.Read())
			{
				Con.Close();
				this.Cv_id.ErrorMessage="此分类已存在";
				args.IsValid=false;
			}
			else
			{
				Con.Close();
				args.IsValid=true;
			}
			}
		}

		private void add_type_Click(object sender, System.EventArgs e)
		{
			// IsValid includes this page's server validators, so the insert runs only when Cv_id
			// found no duplicate and no illegal character.
			if(this.Page.IsValid)
			{
			// The name goes in as a parameter; from_sortid is the integer id parsed in Page_Load.
			sql="insert into type_sort(type_name,from_sortid) values(@type_name,"+id+")";
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			mycmd.Parameters.Add(new SqlParameter("@type_name",this.typename.Text.Trim()));
			mycmd.ExecuteNonQuery();
			Con.Close();
			typelistbind();
			}
		}
	}
}
