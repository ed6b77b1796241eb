<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.ListTimeOff" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <input type="hidden" id="HdnRefresh" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <asp:Label id="LblMenu" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <asp:Label id="LblPageHeading" runat="server" />
  <wto:MessageArea id="msgError" runat="server" />
  <asp:Label id="lblNoGroup" runat="server" />
  <asp:Panel id="PnlSupervisoryPanel" runat="server">
    <uc:FilterPanel id="filterPanel1" runat="server" />
  </asp:Panel>
  <asp:Repeater id="rptDepartmentList" runat="server" />
  <table style="display:none">
    <tr>
      <td><asp:TextBox id="txtFirstName" runat="server" /></td>
      <td><asp:TextBox id="txtLastName" runat="server" /></td>
      <td><asp:TextBox id="txtEmail" runat="server" /></td>
      <td><asp:TextBox id="txtUserName" runat="server" /></td>
    </tr>
  </table>
  <table>
    <tr>
      <th><uc:SortableColumnHeader id="EmployeeSort" runat="server" Text="Employee" /></th>
      <th><asp:Label id="Label2" runat="server" Text="Time Off Type" /></th>
      <th><uc:SortableColumnHeader id="StartDateSort" runat="server" Text="Start Date" /></th>
      <th><asp:Label id="Label4" runat="server" Text="End Date" /></th>
      <th><uc:SortableColumnHeader id="StatusSort" runat="server" Text="Status" /></th>
      <th><asp:Label id="Label6" runat="server" Text="Reporting To" /></th>
      <th><asp:Label id="Label7" runat="server" Text="Notes" /></th>
      <th><asp:Label id="Label8" runat="server" Text="Last Action Date" /></th>
      <th></th>
    </tr>
    <asp:Repeater id="RptTimeoff" runat="server">
      <ItemTemplate>
        <tr>
          <td><asp:HyperLink id="NameHyperlink" runat="server" /></td>
          <td><asp:Label id="LblTimeoffType" runat="server" /></td>
          <td><asp:Label id="LblStartDate" runat="server" /></td>
          <td><asp:Label id="LblEndDate" runat="server" /></td>
          <td><asp:Label id="LblStatus" runat="server" /></td>
          <td><asp:Label id="LblReportingTo" runat="server" /></td>
          <td><asp:Label id="LblNotes" runat="server" /></td>
          <td><asp:Label id="LblSavedDate" runat="server" /></td>
          <td><wto:DataImageButton id="BtnEdit" runat="server" ImageUrl="images/button_edit_off.gif" AlternateText="Edit" /></td>
        </tr>
      </ItemTemplate>
    </asp:Repeater>
  </table>
  <asp:Label id="LblNoData" runat="server" />
  <uc:ListPageIndex id="listIndex" runat="server" />
</form>
</body>
</html>
