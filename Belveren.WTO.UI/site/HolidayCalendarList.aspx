<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.HolidayCalendarList" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <p><asp:Label id="LblMenu" runat="server" /></p>
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <table>
    <tr>
      <th><uc:SortableColumnHeader id="NameSort" runat="server" Text="Name" /></th>
      <th><uc:SortableColumnHeader id="EnabledSort" runat="server" Text="Enabled" /></th>
      <th></th>
    </tr>
    <asp:Repeater id="RptHolidayCalendar" runat="server">
      <ItemTemplate>
        <tr>
          <td><asp:HyperLink id="nameHyperlink" runat="server" /></td>
          <td><asp:Label id="EnabledLabel" runat="server" /></td>
          <td>
            <ri:RiButton id="editButton" runat="server" CommandName="edit" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit" />
            <ri:RiButton id="deleteButton" runat="server" CommandName="delete" ImageUrl="images/button_delete_off.gif" ImageUrlDisabled="images/button_delete_disabled.gif" AlternateText="Delete" />
          </td>
        </tr>
      </ItemTemplate>
    </asp:Repeater>
  </table>
  <uc:ListPageIndex id="listIndex" runat="server" />
  <ri:RiButton id="BtnAdd" runat="server" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add" />
  <ri:RiButton id="BtnBulkAdd" runat="server" ImageUrl="images/button_bulkadd_off.gif" ImageUrlDisabled="images/button_bulkadd_disabled.gif" AlternateText="Bulk add" />
  <ri:RiButton id="BtnExport" runat="server" ImageUrl="images/button_export_off.gif" ImageUrlDisabled="images/button_export_disabled.gif" AlternateText="Export" />
</form>
</body>
</html>
