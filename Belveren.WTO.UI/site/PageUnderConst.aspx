<%@ Page Language="C#" Inherits="Belveren.WTO.UI.PageUnderConst" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /></head>
<body>
<form runat="server">
  <uc:PageUnderConst id="PageUnderConst1" runat="server" />
  <asp:Button id="nt" runat="server" Text="Back" OnClientClick="history.back(); return false;" />
</form>
</body>
</html>
