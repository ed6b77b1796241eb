<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.EmployeeTypeList" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <uc:TopCap id="TopCap1" runat="server" />
  <p><asp:Label id="LblMenu" runat="server" /></p>
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <table>
    <tr>
      <th><uc:SortableColumnHeader id="NameSort" runat="server" Text="Name" /></th>
      <th><uc:SortableColumnHeader id="EnabledSort" runat="server" Text="Enabled" /></th>
      <th></th>
    </tr>
    <asp:Repeater id="RptEmployeeType" runat="server">
      <ItemTemplate>
        <tr>
          <td><asp:HyperLink id="nameHyperlink" runat="server" /></td>
          <td><asp:Label id="LblEnabled" runat="server" /></td>
          <td>
            <ri:RiButton id="editButton" runat="server" CommandName="edit" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit" />
            <ri:RiButton id="deleteButton" runat="server" CommandName="delete" ImageUrl="images/button_delete_off.gif" ImageUrlDisabled="images/button_delete_disabled.gif" AlternateText="Delete" />
          </td>
        </tr>
      </ItemTemplate>
    </asp:Repeater>
  </table>
  <uc:ListPageIndex id="listIndex" runat="server" />
  <ri:RiButton id="addButton" runat="server" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add" />
</form>
</body>
</html>
