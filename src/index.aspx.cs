/*
 * Builds the home page's two-column listing into the public string select. First, for each sort
 * with typeid 1 and state above 1, it lists the ten newest soft rows; then, for each with typeid
 * 2, the ten newest articles. Each pass counts the qualifying sorts, fills a 2×N array of ids (row
 * 0) and names (row 1), then runs one query per sort and appends a cell. Even cells open a new
 * table row and odd cells add a divider first, so sorts pair up two per row. Entries added today
 * get a red date tag.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;

namespace gardavo 
{
	public class index : System.Web.UI.Page
	{
		/// <summary>
		/// Starts null; C# string concatenation treats null as empty, so the first += works.
		/// </summary>
		public      string select;
		protected  string sql;
		protected  string color;
		protected  int j;
		protected  int i;
		protected  int m;
		protected  int listcount;
		protected  SqlCommand mycmd;
		protected  SqlDataReader dr;
		protected  string[,] list;
		protected  string[,] list1;
		protected  DateTime nowtime=DateTime.Now;
		protected  other myip=new other();
		protected SqlConnection Con=new SqlConnection(ConfigurationSettings.AppSettings["SqlConn"]); 
        private void Page_Load(object sender, System.EventArgs e)
        {
			sql="select count(*) from sorts where typeid=1 and state>1";
			mycmd=new SqlCommand(sql,Con);
			Con.Open();
			dr=mycmd.ExecuteReader();
			dr.Read();
			listcount=Convert.ToInt32(dr[0]);
			Con.Close();
			// Sized by the count above, so the fill loop must not write past listcount.
			list=new string[2,listcount];
			sql="select id,sort from sorts where typeid=1 and state>1 order by listid";
			Con.Open();
			mycmd=new SqlCommand(sql,Con);
			dr=mycmd.ExecuteReader();
			j=0;
			// j < listcount guards against rows added between the count and this query. j ends as
			// the number filled and bounds the loop below.
			while(dr.Read() && j<listcount)
			{
				list[0,j]=dr[0].ToString();
				list[1,j]=dr[1].ToString();
				j++;
			}
			Con.Close();
			for(i=0;i<j;i++)
			{
				// i=0 opens a row, i=1 adds a 1-pixel divider and then the second cell, and i=2
				// opens the next row.
				if(i%2==0)select+="</tr><tr>";
				else select+="<td width=1 background='images/xt1.jpg'></td>";
				select=select+"<td valign='top' width='50%' bgcolor=#ffffff><!--"+list[1,i]+"--><TABLE width='100%' border=0 align=center cellPadding=0 cellSpacing=1 class='tablebody3'>";
				select=select+"<TBODY><TR><Th align=left width='75%'>&nbsp;&nbsp;&nbsp;"+list[1,i]+"</Th><Th width='25%'><A ";
				select=select+" href=down.aspx?sortid="+list[0,i]+"><IMG alt=更多"+list[1,i]+" src='images/new_more.gif' width=37 height=16 border=0></A></Th></TR></TBODY></TABLE>";
				select+="<TABLE cellSpacing=0 cellPadding=3 width='100%' align=center border=0><TBODY>";
				// addtime<=getdate() keeps rows dated in the future off the list.
				sql="select top 10 id,soft_names,from_type,typeid,addtime,soft_garde,downcount from soft where from_sortid="+int.Parse(list[0,i])+" and addtime<=getdate() order by addtime desc";
				mycmd=new SqlCommand(sql,Con);
				Con.Open();
				dr=mycmd.ExecuteReader();
				// A sort with no rows gets a placeholder line instead of entries.
				if(!dr.HasRows)
				{
					select+="<tr><td>对不起,暂无程序提供下载!</td></tr>";
					select+="<tr><td height=5></td></tr>";
					Con.Close();
				}
				else
				{
					m=10;
					while(dr.Read() && m>0)
					{
						m--;
						DateTime addtime=(DateTime)dr[4];
						// Compares short dates in the current culture. An entry added today at
						// 09:00, viewed at 17:00, gets the red tag.
						if(addtime.ToString("d")==nowtime.ToString("d"))color="#FF0000";
						else color="#999999";
						string soft_name=dr[1].ToString();
						// Soft names are cut to 15 characters with no ellipsis, while the tooltip
						// keeps the full name.
						if(soft_name.Length>15)soft_name=soft_name.Remove(15,soft_name.Length-15);
						// The date tag is month-day without padding, for example [3-7].
						select=select+"<TR><TD style='FONT-SIZE: 9pt; LINE-HEIGHT: 100%'>&nbsp;[<A href=sort_list.aspx?sortid="+dr[3].ToString()+">"+dr[2].ToString()+"</A>] <A class=TableLink title='程序名:"+dr[1].ToString()+"<br>源码等级:<img src=images/"+dr[5].ToString()+" height=12 border=0><br>下载次数:"+dr[6].ToString()+"次' href='show.aspx?id="+dr[0].ToString()+"' target=_blank>"+soft_name+"</A>&nbsp;&nbsp;<FONT color="+color+">&nbsp;["+addtime.Month+"-"+addtime.Day+"]</FONT><BR></TD></TR>";
					}
					select+="<tr><td height=5></td></tr>";
					Con.Close();
				}
				select+="</TBODY></TABLE></td>";
			}
			// The second pass reuses listcount, j, i and m, so the first pass's values are gone
			// from here on.
			sql="select count(*) from sorts where typeid=2 and state>1";
			mycmd=new SqlCommand(sql,Con);
			Con.Open();
			dr=mycmd.ExecuteReader();
			dr.Read();
			listcount=Convert.ToInt32(dr[0]);
			Con.Close();
			list1=new string[2,listcount];
			sql="select id,sort from sorts where typeid=2 and state>1 order by listid";
			mycmd=new SqlCommand(sql,Con);
			Con.Open();
			dr=mycmd.ExecuteReader();
			j=0;
			while(dr.Read() && j<listcount)
			{
				list1[0,j]=dr[0].ToString();
				list1[1,j]=dr[1].ToString();
				j++;
			}
			Con.Close();
			for(i=0;i<j;i++)
			{
				if(i%2==0)select+="</tr><tr>";
				else select+="<td width=1 background='images/xt1.jpg'></td>";
				select=select+"<td valign='top' width='50%' bgcolor=#ffffff><!--"+list1[1,i]+"--><TABLE width='100%' border=0 align=center cellPadding=0 cellSpacing=1 class='tablebody3'>";
				select=select+"<TBODY><TR><Th align=left width='75%'>&nbsp;&nbsp;&nbsp;"+list1[1,i]+"</Th><Th width='25%'><A";
				select=select+" href=article.aspx?typeid="+list1[0,i]+"><IMG alt=更多"+list1[1,i]+" src='images/new_more.gif' width=37 height=16 border=0></A></Th></TR></TBODY></TABLE>";
				select+="<TABLE cellSpacing=1 cellPadding=3 width='100%' align=center border=0 class='Tablebody'><TBODY>";
				// Unlike the soft query, this one has no addtime filter.
				sql="select top 10 id,article_name,addtime,difficulty,look_count from article where from_sortid="+int.Parse(list1[0,i])+"  order by addtime desc";
				mycmd=new SqlCommand(sql,Con);
				Con.Open();
				dr=mycmd.ExecuteReader();
				if(!dr.HasRows)
				{
					select+="<tr><td bgcolor=#FFFFFF>暂无此类型技术文章!</td></tr>";
					select+="<tr><td height=5></td></tr>";
					Con.Close();
				}
				else
				{
					m=10;
					while(dr.Read() && m>0)
					{
						m--;
						DateTime addtime=(DateTime)dr[2];
						if(addtime.ToString("d")==nowtime.ToString("d"))color="#FF0000";
						else color="#999999";
						string article_name=dr[1].ToString();
						// Article titles are cut to 15 characters plus "...".
						if(article_name.Length>15)article_name=article_name.Remove(15,article_name.Length-15)+"...";
						select=select+"<TR><TD style='FONT-SIZE: 9pt; LINE-HEIGHT: 100%' bgcolor=#FFFFFF>&nbsp;<img src='images/arrow.gif' width=8 height=7 border=0>&nbsp;<A class=TableLink title='文章名称:&nbsp;"+dr[1].ToString()+"<br>难度系数:<img src=images/"+dr[3].ToString()+" height=12 border=0><br>人气指数:"+dr[4].ToString()+"' href='article_show.aspx?id="+dr[0].ToString()+"' target=_blank>"+article_name+"</A>&nbsp;&nbsp;<FONT color="+color+">&nbsp;["+addtime.Month+"-"+addtime.Day+"]</FONT><BR></TD></TR>";
					}
					select+="<tr><td height=5></td></tr>";
					Con.Close();
				}
				select+="</TBODY></TABLE></td>";
			}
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
