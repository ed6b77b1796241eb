<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.BookTimeOffAdminListPage" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <p><asp:Literal id="lblMenu" runat="server" /></p>
  <rc:MessageArea id="Message1" runat="server" />
  <rc:MessageArea id="Messag1" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <table>
    <tr>
      <th><uc:SortableColumnHeader id="ResourceSort" runat="server" PropertyToSort="ResourceName" SortDirection="ASC" /></th>
      <th><uc:SortableColumnHeader id="TimeOffSort" runat="server" PropertyToSort="TimeOffName" SortDirection="ASC" /></th>
      <th><uc:SortableColumnHeader id="StartDateSort" runat="server" PropertyToSort="StartDate" SortDirection="ASC" /></th>
      <th><uc:SortableColumnHeader id="EndDateSort" runat="server" PropertyToSort="EndDate" SortDirection="ASC" /></th>
      <th></th>
    </tr>
    <asp:Repeater id="timeOffBookingsList" runat="server">
      <ItemTemplate>
        <tr>
          <td><%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "ResourceName")) %><asp:Literal id="hiddenResourceId" runat="server" Visible="false" Text='<%# DataBinder.Eval(Container.DataItem, "ResourceId") %>' /></td>
          <td><%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "TimeOffName")) %></td>
          <td><%# DataBinder.Eval(Container.DataItem, "StartDate") %></td>
          <td><%# DataBinder.Eval(Container.DataItem, "EndDate") %></td>
          <td>
            <ri:RiButton id="editButton" runat="server" CommandName="edit" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit" />
            <ri:RiButton id="deleteButton" runat="server" CommandName="delete" ImageUrl="images/button_delete_off.gif" ImageUrlDisabled="images/button_delete_disabled.gif" AlternateText="Delete" />
          </td>
        </tr>
      </ItemTemplate>
      <FooterTemplate>
        <tr><td colspan="5"><asp:Label id="footerLabel" runat="server" Visible="false" Text="<i>There is no time off.</i>" /></td></tr>
      </FooterTemplate>
    </asp:Repeater>
  </table>
  <uc:ListPageIndex id="listIndex" runat="server" />
  <ri:RiButton id="addButton" runat="server" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add" />
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
