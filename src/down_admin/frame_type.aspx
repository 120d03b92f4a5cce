<%@ Page language="c#" Codebehind="frame_type.aspx.cs" AutoEventWireup="false" Inherits="gardavo.down_admin.frame_type" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>分类管理</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p><strong><%=out_text%></strong> 的分类</p>
<asp:DataGrid id="typelist" runat="server" AutoGenerateColumns="False" DataKeyField="id" OnEditCommand="type_edit" OnCancelCommand="type_cancel" OnUpdateCommand="type_update" OnDeleteCommand="type_delete">
	<Columns>
		<asp:BoundColumn HeaderText="分类名称" DataField="type_name"></asp:BoundColumn>
		<asp:BoundColumn HeaderText="软件数" DataField="soft_count" ReadOnly="True"></asp:BoundColumn>
		<asp:EditCommandColumn HeaderText="修改" EditText="编辑" UpdateText="更新" CancelText="取消"></asp:EditCommandColumn>
		<asp:ButtonColumn HeaderText="删除" Text="删除" CommandName="Delete"></asp:ButtonColumn>
	</Columns>
</asp:DataGrid>
<p>添加分类:
	<asp:TextBox id="typename" runat="server"></asp:TextBox>
	<asp:RequiredFieldValidator id="checkname" runat="server" ValidationGroup="add" ControlToValidate="typename" ErrorMessage="分类名称不能为空" Display="None"></asp:RequiredFieldValidator>
	<asp:CustomValidator id="Cv_id" runat="server" ValidationGroup="add" ControlToValidate="typename" ErrorMessage="此分类已存在" Display="None"></asp:CustomValidator>
	<asp:Button id="add_type" runat="server" ValidationGroup="add" Text="添加"></asp:Button>
</p>
<asp:ValidationSummary id="show_error" runat="server" ValidationGroup="add"></asp:ValidationSummary>
</form>
</body>
</html>
