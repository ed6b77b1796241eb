<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.EmailNotificationList" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <uc:TopCap id="TopCap1" runat="server" />
  <p><asp:Label id="LblTitleMenu" runat="server" /></p>
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <table>
    <tr>
      <th><uc:SortableColumnHeader id="DescriptionSort" runat="server" Text="Description" /></th>
      <th><uc:SortableColumnHeader id="EnabledSort" runat="server" Text="Enabled" /></th>
      <th></th>
    </tr>
    <asp:Repeater id="RptEmailNotification" runat="server">
      <ItemTemplate>
        <tr>
          <td><asp:HyperLink id="HlnkDescription" runat="server" /></td>
          <td><asp:Label id="LblEnabled" runat="server" /></td>
          <td><ri:RiButton id="BtnEdit" runat="server" CommandName="edit" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit" /></td>
        </tr>
      </ItemTemplate>
    </asp:Repeater>
  </table>
  <uc:ListPageIndex id="listIndex" runat="server" />
</form>
</body>
</html>
