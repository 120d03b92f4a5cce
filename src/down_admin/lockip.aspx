<%@ Page language="c#" Codebehind="lockip.aspx.cs" AutoEventWireup="false" Inherits="gardavo.down_admin.lockip" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>锁定IP管理</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:DataGrid id="allip" runat="server" AutoGenerateColumns="False" DataKeyField="id" AllowPaging="True" AllowCustomPaging="True" PageSize="10" OnPageIndexChanged="change_page" OnItemCreated="pageset" OnDeleteCommand="allip_delete">
	<PagerStyle Mode="NumericPages" HorizontalAlign="Center"></PagerStyle>
	<Columns>
		<asp:BoundColumn HeaderText="锁定的IP" DataField="ip"></asp:BoundColumn>
		<asp:ButtonColumn HeaderText="删除" Text="删除" CommandName="Delete"></asp:ButtonColumn>
	</Columns>
</asp:DataGrid>
<p>锁定IP:
	<asp:TextBox id="ipaddress" runat="server"></asp:TextBox>
	<asp:RequiredFieldValidator id="checkname" runat="server" ValidationGroup="add" ControlToValidate="ipaddress" ErrorMessage="IP地址不能为空" Display="None"></asp:RequiredFieldValidator>
	<asp:RegularExpressionValidator id="RegularExpressionValidator1" runat="server" ValidationGroup="add" ControlToValidate="ipaddress" ErrorMessage="IP地址格式不正确" Display="None" ValidationExpression="((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)"></asp:RegularExpressionValidator>
	<asp:CustomValidator id="Cv_id" runat="server" ValidationGroup="add" ControlToValidate="ipaddress" ErrorMessage="该IP已被锁定" Display="None"></asp:CustomValidator>
	<asp:Button id="add_ip" runat="server" ValidationGroup="add" Text="添加"></asp:Button>
</p>
<asp:ValidationSummary id="show_error" runat="server" ValidationGroup="add"></asp:ValidationSummary>
</form>
</body>
</html>
