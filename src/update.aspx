<%@ Page language="c#" Codebehind="update.cs" AutoEventWireup="false" Inherits="gardavo.update" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>update</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:TextBox id="TextBox1" runat="server"></asp:TextBox>
<asp:Button id="Button1" runat="server" Text="确定"></asp:Button>
</form>
</body>
</html>
