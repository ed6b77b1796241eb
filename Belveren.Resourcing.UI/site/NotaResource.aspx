<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.NotaResource" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <h2><asp:Literal id="lblHeading" runat="server" /></h2>
  <p><asp:Literal id="lblResourceErrorMessage" runat="server" /></p>
  <p><asp:Literal id="lblPleaseVisit" runat="server" /> <asp:LinkButton id="lnkUserProfile" runat="server" CausesValidation="false" /> <asp:Literal id="lblSelectAllowBookings" runat="server" /></p>
  <p><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
