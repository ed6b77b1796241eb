<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.PermissionTypeListPage" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <p><asp:Label id="lblLoggedInUser" runat="server" /> | <asp:Literal id="lblMenu" runat="server" /></p>
  <rc:MessageArea id="Message1" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <table>
    <tr>
      <th><uc:SortableColumnHeader id="NameSort" runat="server" PropertyToSort="Name" /></th>
      <th><uc:SortableColumnHeader id="DescriptionSort" runat="server" PropertyToSort="Description" Text="Description" /></th>
      <th></th>
    </tr>
    <asp:Repeater id="permissionTypeList" runat="server">
      <ItemTemplate>
        <tr>
          <td><asp:HyperLink id="nameLink" runat="server" /></td>
          <td><%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "Description")) %></td>
          <td>
            <ri:RiButton id="editButton" runat="server" CommandName="edit" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit" />
            <ri:RiButton id="deleteButton" runat="server" CommandName="delete" ImageUrl="images/button_delete_off.gif" ImageUrlDisabled="images/button_delete_disabled.gif" AlternateText="Delete" ConfirmMessage="Delete this permission type?" />
          </td>
        </tr>
      </ItemTemplate>
    </asp:Repeater>
  </table>
  <uc:ListPageIndex id="listIndex" runat="server" />
  <p><ri:RiButton id="addButton" runat="server" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add" /></p>
  <p><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
