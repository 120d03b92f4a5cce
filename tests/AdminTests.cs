using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	[Collection("site")]
	public class AdminTests
	{
		/// <summary>
		/// Taking Site makes xUnit hand every class in the collection the same fixture; the
		/// argument is not kept.
		/// </summary>
		public AdminTests(Site site) {}

		static string Log() => new Browser().Login().Get("down_admin/log_look.aspx");

		[Fact]
		public void LoginCountsWrongPasswordsAndLogsEachTry()
		{
			var b=new Browser();
			b.Get("down_admin/default.aspx");
			Assert.Contains("管理员登陆",b.Page);
			b.Post("name=admin","pwd=wrong","login=登陆");
			// Five wrong tries are allowed: after the first, the alert says 4 are left.
			Assert.Contains("alert(\"密码错误,你还有4次机会\")",b.Page);
			Assert.DoesNotContain("管理菜单",b.Page);
			b.Post("name=admin","pwd=admin","login=登陆");
			Assert.Contains("<a href=\"lockip.aspx\">",b.Page);
			// A fresh Browser drops the admin login, so the unknown name is tried as a new
			// visitor.
			b=new Browser();
			b.Get("down_admin/default.aspx");
			b.Post("name=nobody","pwd=x","login=登陆");
			string log=Log();
			Assert.Contains("使用合法用户名:admin和错误密码登陆失败",log);
			Assert.Contains("使用合法用户名:admin登陆成功",log);
			Assert.Contains("使用非法用户名:nobody登陆失败",log);
		}

		[Fact]
		public void FifthWrongPasswordLocksTheAccount()
		{
			var b=new Browser();
			b.Get("down_admin/default.aspx");
			// The account lockme is used so that admin is never locked for other tests; the five
			// misses report 4, 3, 2, 1 and 0 chances left, and the sixth try is refused as locked
			// whatever the password.
			for(int left=4;left>=0;left--)
			{
				b.Post("name=lockme","pwd=wrong","login=登陆");
				Assert.Contains("你还有"+left+"次机会",b.Page);
			}
			b.Post("name=lockme","pwd=x","login=登陆");
			Assert.Contains("该管理员账号已被锁定",b.Page);
			Assert.DoesNotContain("管理菜单",b.Page);
		}

		[Theory]
		[InlineData("down_admin/sort_list.aspx")]
		[InlineData("down_admin/frame_type.aspx?id=1")]
		[InlineData("down_admin/admin_type.aspx?id=1")]
		[InlineData("down_admin/lockip.aspx")]
		[InlineData("down_admin/log_look.aspx")]
		[InlineData("down_admin/updatepwd.aspx")]
		[InlineData("down_admin/database.aspx")]
		public void AdminPagesRefuseVisitorsNotLoggedInAndLockedIps(string path)
		{
			Assert.StartsWith("<script>alert(\"请先登陆\");window.location.href='default.aspx';</script>",new Browser().Get(path));
			Assert.Equal("<script>alert(\"对不起,你的IP已被锁定\");window.location.href='../error.htm';</script>",new Browser("127.0.0.66").Get(path));
		}

		[Fact]
		public void RecommendPagesRefuseVisitorsNotLoggedInAndLockedIps()
		{
			Assert.StartsWith("<script>alert(\"请先登陆\");window.close();</script>",new Browser().Get("down_admin/cmdsoft.aspx?id=1"));
			Assert.StartsWith("<script>alert(\"请先登陆\");window.close();</script>",new Browser().Get("down_admin/commend.aspx?id=1"));
			Assert.Equal("<script>alert(\"对不起,你的IP已被锁定\");window.close();</script>",new Browser("127.0.0.66").Get("down_admin/cmdsoft.aspx?id=1"));
			Assert.Equal("<script>alert(\"对不起,你的IP已被锁定\");window.close();</script>",new Browser("127.0.0.66").Get("down_admin/commend.aspx?id=1"));
		}

		[Fact]
		public void SortListShowsSoftwareColumnsThatOpenTheirSubCategories()
		{
			string page=new Browser().Login().Get("down_admin/sort_list.aspx");
			Assert.Contains("href='add_soft.aspx?id=1'>常用软件</a>",page);
			Assert.Contains("onclick=\"displaythis(2)\"",page);
			Assert.DoesNotContain("编程文章",page);
			Assert.Contains("frame1.location=\"frame_type.aspx?id=\"+frame_id;",page);
			Assert.Contains("<iframe name=\"frame1\"",page);
		}

		[Theory]
		[InlineData("frame_type")]
		[InlineData("admin_type")]
		public void SubCategoriesAreAddedRenamedAndDeleted(string name)
		{
			var b=new Browser().Login();
			b.Get("down_admin/"+name+".aspx?id=2");
			Assert.Contains("<strong>编程工具</strong>",b.Page);
			b.Post("typename="+name+"新","add_type=添加");
			Assert.Contains("<td>"+name+"新</td>",b.Page);
			b.Click("编辑","<td>"+name+"新</td>");
			// The edit box has a generated name, so it is read from the page and posted back with
			// the new value.
			string box=Regex.Match(b.Page,"<input type=\"text\" value=\""+name+"新\" name=\"([^\"]+)\"").Groups[1].Value;
			b.Click("更新",box,box+"="+name+"改");
			Assert.Contains("<td>"+name+"改</td>",b.Page);
			Assert.DoesNotContain("<td>"+name+"新</td>",b.Page);
			// An empty typename is posted with the delete to show that deleting does not run the
			// empty-name check.
			b.Click("删除","<td>"+name+"改</td>","typename=");
			Assert.DoesNotContain(name+"改",b.Page);
			Assert.DoesNotContain("分类名称不能为空",b.Page);
			Assert.Contains("<td>编辑器</td>",b.Page);
		}

		[Fact]
		public void FrameTypeRefusesDuplicatesIllegalNamesArticleColumnsAndTheTwentyFirst()
		{
			var b=new Browser().Login();
			b.Get("down_admin/frame_type.aspx?id=2");
			Assert.Contains("此分类已存在",b.Post("typename=编辑器","add_type=添加"));
			Assert.Contains("有非法字符",b.Post("typename=a b","add_type=添加"));
			Assert.Contains("有非法字符",b.Post("typename=a;b","add_type=添加"));
			Assert.StartsWith("<script>alert(\"对不起,文章类栏目暂不开放分类\")",b.Get("down_admin/frame_type.aspx?id=4"));
			b.Get("down_admin/frame_type.aspx?id=6");
			// Column 6 already holds 20 sub categories, so frame_type refuses f21, while
			// admin_type, tried next, has no such cap; deleting f21 at the end keeps column 6 at
			// 20 for the next run.
			Assert.StartsWith("<script>alert(\"对不起!测试版最多只能开设20个分类\")</script>",b.Post("typename=f21","add_type=添加"));
			Assert.DoesNotContain("<td>f21</td>",b.Page);
			b.Get("down_admin/admin_type.aspx?id=6");
			Assert.Contains("<td>f21</td>",b.Post("typename=f21","add_type=添加"));
			b.Click("删除","<td>f21</td>");
		}

		[Fact]
		public void DeletingASubCategoryDeletesItsPrograms()
		{
			var b=new Browser().Login();
			// Program 15 sits in the sub category that is deleted, so it must vanish from the
			// public list for sortid 8.
			Assert.Contains("show.aspx?id=15",new Browser().Get("down.aspx?sortid=8"));
			b.Get("down_admin/frame_type.aspx?id=8");
			b.Click("删除","<td>待删分类</td>");
			Assert.DoesNotContain("待删分类",b.Page);
			Assert.DoesNotContain("show.aspx?id=15",new Browser().Get("down.aspx?sortid=8"));
		}

		[Theory]
		[InlineData("cmdsoft","id=10","index.aspx","推荐下载","show.aspx?id=10'>压缩工具三号</a>")]
		[InlineData("commend","id=3","article.aspx?typeid=4","推荐文章","article_show.aspx?id=3'>高级教程</a>")]
		public void RecommendYesAndNo(string name,string id,string list,string heading,string link)
		{
			// Cutting the page at the heading makes the check look only at the recommended list,
			// not at links elsewhere on the page.
			string Recommended() { string page=new Browser().Get(list); return page.Substring(page.IndexOf(heading)); }
			var b=new Browser().Login();
			b.Get("down_admin/"+name+".aspx?"+id);
			Assert.Contains("value=\"0\" checked=\"checked\"",b.Page);
			// The __EVENTTARGET field stands for the radio list's postback; the record is switched
			// on and then off again, so its starting value 0 is back at the end.
			Assert.Contains("window.close();",b.Post("__EVENTTARGET=RadioButtonList1$0","RadioButtonList1=1"));
			Assert.Contains(link,Recommended());
			b.Get("down_admin/"+name+".aspx?"+id);
			Assert.Contains("value=\"1\" checked=\"checked\"",b.Page);
			b.Post("__EVENTTARGET=RadioButtonList1$1","RadioButtonList1=0");
			Assert.DoesNotContain(link,Recommended());
		}

		[Fact]
		public void LockipAddsPagesAndDeletes()
		{
			var b=new Browser().Login();
			b.Get("down_admin/lockip.aspx");
			Assert.Contains("<td>192.0.2.1</td>",b.Page);
			Assert.Contains("共有2页",b.Page);
			Assert.Contains("IP地址格式不正确",b.Post("ipaddress=300.1.2.3","add_ip=添加"));
			Assert.Contains("该IP已被锁定",b.Post("ipaddress=127.0.0.66","add_ip=添加"));
			b.Post("ipaddress=127.0.0.77","add_ip=添加");
			Assert.Equal("<script>alert(\"对不起,你的IP已被锁定\");window.location.href='../error.htm';</script>",new Browser("127.0.0.77").Get("down_admin/default.aspx"));
			b.Click("[2]");
			Assert.Contains("<td>127.0.0.77</td>",b.Page);
			Assert.DoesNotContain("<td>192.0.2.1</td>",b.Page);
			b.Click("删除","<td>127.0.0.77</td>","ipaddress=");
			Assert.DoesNotContain("IP地址不能为空",b.Page);
			Assert.Contains("第1页",b.Page);
			Assert.Contains("管理员登陆",new Browser("127.0.0.77").Get("down_admin/default.aspx"));
		}

		[Fact]
		public void LogLookShowsTheLogAndClearsIt()
		{
			var b=new Browser().Login();
			b.Get("down_admin/log_look.aspx");
			Assert.Contains("使用合法用户名:admin登陆成功",b.Page);
			b.Post("clear_log=清除日志");
			// After clearing, only the start line stands between the heading and the note.
			Assert.Matches("<strong>登陆日志</strong><br>[^<]*开始统计:<br><br>\\*注",b.Page);
		}

		[Fact]
		public void UpdatepwdChecksTheOldPasswordThenEndsTheSession()
		{
			var b=new Browser().Login("pwduser","old");
			b.Get("down_admin/updatepwd.aspx");
			Assert.StartsWith("<script>alert(\"发生错误,密码修改失败\")</script>",b.Post("oldpwd=bad","pwd1=new","pwd2=new","login=修改"));
			b.Get("down_admin/default.aspx");
			// Three chances left, not four, shows the failed change counted as a wrong password.
			Assert.Contains("你还有3次机会",b.Post("name=pwduser","pwd=bad","login=登陆"));
			b.Login("pwduser","old").Get("down_admin/updatepwd.aspx");
			Assert.Contains("密码修改成功,请用新密码登陆",b.Post("oldpwd=old","pwd1=new","pwd2=new","login=修改"));
			Assert.Contains("请先登陆",b.Get("down_admin/updatepwd.aspx"));
			b.Get("down_admin/default.aspx");
			// Four left: the old password is now wrong, and the earlier misses no longer count.
			Assert.Contains("你还有4次机会",b.Post("name=pwduser","pwd=old","login=登陆"));
			b.Login("pwduser","new");
		}

		[Fact]
		public void DatabaseBacksUpRestoresAndDeletes()
		{
			var b=new Browser().Login();
			b.Get("down_admin/database.aspx");
			Assert.DoesNotContain("数据库下载",b.Page);
			Assert.Contains("备份成功",b.Post("backto=备份数据库"));
			b.Get("down_admin/database.aspx");
			Assert.Matches("当前数据库名称:backdata.bak<br>当前数据库大小:\\d+KB",b.Page);
			Assert.Contains("<a href='backdata/backdata.bak'>数据库下载</a>",b.Page);
			Assert.True(File.Exists(Site.Backup));
			// A second backup is refused while the first file exists, so the delete at the end is
			// what lets the next run back up again.
			Assert.Contains("原先备份的数据库未删除,所以无法备份",b.Post("backto=备份数据库"));
			var admin=new Browser().Login();
			admin.Get("down_admin/frame_type.aspx?id=3");
			Assert.Contains("<td>备份后</td>",admin.Post("typename=备份后","add_type=添加"));
			// The category added after the backup is gone after restore, so the restore replaced
			// the data with the backed-up copy.
			Assert.Contains("还原成功",b.Post("Button1=还原数据库"));
			Assert.DoesNotContain("备份后",admin.Get("down_admin/frame_type.aspx?id=3"));
			b.Get("down_admin/database.aspx");
			Assert.Contains("删除成功",b.Post("deldata=删除备份"));
			Assert.False(File.Exists(Site.Backup));
		}
	}
}
