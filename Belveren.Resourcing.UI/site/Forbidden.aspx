<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.Forbidden" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <h2><asp:Literal id="lblForbidden" runat="server" /></h2>
  <p><asp:Literal id="lblErrorMessage" runat="server" /></p>
  <p><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
