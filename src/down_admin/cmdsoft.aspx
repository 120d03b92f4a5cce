<%@ Page language="c#" Codebehind="cmdsoft.aspx.cs" AutoEventWireup="false" Inherits="gardavo.down_admin.cmdsoft" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>推荐设置</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p>是否推荐:</p>
<asp:RadioButtonList id="RadioButtonList1" runat="server" AutoPostBack="True" RepeatDirection="Horizontal">
	<asp:ListItem Value="1">是</asp:ListItem>
	<asp:ListItem Value="0">否</asp:ListItem>
</asp:RadioButtonList>
</form>
</body>
</html>
