<%@ Control Language="c#" Codebehind="left.ascx.cs" AutoEventWireup="false" Inherits="gardavo.down_admin.left" %>
<table border="0" align="center" cellpadding="3" cellspacing="0">
	<tr><th>管理菜单</th></tr>
	<tr><td><a href="sort_list.aspx">栏目分类管理</a></td></tr>
	<tr><td><a href="lockip.aspx">锁定IP管理</a></td></tr>
	<tr><td><a href="log_look.aspx">登陆日志</a></td></tr>
	<tr><td><a href="database.aspx">数据库备份</a></td></tr>
	<tr><td><a href="updatepwd.aspx">修改密码</a></td></tr>
	<tr><td><a href="../index.aspx" target="_blank">网站首页</a></td></tr>
</table>
