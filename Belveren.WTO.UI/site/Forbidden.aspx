<%@ Page Language="C#" Inherits="Belveren.WTO.UI.Forbidden" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /></head>
<body>
<form runat="server">
  <h2><asp:Literal id="lblForbidden" runat="server" Text="Access Denied" /></h2>
  <p><asp:Literal id="lblErrorMessage" runat="server" Text="You do not have permission to view this page." /></p>
  <table>
    <tr><td id="tdFormsAuth" runat="server"><ri:RiButton id="BtnBack" runat="server" ImageUrl="images/button_back_off.gif" AlternateText="Back" /></td></tr>
  </table>
  <p><small><asp:Literal id="lblCopyrightAppName" runat="server" Text="Web Time Off" /> &copy; <asp:Literal id="lblCopyright" runat="server" Text="Belveren" /></small></p>
</form>
</body>
</html>
