<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.GroupSetList" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <uc:TopCap id="Topcap2" runat="server" />
  <p><asp:Label id="LblMenu" runat="server" /></p>
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <table>
    <tr>
      <th><uc:SortableColumnHeader id="NameSort" runat="server" Text="Name" /></th>
      <th><asp:Label id="LblDescription" runat="server" /></th>
      <th><uc:SortableColumnHeader id="EnabledSort" runat="server" Text="Enabled" /></th>
      <th></th>
    </tr>
    <asp:Repeater id="rptGroupSet" runat="server">
      <ItemTemplate>
        <tr>
          <td>
            <img id="imgBtnExpand" runat="server" src="images/plus_icon.gif" alt="Show/Hide Groups" />
            <asp:HyperLink id="nameHyperlink" runat="server" />
            <div id="divGroups" runat="server" style="display:none"><asp:Literal id="LtlGroups" runat="server" /></div>
          </td>
          <td><asp:Label id="desriptionHyperlink" runat="server" /></td>
          <td><asp:Label id="enabledHyperlink" runat="server" /></td>
          <td>
            <ri:RiButton id="editButton" runat="server" CommandName="edit" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit" />
            <ri:RiButton id="deleteButton" runat="server" CommandName="delete" ImageUrl="images/button_delete_off.gif" ImageUrlDisabled="images/button_delete_disabled.gif" AlternateText="Delete" />
          </td>
        </tr>
      </ItemTemplate>
    </asp:Repeater>
  </table>
  <asp:Label id="LblNoData" runat="server" />
  <uc:ListPageIndex id="listIndex" runat="server" />
  <ri:RiButton id="BtnAdd" runat="server" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add" />
  <ri:RiButton id="BtnEdit" runat="server" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit" Visible="false" />
  <ri:RiButton id="BtnBulkAdd" runat="server" ImageUrl="images/button_bulkadd_off.gif" ImageUrlDisabled="images/button_bulkadd_disabled.gif" AlternateText="Bulk add" />
  <ri:RiButton id="BtnExport" runat="server" ImageUrl="images/button_export_off.gif" ImageUrlDisabled="images/button_export_disabled.gif" AlternateText="Export" />
</form>
</body>
</html>
