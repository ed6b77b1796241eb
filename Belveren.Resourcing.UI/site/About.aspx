<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.About" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <p><asp:Literal id="litCopyright" runat="server" /></p>
  <p><asp:Literal id="litCopyrightWarning" runat="server" /></p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
