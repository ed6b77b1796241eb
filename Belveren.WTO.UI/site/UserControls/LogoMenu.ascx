<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControls.LogoMenu" %>
<table width="100%">
  <tr>
    <td><ca:Menu id="itemsMenu" runat="server" /></td>
    <td><ca:Menu id="menu" runat="server" /></td>
    <td align="right"><ca:Menu id="HelpAndLogOutMenu" runat="server" /></td>
  </tr>
</table>
