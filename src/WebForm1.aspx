<%@ Page language="c#" Codebehind="WebForm1.cs" AutoEventWireup="false" Inherits="gardavo.WebForm1" %>
<html>
<head>
<title>WebForm1</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
</form>
</body>
</html>
