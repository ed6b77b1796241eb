<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserListPage" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <h2><asp:Label id="LblPageTitle" runat="server" Text="Employees" /></h2>
  <p><asp:Label id="LblMenu" runat="server" /></p>
  <wto:MessageArea id="MsgError" runat="server" />
  <asp:Panel id="PnlSupervisoryPanel" runat="server">
    <uc:FilterPanel id="filterPanel1" runat="server" />
  </asp:Panel>
  <uc:TopCap id="TopCap1" runat="server" />
  <div id="DivUsers" runat="server">
    <asp:Panel id="scroller" runat="server">
      <table>
        <tr>
          <th><uc:SortableColumnHeader id="FirstNameSort" runat="server" Text="First Name" /></th>
          <th><uc:SortableColumnHeader id="LastNameSort" runat="server" Text="Last Name" /></th>
          <th><uc:SortableColumnHeader id="UserNameSort" runat="server" Text="User Name" /></th>
          <th><uc:SortableColumnHeader id="EmailSort" runat="server" Text="E-mail" /></th>
          <th><uc:SortableColumnHeader id="EmployeeIdSort" runat="server" Text="Employee ID" /></th>
          <th><uc:SortableColumnHeader id="EnabledSort" runat="server" Text="Enabled" /><asp:Label id="LblEnabled" runat="server" /></th>
          <th></th>
        </tr>
        <asp:Repeater id="userList" runat="server">
          <ItemTemplate>
            <tr>
              <td><asp:HyperLink id="firstNameHyperlink" runat="server" /></td>
              <td><asp:HyperLink id="lastNameHyperlink" runat="server" /></td>
              <td><%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "UserName")) %></td>
              <td><asp:HyperLink id="emailHyperlink" runat="server" /></td>
              <td><%# DataBinder.Eval(Container.DataItem, "EmployeeId") %></td>
              <td><asp:Label id="LblEnabled" runat="server" /></td>
              <td>
                <ri:RiButton id="editButton" runat="server" CommandName="edit" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit" />
                <ri:RiButton id="deleteButton" runat="server" CommandName="delete" ImageUrl="images/button_delete_off.gif" ImageUrlDisabled="images/button_delete_disabled.gif" AlternateText="Delete" />
              </td>
            </tr>
          </ItemTemplate>
        </asp:Repeater>
      </table>
    </asp:Panel>
    <uc:ListPageIndex id="listIndex" runat="server" />
  </div>
  <div id="DivNoUsers" runat="server"><asp:Label id="LblNoData" runat="server" /></div>
  <uc:BottomCap id="BottomCap1" runat="server" />
  <ri:RiButton id="addButton" runat="server" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add" />
  <ri:RiButton id="BtnBulkAdd" runat="server" ImageUrl="images/button_bulkadd_off.gif" ImageUrlDisabled="images/button_bulkadd_disabled.gif" AlternateText="Bulk add" />
  <ri:RiButton id="BtnExport" runat="server" ImageUrl="images/button_export_off.gif" ImageUrlDisabled="images/button_export_disabled.gif" AlternateText="Export" />
</form>
</body>
</html>
