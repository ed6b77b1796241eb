<%@ Page Language="C#" Inherits="Belveren.WTO.UI.Login" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <h2><asp:Literal id="LblApplicationName" runat="server" /></h2>
  <p><asp:Label id="LblMotto" runat="server" /></p>
  <uc:TopCap id="TopCap1" runat="server" />
  <asp:Label id="LblLogoutMessage" runat="server" />
  <wto:MessageArea id="MsgError" runat="server" />
  <table>
    <tr><td><asp:Literal id="LblUserName" runat="server" /></td><td><asp:TextBox id="TbxUserName" runat="server" /></td></tr>
    <tr><td><asp:Literal id="LblPassword" runat="server" /></td><td><wto:PasswordBox id="TbxPassword" runat="server" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox id="chkRememberPassword" runat="server" /></td></tr>
    <tr><td colspan="2"><ri:RiButton id="BtnLogin" runat="server" ImageUrl="images/button_login_off.gif" AlternateText="Log in" /></td></tr>
  </table>
  <p><asp:Literal id="LblWelcome" runat="server" /></p>
  <table>
    <tr id="AdministratorsLabel" runat="server">
      <td><asp:Literal id="LblGuestUser" runat="server" /> <asp:Literal id="GuestLogin" runat="server" /></td>
      <td><asp:Literal id="LblGuestPassword" runat="server" /> <asp:Literal id="GuestPassword" runat="server" /></td>
    </tr>
  </table>
  <asp:Literal id="LblGuestMessage" runat="server" />
</form>
</body>
</html>
