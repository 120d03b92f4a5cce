<%@ Page language="c#" Codebehind="database.aspx.cs" AutoEventWireup="false" Inherits="gardavo.down_admin.database" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>数据库备份</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p><%=datasize%></p>
<p><asp:Button id="backto" runat="server" Text="备份数据库"></asp:Button></p>
<asp:Panel id="showdel" runat="server" Visible="False">
	<p><%=downchar%></p>
	<p><asp:Button id="deldata" runat="server" Text="删除备份"></asp:Button>
	<asp:Button id="Button1" runat="server" Text="还原数据库"></asp:Button></p>
</asp:Panel>
</form>
</body>
</html>
