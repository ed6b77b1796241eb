<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.Login" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <h2><asp:Literal id="lblApplicationName" runat="server" /></h2>
  <uc:TopCap id="TopCap1" runat="server" />
  <rc:MessageArea id="Message1" runat="server" />
  <table>
    <tr><td><asp:Literal id="lblUserName" runat="server" /></td><td><asp:TextBox id="userName" runat="server" /></td></tr>
    <tr><td><asp:Literal id="lblPassword" runat="server" /></td><td><rc:PasswordBox id="password" runat="server" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox id="chkRememberPassword" runat="server" /></td></tr>
    <tr><td colspan="2"><ri:RiButton id="RiButton1" runat="server" ImageUrl="images/button_submit_off.gif" AlternateText="Log in" /></td></tr>
  </table>
  <p><asp:Literal id="lblWelcome" runat="server" /></p>
  <asp:Table id="LoginAsMessage" runat="server">
    <asp:TableRow>
      <asp:TableCell ColumnSpan="2"><asp:Literal id="lblGuestMessage" runat="server" /></asp:TableCell>
    </asp:TableRow>
    <asp:TableRow>
      <asp:TableCell><asp:Literal id="lblGuestUser" runat="server" /> <asp:Literal id="GuestLogin" runat="server" /></asp:TableCell>
      <asp:TableCell><asp:Literal id="lblGuestPassword" runat="server" /> <asp:Literal id="GuestPassword" runat="server" /></asp:TableCell>
    </asp:TableRow>
  </asp:Table>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
