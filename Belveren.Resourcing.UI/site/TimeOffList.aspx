<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.TimeOffListPage" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <p><asp:Literal id="lblMenu" runat="server" /></p>
  <rc:MessageArea id="Message1" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <table>
    <tr>
      <th><uc:SortableColumnHeader id="NameSort" runat="server" PropertyToSort="Name" SortDirection="ASC" /></th>
      <th></th>
    </tr>
    <asp:Repeater id="timeOffList" runat="server">
      <ItemTemplate>
        <tr>
          <td><asp:HyperLink id="timeOffHyperlink" runat="server" /></td>
          <td>
            <ri:RiButton id="editButton" runat="server" CommandName="edit" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit" />
            <ri:RiButton id="deleteButton" runat="server" CommandName="delete" ImageUrl="images/button_delete_off.gif" ImageUrlDisabled="images/button_delete_disabled.gif" AlternateText="Delete" />
          </td>
        </tr>
      </ItemTemplate>
      <FooterTemplate>
        <tr><td colspan="2"><asp:Label id="footerLabel" runat="server" Visible="false" /></td></tr>
      </FooterTemplate>
    </asp:Repeater>
  </table>
  <uc:ListPageIndex id="listIndex" runat="server" />
  <ri:RiButton id="addButton" runat="server" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add" />
  <uc:FinePrint id="FinePrint" runat="server" />
  <p><small><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></small></p>
</form>
</body>
</html>
