<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.SystemError" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <h2><asp:Literal id="lblPageTitle" runat="server" Text="System Error" /></h2>
  <p>The system has encountered an error. Please try again later or contact your administrator.</p>
  <p><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
