/*
 * Handles one button: Button1_Click runs a single query on the down_addr table through the shared
 * connection Con, then writes one of two fixed messages depending on the text box contents.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
namespace gardavo
{
	public class update : System.Web.UI.Page
	{
		protected enum aaa {a,b,c}
		/// <summary>
		/// Reads the "SqlConn" key, as the other pages do.
		/// </summary>
		protected SqlConnection Con=new SqlConnection(System.Configuration.ConfigurationSettings.AppSettings["SqlConn"]);
		protected System.Web.UI.WebControls.Button Button1;
		protected SqlCommand cmd;
		protected SqlDataReader dr;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected string sql;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			     this.Button1.Click += new System.EventHandler(this.Button1_Click);
				 this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{
			sql="select top 1 id from down_addr";
			cmd=new SqlCommand(sql,Con);
			// The connection must be open before ExecuteReader, and it is closed again right after
			// the single Read.
			Con.Open();
			dr=cmd.ExecuteReader();
			dr.Read();
			Con.Close();
			// The match is exact and case-sensitive: only the text 'aaa' takes the first branch,
			// while empty input, 'AAA' or anything else gets the default message.
			switch (TextBox1.Text)
			{
				case "aaa":
					Response.Write("对得");
					break;
				default:
					Response.Write("错得");
					break;
			}
		}

	}
}
