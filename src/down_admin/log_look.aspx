<%@ Page language="c#" Codebehind="log_look.aspx.cs" AutoEventWireup="false" Inherits="gardavo.down_admin.log_look" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>登陆日志</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p><asp:Label id="logshow" runat="server"></asp:Label></p>
<asp:Button id="clear_log" runat="server" Text="清除日志"></asp:Button>
</form>
</body>
</html>
