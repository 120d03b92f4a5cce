<%@ Page language="c#" Codebehind="down.aspx.cs" AutoEventWireup="false" Inherits="gardavo.down" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%=text1%> - 软件下载</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table width="778" border="0" align="center" cellpadding="0" cellspacing="0">
	<tr>
		<td width="200" valign="top">
			<table width="200" border="0" cellpadding="0" cellspacing="0">
				<tr><th height="25">下载排行</th></tr>
				<%=hotdown%>
			</table>
		</td>
		<td valign="top">
			<table width="100%" border="0" cellpadding="0" cellspacing="0">
				<tr><th colspan="2" height="25"><a href="index.aspx">首页</a> &gt; <%=text1%></th></tr>
				<tr><%=output%></tr>
			</table>
			<asp:DataGrid id="softlist" runat="server" Width="100%" AutoGenerateColumns="False" AllowPaging="True" AllowCustomPaging="True" PageSize="10" OnPageIndexChanged="change_page" OnItemCreated="pageset">
				<PagerStyle Mode="NumericPages" HorizontalAlign="Center"></PagerStyle>
				<Columns>
					<asp:HyperLinkColumn HeaderText="软件名称" DataTextField="soft_names" DataNavigateUrlField="id" DataNavigateUrlFormatString="show.aspx?id={0}" Target="_blank"></asp:HyperLinkColumn>
					<asp:BoundColumn HeaderText="类别" DataField="from_type"></asp:BoundColumn>
					<asp:BoundColumn HeaderText="更新时间" DataField="addtime" DataFormatString="{0:yyyy-MM-dd}"></asp:BoundColumn>
					<asp:BoundColumn HeaderText="大小" DataField="softsize"></asp:BoundColumn>
					<asp:TemplateColumn HeaderText="等级">
						<ItemTemplate><img src='images/<%# DataBinder.Eval(Container.DataItem,"soft_garde") %>' height="12" border="0"></ItemTemplate>
					</asp:TemplateColumn>
				</Columns>
			</asp:DataGrid>
		</td>
	</tr>
</table>
</form>
</body>
</html>
