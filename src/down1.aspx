<%@ Page language="c#" Codebehind="down1.aspx.cs" AutoEventWireup="false" Inherits="gardavo.down1" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>软件下载</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
</form>
</body>
</html>
