<%@ Page language="c#" Codebehind="default.aspx.cs" AutoEventWireup="false" Inherits="gardavo.down_admin._default" %>
<%@ Register TagPrefix="uc1" TagName="left" Src="left.ascx" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>后台管理</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Panel id="showlogin" runat="server" Visible="False">
	<table border="0" align="center" cellpadding="3" cellspacing="0">
		<tr><th colspan="2">管理员登陆</th></tr>
		<tr><td>用户名:</td><td><asp:TextBox id="name" runat="server"></asp:TextBox>
			<asp:RequiredFieldValidator id="Requiredfieldvalidator1" runat="server" ControlToValidate="name" ErrorMessage="请输入用户名" Display="None"></asp:RequiredFieldValidator></td></tr>
		<tr><td>密码:</td><td><asp:TextBox id="pwd" runat="server" TextMode="Password"></asp:TextBox>
			<asp:RequiredFieldValidator id="Requiredfieldvalidator2" runat="server" ControlToValidate="pwd" ErrorMessage="请输入密码" Display="None"></asp:RequiredFieldValidator></td></tr>
		<tr><td colspan="2" align="center"><asp:Button id="login" runat="server" Text="登陆"></asp:Button>
			<asp:ValidationSummary id="ValidationSummary1" runat="server" ShowMessageBox="True" ShowSummary="False"></asp:ValidationSummary></td></tr>
	</table>
</asp:Panel>
<asp:Panel id="Panel1" runat="server" Visible="False">
	<p align="center">欢迎进入后台管理,请从菜单选择要进行的操作。</p>
</asp:Panel>
<asp:Panel id="leftshow" runat="server" Visible="False">
	<uc1:left id="left1" runat="server"></uc1:left>
</asp:Panel>
</form>
</body>
</html>
