<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.ChangePassword" %>
<html>
<head><title>Change Password</title><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <uc:TopCap id="TopCap1" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <asp:Label id="LblSavedMessage" runat="server" />
  <p><asp:Label id="LblMandatoryCaption2" runat="server" /></p>
  <table>
    <tr><td><asp:Label id="LblCurrentPassword" runat="server" /><asp:Label id="LblMandatory1" runat="server" Text="*" /></td><td><wto:PasswordBox id="TbxCurrentPassword" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblNewPassword" runat="server" /><asp:Label id="Label3" runat="server" Text="*" /></td><td><wto:PasswordBox id="TbxNewPassword" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblReNewPassword" runat="server" /><asp:Label id="Label1" runat="server" Text="*" /></td><td><wto:PasswordBox id="TbxReNewPassword" runat="server" /><asp:Label id="Label2" runat="server" /></td></tr>
  </table>
  <ri:RiButton id="BtnSave" runat="server" ImageUrl="images/button_save_off.gif" AlternateText="Save" />
  <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" />
</form>
</body>
</html>
