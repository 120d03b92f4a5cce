<%@ Page language="c#" Codebehind="article_show.aspx.cs" AutoEventWireup="false" ValidateRequest="false" Inherits="gardavo.article_show" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>技术文章</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table width="778" border="0" align="center" cellpadding="0" cellspacing="0">
	<tr><td colspan="2" height="25"><a href="index.aspx">首页</a><%=text1%></td></tr>
	<tr>
		<td valign="top">
			<table width="100%" border="0" cellpadding="3" cellspacing="0">
				<tr><td align="right"><asp:LinkButton id="close2" runat="server" CausesValidation="False">关闭右侧栏</asp:LinkButton></td></tr>
				<tr><td><asp:Label id="article_body" runat="server"></asp:Label></td></tr>
			</table>
			<table width="100%" border="0" cellpadding="3" cellspacing="1">
				<tr><th height="25">网友回复</th></tr>
				<%=retext%>
			</table>
			<table width="100%" border="0" cellpadding="3" cellspacing="0">
				<tr><td>
					<asp:TextBox id="body" runat="server" TextMode="MultiLine" Rows="6" Columns="60"></asp:TextBox>
					<asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="body" ErrorMessage="回复内容不能为空" Display="None"></asp:RequiredFieldValidator>
					<asp:ValidationSummary id="ValidationSummary1" runat="server" ShowMessageBox="True" ShowSummary="False"></asp:ValidationSummary>
				</td></tr>
				<tr><td><asp:Button id="Button1" runat="server" Text="发表回复"></asp:Button></td></tr>
			</table>
		</td>
		<asp:Label id="Label1" runat="server"></asp:Label>
	</tr>
</table>
</form>
</body>
</html>
