<%@ Control Language="c#" Codebehind="left.ascx.cs" AutoEventWireup="false" Inherits="gardavo.left" %>
<table width="180" border="0" cellpadding="0" cellspacing="0">
	<tr><th height="25">本站公告</th></tr>
	<tr><td><%=affiche%></td></tr>
	<tr><th height="25">本站统计</th></tr>
	<tr><td><%=totaldata%></td></tr>
	<tr><th height="25">下载排行</th></tr>
	<tr><td><table width="100%" border="0" cellpadding="0" cellspacing="0"><%=hotdown%></table></td></tr>
	<tr><th height="25">推荐下载</th></tr>
	<tr><td><table width="100%" border="0" cellpadding="0" cellspacing="0"><%=cmddown%></table></td></tr>
</table>
