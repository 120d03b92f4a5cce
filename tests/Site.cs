using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	// Starts the site through start.sh on a fresh database made from src/gardavo.sql and seed.sql.
	public class Site : IDisposable
	{
		public static readonly string Repo=Path.GetFullPath(Path.Combine(AppContext.BaseDirectory,"../../../.."));
		public static readonly string Backup=Path.Combine(Repo,"src/down_admin/backdata/backdata.bak");
		// The home page as the first visitor saw it, on the seed data alone.
		public readonly string FirstHome;

		public Site()
		{
			Start("stop");
			string db=Path.Combine(Repo,"run/test.db");
			File.Delete(db);
			File.Delete(Backup);
			Start(Path.Combine(Repo,"tests/seed.sql"),db);
			FirstHome=new Browser().Get("index.aspx");
		}

		static void Start(string arg,string db=null)
		{
			var info=new ProcessStartInfo("bash"){RedirectStandardOutput=true,RedirectStandardError=true};
			info.ArgumentList.Add(Path.Combine(Repo,"start.sh"));
			info.ArgumentList.Add(arg);
			if(db!=null) info.Environment["GARDAVO_DB"]=db;
			using var p=Process.Start(info);
			string output=p.StandardOutput.ReadToEndAsync().Result+p.StandardError.ReadToEnd();
			p.WaitForExit();
			if(p.ExitCode!=0) throw new Exception("start.sh failed:\n"+output);
		}

		public void Dispose()
		{
			Start("stop");
		}
	}

	[CollectionDefinition("site")]
	public class SiteCollection : ICollectionFixture<Site> {}

	// A visitor from one loopback address, with its own cookies, that submits the current page's form.
	public class Browser
	{
		public const string Root="http://127.0.0.1:8080/";
		readonly HttpClient http;
		public string Page="";
		public string Url="";

		public Browser(string ip="127.0.0.1")
		{
			var handler=new SocketsHttpHandler{CookieContainer=new CookieContainer()};
			handler.ConnectCallback=async (context,token) =>
			{
				var socket=new Socket(SocketType.Stream,ProtocolType.Tcp);
				socket.Bind(new IPEndPoint(IPAddress.Parse(ip),0));
				await socket.ConnectAsync(context.DnsEndPoint,token);
				return new NetworkStream(socket,true);
			};
			http=new HttpClient(handler);
		}

		public string Get(string path,string referer=null)
		{
			var request=new HttpRequestMessage(HttpMethod.Get,Root+path);
			if(referer!=null) request.Headers.Referrer=new Uri(referer);
			return Send(request);
		}

		// Posts the page's form back: its hidden fields, then the given name=value pairs.
		public string Post(params string[] fields)
		{
			var form=new Dictionary<string,string>();
			foreach(Match m in Regex.Matches(Page,"<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
				form[m.Groups[1].Value]=WebUtility.HtmlDecode(m.Groups[2].Value);
			foreach(string field in fields)
			{
				int at=field.IndexOf('=');
				form[field.Substring(0,at)]=field.Substring(at+1);
			}
			return Send(new HttpRequestMessage(HttpMethod.Post,Url){Content=new FormUrlEncodedContent(form)});
		}

		// Clicks the postback link with this text, the first one after the text 'after', with the given fields.
		public string Click(string text,string after="",params string[] fields)
		{
			int from=Page.IndexOf(after);
			Assert.True(from>=0,after+" is not on the page");
			Match m=new Regex("__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\"[^>]*>"+Regex.Escape(text)+"</a>").Match(Page,from);
			Assert.True(m.Success,"no link "+text);
			return Post(fields.Append("__EVENTTARGET="+m.Groups[1].Value).ToArray());
		}

		string Send(HttpRequestMessage request)
		{
			HttpResponseMessage response=http.Send(request);
			Page=response.Content.ReadAsStringAsync().Result;
			Url=response.RequestMessage.RequestUri.ToString();
			return Page;
		}

		public Browser Login(string name="admin",string pwd="admin")
		{
			Get("down_admin/default.aspx");
			Post("name="+name,"pwd="+pwd,"login=登陆");
			Assert.Contains("管理菜单",Page);
			return this;
		}
	}
}
