<%@ Page language="c#" Codebehind="article.aspx.cs" AutoEventWireup="false" Inherits="gardavo.article" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%=text1%> - 技术文章</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table width="778" border="0" align="center" cellpadding="0" cellspacing="0">
	<tr>
		<td valign="top">
			<table width="100%" border="0" cellpadding="0" cellspacing="0">
				<tr><th height="25"><a href="index.aspx">首页</a> &gt; <%=text1%></th></tr>
			</table>
			<asp:DataGrid id="articlelist" runat="server" Width="100%" AutoGenerateColumns="False" AllowPaging="True" AllowCustomPaging="True" PageSize="15" OnPageIndexChanged="change_page" OnItemCreated="pageset">
				<PagerStyle Mode="NumericPages" HorizontalAlign="Center"></PagerStyle>
				<Columns>
					<asp:HyperLinkColumn HeaderText="文章标题" DataTextField="article_name" DataNavigateUrlField="id" DataNavigateUrlFormatString="article_show.aspx?id={0}" Target="_blank"></asp:HyperLinkColumn>
					<asp:BoundColumn HeaderText="发表时间" DataField="addtime" DataFormatString="{0:yyyy-MM-dd}"></asp:BoundColumn>
					<asp:BoundColumn HeaderText="人气" DataField="look_count"></asp:BoundColumn>
					<asp:TemplateColumn HeaderText="难度">
						<ItemTemplate><img src='images/<%# DataBinder.Eval(Container.DataItem,"difficulty") %>' height="12" border="0"></ItemTemplate>
					</asp:TemplateColumn>
				</Columns>
			</asp:DataGrid>
		</td>
		<td width="200" valign="top">
			<table width="200" border="0" cellpadding="0" cellspacing="0">
				<tr><th height="25">热门文章</th></tr>
				<tr><td><%=text2%></td></tr>
				<tr><th height="25">推荐文章</th></tr>
				<tr><td><%=text3%></td></tr>
			</table>
		</td>
	</tr>
</table>
</form>
</body>
</html>
