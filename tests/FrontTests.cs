/*
 * Checks the public pages through Browser requests: the home page and side panel totals, column
 * and sub category lists with paging, the error page for bad ids, download counting, article
 * views, replies and their refusals, and two small pages. The tests share the site fixture and its
 * database. Each test that counts a change therefore reads the value before and after, and uses
 * its own client address so that the online, view and reply rules of one test do not meet
 * another's.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	[Collection("site")]
	public class FrontTests
	{
		readonly Site site;
		public FrontTests(Site site) { this.site=site; }

		/// <summary>
		/// Reads the first capture group of pattern as an int; with no match the group is empty and
		/// int.Parse throws.
		/// </summary>
		static int Number(string page,string pattern) => int.Parse(Regex.Match(page,pattern).Groups[1].Value);

		[Fact]
		public void HomePageListsColumnsWithTheirNewestProgramsAndArticles()
		{
			string page=new Browser().Get("index.aspx");
			Assert.Contains("href=down.aspx?sortid=1>",page);
			Assert.Contains(">压缩工具四号</A>",page);
			Assert.DoesNotContain(">最老的压缩工具</A>",page);	// the 11th newest of its column
			Assert.Contains("href=article.aspx?typeid=4>",page);
			Assert.Contains(">高级教程</A>",page);
			Assert.Contains("<!--空的栏目--><TABLE",page);
			Assert.Contains("对不起,暂无程序提供下载!",page);
			Assert.Contains("暂无此类型技术文章!",page);
			Assert.DoesNotContain("隐藏栏目",page);
		}

		[Fact]
		public void SidePanelShowsAnnouncementTotalsRankingsAndCountsVisitorsOnline()
		{
			// The totals and the online count of 1 are checked on site.FirstHome, not on a new
			// request, since every new address adds to the online count, as the end of this test
			// shows.
			string page=site.FirstHome;
			Assert.Contains("欢迎光临本站!",page);
			Assert.Contains("共有软件：<FONT color=#ff0000><STRONG>14</STRONG>",page);
			Assert.Contains("今日更新软件：<FONT color=#ff0000><STRONG>1</STRONG>",page);
			Assert.Contains("软件总下载次数：<FONT color=#ff0000><STRONG>292</STRONG>",page);
			Assert.Contains("共有文章：<FONT color=#ff0000><STRONG>3</STRONG>",page);
			Assert.Contains("今日更新文章：<FONT color=#ff0000><STRONG>0</STRONG>",page);
			Assert.Contains("文章总浏览次数：<FONT color=#ff0000><STRONG>180</STRONG>",page);
			Assert.Contains("当前在线人数：<FONT color=#ff0000><STRONG>1</STRONG>",page);
			string hot=page.Substring(page.IndexOf("下载排行"));
			Assert.True(hot.IndexOf(">文本编辑器</a>")<hot.IndexOf(">播放器一号</a>"));
			Assert.Contains("' href='show.aspx?id=1'>播放器一号</a>",hot.Substring(hot.IndexOf("推荐下载")));
			int online=Number(new Browser().Get("index.aspx"),"当前在线人数：<FONT color=#ff0000><STRONG>(\\d+)");
			int after=Number(new Browser("127.0.0.21").Get("index.aspx"),"当前在线人数：<FONT color=#ff0000><STRONG>(\\d+)");
			// A request from an address not yet counted must raise the count by exactly one.
			Assert.Equal(online+1,after);
		}

		[Theory]
		[InlineData("down.aspx?sortid=x")]
		[InlineData("sort_list.aspx")]
		[InlineData("article.aspx?typeid=1.5")]
		[InlineData("article_show.aspx?id=")]
		public void BadIdGoesToErrorPage(string path)
		{
			var b=new Browser();
			b.Get(path);
			// Each id is missing, empty, not a number or not a whole number, and each must leave
			// the browser's final Url on error.htm.
			Assert.EndsWith("/error.htm",b.Url);
		}

		[Fact]
		public void SoftwareColumnShowsSubCategoriesHotListAndPagedPrograms()
		{
			var b=new Browser();
			string page=b.Get("down.aspx?sortid=1");
			Assert.Contains("&gt; 常用软件</th>",page);
			Assert.Contains("<a href='sort_list.aspx?sortid=1'>播放器</a>",page);
			Assert.Contains("<a href='sort_list.aspx?sortid=2'>压缩</a>",page);
			Assert.Matches("下载次数:\\d+' href='show.aspx\\?id=1'>播放器一号</a>",page);
			// The grid is cut out so that names in the side panel's lists cannot satisfy the
			// checks.
			string grid=page.Substring(page.IndexOf("id=\"softlist\""));
			Assert.Contains(">压缩工具四号</a></td><td>压缩</td><td>2026-01-11</td>",grid);
			Assert.DoesNotContain(">最老的压缩工具</a></td>",grid);
			Assert.Contains("<font color=\"#FF0000\">第1页</font>",grid);
			Assert.Contains("共2页",grid);
			page=b.Click("[2]");
			grid=page.Substring(page.IndexOf("id=\"softlist\""));
			Assert.Contains(">最老的压缩工具</a></td>",grid);
			Assert.DoesNotContain(">压缩工具四号</a></td>",grid);
			Assert.Contains("<font color=\"#FF0000\">第2页</font>",page);
		}

		[Fact]
		public void SubCategoryShowsItsColumnSiblingsAndOnlyItsOwnPrograms()
		{
			string page=new Browser().Get("sort_list.aspx?sortid=2");
			Assert.Contains("<a href=\"down.aspx?sortid=1\">常用软件</a> &gt; 压缩</th>",page);
			Assert.Contains("<a href='sort_list.aspx?sortid=1'>播放器</a>",page);
			Assert.Contains("分类:播放器<br>下载次数:",page);
			string grid=page.Substring(page.IndexOf("id=\"softlist\""));
			Assert.Contains(">压缩工具一号</a></td>",grid);
			Assert.DoesNotContain("播放器",grid);
		}

		[Fact]
		public void DownloadFromShowPageSendsTheBrowserToTheAddressAndCountsIt()
		{
			var b=new Browser();
			int Downloads() => Number(b.Get("down.aspx?sortid=1"),"下载次数:(\\d+)' href='show.aspx\\?id=1'");
			int before=Downloads();
			// The second argument is passed as the page the request comes from; only a request
			// from show.aspx gets the address and is counted.
			string page=b.Get("down1.aspx?id=1",Browser.Root+"show.aspx?id=1");
			Assert.Contains("window.location.href='http://downloads.invalid/player1.zip';",page);
			Assert.Equal(before+1,Downloads());
			Assert.StartsWith("<script>alert(\"对不起,您无权限下载\")",b.Get("down1.aspx?id=1"));
			Assert.StartsWith("<script>alert(\"对不起,您无权限下载\")",b.Get("down1.aspx?id=1",Browser.Root+"index.aspx"));
			Assert.StartsWith("<script>alert(\"此下载地址不存在\")",b.Get("down1.aspx?id=99",Browser.Root+"show.aspx?id=1"));
			// The refused and missing-id requests leave the count at one above the start.
			Assert.Equal(before+1,Downloads());
		}

		[Fact]
		public void ArticleColumnListsArticlesWithHotAndRecommendedLists()
		{
			string page=new Browser().Get("article.aspx?typeid=4");
			Assert.Contains("&gt; 编程文章</th>",page);
			Assert.Contains("<a href=\"article_show.aspx?id=3\" target=\"_blank\">高级教程</a></td><td>2026-03-03</td>",page);
			Assert.Contains("共记<font color=\"#FF0000\">3</font>条记录",page);
			string recommended=page.Substring(page.IndexOf("推荐文章"));
			Assert.Contains(">入门教程</a>",recommended);
			Assert.DoesNotContain(">进阶教程</a>",recommended);
		}

		[Fact]
		public void ArticleShowsItsBodyAndCountsOneViewPerNewVisitor()
		{
			int Views() => Number(new Browser().Get("article.aspx?typeid=4"),"高级教程</a></td><td>[^<]*</td><td>(\\d+)");
			int before=Views();
			string page=new Browser("127.0.0.31").Get("article_show.aspx?id=1");
			// The line break, [b], [url=] and [color=] in the stored body come out as HTML.
			Assert.Contains("&nbsp;&nbsp;第一行<b>粗体</b><br>第二行<a href=\"http://docs.invalid/\" target=_blank>文档</a><font color=\"red\">红字</font>",page);
			Assert.Contains("<a href='article.aspx?typeid=4'>编程文章</a>",page);
			var visitor=new Browser("127.0.0.32");
			visitor.Get("article_show.aspx?id=3");
			visitor.Get("article_show.aspx?id=3");
			// Two visits by one address add a single view; a third address adds another.
			Assert.Equal(before+1,Views());
			new Browser("127.0.0.33").Get("article_show.aspx?id=3");
			Assert.Equal(before+2,Views());
		}

		[Fact]
		public void ReplyIsStoredEncodedAndShown()
		{
			var b=new Browser("127.0.0.41");
			b.Get("article_show.aspx?id=2");
			string page=b.Post("body=<i>hi</i> [b]x[/b]","Button1=发表回复");
			Assert.Contains("ip:127.0.0.41",page);
			// The raw <i> comes out encoded while [b] becomes a tag, so the reply is HTML-encoded
			// before the UBB codes are turned into HTML; the other order would encode the <b> as
			// well.
			Assert.Contains("&lt;i&gt;hi&lt;/i&gt; <b>x</b>",page);
			Assert.Contains("&lt;i&gt;hi&lt;/i&gt; <b>x</b>",new Browser().Get("article_show.aspx?id=2"));
		}

		[Theory]
		[InlineData("127.0.0.42","  ","对不起,回复不能全为空格")]
		[InlineData("127.0.0.66","locked","对不起,你的IP已被锁定不能回复")]
		public void ReplyIsRefused(string ip,string body,string message)
		{
			var b=new Browser(ip);
			b.Get("article_show.aspx?id=3");
			Assert.StartsWith("<script>alert(\""+message+"\")</script>",b.Post("body="+body,"Button1=发表回复"));
			// The refused reply must not have been stored.
			Assert.DoesNotContain("ip:"+ip,new Browser().Get("article_show.aspx?id=3"));
		}

		[Fact]
		public void SecondReplyWithinThreeMinutesIsRefused()
		{
			var b=new Browser("127.0.0.43");
			b.Get("article_show.aspx?id=3");
			b.Post("body=first","Button1=发表回复");
			// The second reply follows at once, inside the three-minute limit.
			Assert.StartsWith("<script>alert(\"系统怀疑你灌水,请稍后再回复!\")</script>",b.Post("body=second","Button1=发表回复"));
			string page=new Browser().Get("article_show.aspx?id=3");
			Assert.Contains(">first</td>",page);
			Assert.DoesNotContain(">second</td>",page);
		}

		[Fact]
		public void CloseLinkHidesTheSidePanel()
		{
			var b=new Browser();
			Assert.Contains("热门文章",b.Get("article_show.aspx?id=1"));
			string page=b.Click("关闭右侧栏");
			Assert.DoesNotContain("热门文章",page);
			Assert.DoesNotContain("关闭右侧栏",page);
		}

		[Fact]
		public void UpdatePageAnswersForTheTextAaa()
		{
			var b=new Browser();
			b.Get("update.aspx");
			Assert.StartsWith("对得",b.Post("TextBox1=aaa","Button1=确定"));
			// The answer depends on case: only lowercase aaa is right.
			Assert.StartsWith("错得",b.Post("TextBox1=AAA","Button1=确定"));
		}

		[Fact]
		public void WebForm1Opens()
		{
			Assert.Contains("<form method=\"post\" action=\"WebForm1.aspx\"",new Browser().Get("WebForm1.aspx"));
		}

		[Fact]
		public void CheckadminTellsWhetherATcpServerAnswers()
		{
			var can=new checkpass.can_down();
			// Port 8080 must have a listener while the tests run.
			Assert.True(can.checkadmin("127.0.0.1",8080));
			var listener=new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback,0);
			listener.Start();
			int port=((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			// A port is taken from the system by binding port 0 and then freed, so nothing should
			// be listening there when checkadmin tries it.
			listener.Stop();
			Assert.False(can.checkadmin("127.0.0.1",port));
		}
	}
}
