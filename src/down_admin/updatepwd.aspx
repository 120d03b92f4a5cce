<%@ Page language="c#" Codebehind="updatepwd.aspx.cs" AutoEventWireup="false" Inherits="gardavo.down_admin.updatepwd" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>修改密码</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table border="0" align="center" cellpadding="3" cellspacing="0">
	<tr><th colspan="2">修改密码</th></tr>
	<tr><td>原密码:</td><td><asp:TextBox id="oldpwd" runat="server" TextMode="Password"></asp:TextBox>
		<asp:RequiredFieldValidator id="Requiredfieldvalidator1" runat="server" ControlToValidate="oldpwd" ErrorMessage="请输入原密码" Display="None"></asp:RequiredFieldValidator></td></tr>
	<tr><td>新密码:</td><td><asp:TextBox id="pwd1" runat="server" TextMode="Password"></asp:TextBox>
		<asp:RequiredFieldValidator id="Requiredfieldvalidator2" runat="server" ControlToValidate="pwd1" ErrorMessage="请输入新密码" Display="None"></asp:RequiredFieldValidator></td></tr>
	<tr><td>确认新密码:</td><td><asp:TextBox id="pwd2" runat="server" TextMode="Password"></asp:TextBox>
		<asp:CompareValidator id="CompareValidator1" runat="server" ControlToValidate="pwd2" ControlToCompare="pwd1" ErrorMessage="两次输入的新密码不一致" Display="None"></asp:CompareValidator></td></tr>
	<tr><td colspan="2" align="center"><asp:Button id="login" runat="server" Text="修改"></asp:Button>
		<asp:ValidationSummary id="ValidationSummary1" runat="server" ShowMessageBox="True" ShowSummary="False"></asp:ValidationSummary></td></tr>
</table>
</form>
</body>
</html>
