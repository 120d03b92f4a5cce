<%@ Page language="c#" Codebehind="index.aspx.cs" AutoEventWireup="false" Inherits="gardavo.index" %>
<%@ Register TagPrefix="uc1" TagName="left" Src="left.ascx" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>软件下载与技术文章</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<table width="778" border="0" align="center" cellpadding="0" cellspacing="0">
	<tr>
		<td width="180" valign="top"><uc1:left id="left1" runat="server"></uc1:left></td>
		<td valign="top">
			<table width="100%" border="0" cellpadding="0" cellspacing="0">
				<tr><%=select%></tr>
			</table>
		</td>
	</tr>
</table>
</form>
</body>
</html>
