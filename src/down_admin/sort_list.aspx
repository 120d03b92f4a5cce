<%@ Page language="c#" Codebehind="sort_list.aspx.cs" AutoEventWireup="false" Inherits="gardavo.down_admin.sort_list" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>软件栏目</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table border="0" cellpadding="0" cellspacing="0" width="100%">
	<tr>
		<td width="200" valign="top">
			<table border="0" cellpadding="0" cellspacing="1" width="100%">
				<tr><th colspan="2">软件栏目</th></tr>
				<%=out_sort%>
			</table>
		</td>
		<td valign="top"><iframe name="frame1" id="frame1" src="about:blank" width="100%" height="500" frameborder="0"></iframe></td>
	</tr>
</table>
</form>
</body>
</html>
