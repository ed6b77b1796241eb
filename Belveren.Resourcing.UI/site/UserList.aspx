<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.UserListPage" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <p><asp:Label id="lblLoggedInUser" runat="server" /> | <asp:Literal id="lblMenu" runat="server" /></p>
  <rc:MessageArea id="Message1" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <asp:Panel id="scroller" runat="server">
    <table>
      <tr>
        <th><uc:SortableColumnHeader id="FirstNameSort" runat="server" PropertyToSort="FirstName" /></th>
        <th><uc:SortableColumnHeader id="LastNameSort" runat="server" PropertyToSort="LastName" /></th>
        <th><uc:SortableColumnHeader id="UserNameSort" runat="server" PropertyToSort="UserName" /></th>
        <th><uc:SortableColumnHeader id="EmailSort" runat="server" PropertyToSort="Email" /></th>
        <th><uc:SortableColumnHeader id="IsResourceSort" runat="server" PropertyToSort="Bookable" /></th>
        <th></th>
      </tr>
      <asp:Repeater id="userList" runat="server">
        <ItemTemplate>
          <tr>
            <td><asp:HyperLink id="firstNameHyperlink" runat="server" /></td>
            <td><asp:HyperLink id="lastNameHyperlink" runat="server" /></td>
            <td><%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "UserName")) %></td>
            <td><asp:HyperLink id="emailHyperlink" runat="server" /></td>
            <td><asp:Label id="lblBookable" runat="server" /></td>
            <td>
              <ri:RiButton id="editButton" runat="server" CommandName="edit" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit" />
              <ri:RiButton id="deleteButton" runat="server" CommandName="delete" ImageUrl="images/button_delete_off.gif" ImageUrlDisabled="images/button_delete_disabled.gif" AlternateText="Delete" ConfirmMessage="Delete this resource?" />
            </td>
          </tr>
        </ItemTemplate>
      </asp:Repeater>
    </table>
  </asp:Panel>
  <uc:ListPageIndex id="listIndex" runat="server" />
  <p><ri:RiButton id="addButton" runat="server" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add" /></p>
  <p><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
