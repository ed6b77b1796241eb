<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.HistoricalTimeOffs" %>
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
      <td><asp:TextBox id="txtUserName" runat="server" /></td>
    </tr>
  </table>
  <asp:Panel id="PnlMain" runat="server">
    <table>
      <tr>
        <th><uc:SelectAllControl id="SelectAll" runat="server" /></th>
        <th><uc:SortableColumnHeader id="EmployeeSort" runat="server" Text="Employee" /></th>
        <th><asp:Label id="Label2" runat="server" Text="Time Off Type" /></th>
        <th><uc:SortableColumnHeader id="StartDateSort" runat="server" Text="Start Date" /></th>
        <th><asp:Label id="Label4" runat="server" Text="End Date" /></th>
        <th><uc:SortableColumnHeader id="StatusSort" runat="server" Text="Status" /></th>
        <th><asp:Label id="Label6" runat="server" Text="Reporting To" /></th>
        <th><asp:Label id="Label8" runat="server" Text="Last Action Date" /></th>
        <th><asp:Label id="Label7" runat="server" /></th>
      </tr>
      <asp:Repeater id="RptTimeoff" runat="server">
        <ItemTemplate>
          <tr>
            <td><asp:CheckBox id="CbxSelect" runat="server" /></td>
            <td><asp:HyperLink id="NameHyperlink" runat="server" /></td>
            <td><asp:Label id="LblTimeoffType" runat="server" /></td>
            <td><asp:Label id="LblStartDate" runat="server" /></td>
            <td><asp:Label id="LblEndDate" runat="server" /></td>
            <td><asp:Label id="LblStatus" runat="server" /></td>
            <td><asp:Label id="LblReportingTo" runat="server" /></td>
            <td><asp:Label id="LblSavedDate" runat="server" /></td>
            <td>
              <ri:RiButton id="BtnEdit" runat="server" ImageUrl="images/button_edit_off.gif" AlternateText="Edit" />
              <ri:RiButton id="BtnDelete" runat="server" CommandName="Delete" ImageUrl="images/button_delete_off.gif" AlternateText="Delete" />
            </td>
          </tr>
        </ItemTemplate>
      </asp:Repeater>
    </table>
    <asp:Label id="LblNoData" runat="server" />
    <uc:ListPageIndex id="listIndex" runat="server" />
    <ri:RiButton id="RiBtnSubmit" runat="server" ImageUrl="images/button_submit_off.gif" AlternateText="Submit" />
    <ri:RiButton id="RiBtnReopen" runat="server" ImageUrl="images/button_withdraw_off.gif" AlternateText="Withdraw" />
    <ri:RiButton id="RiBtnApprove" runat="server" ImageUrl="images/button_approve_off.gif" AlternateText="Approve" />
    <ri:RiButton id="RiBtnReject" runat="server" ImageUrl="images/button_reject_off.gif" AlternateText="Reject" />
    <ri:RiButton id="RiBtnDelete" runat="server" ImageUrl="images/button_delete_off.gif" AlternateText="Delete" />
  </asp:Panel>
  <asp:Panel id="PnlConfirmation" runat="server" Visible="false">
    <h3><asp:Label id="LblConfirmationTitle" runat="server" /></h3>
    <table>
      <tr>
        <th><asp:Label id="Label1" runat="server" Text="Employee" /></th>
        <th><asp:Label id="Label3" runat="server" Text="Time Off Type" /></th>
        <th><asp:Label id="Label5" runat="server" Text="Start Date" /></th>
        <th><asp:Label id="Label41" runat="server" Text="End Date" /></th>
        <th>Status</th>
        <th><asp:Label id="Label81" runat="server" Text="Last Action Date" /></th>
      </tr>
      <asp:Repeater id="RptTimeoffConfirmation" runat="server">
        <ItemTemplate>
          <tr>
            <td><asp:Label id="LblEmployeeName" runat="server" /></td>
            <td><asp:Label id="LblTimeOffType" runat="server" /></td>
            <td><asp:Label id="LblStartDate" runat="server" /></td>
            <td><asp:Label id="LblEndDate" runat="server" /></td>
            <td><asp:Label id="LblStatus" runat="server" /></td>
            <td><asp:Label id="LblSavedDate" runat="server" /></td>
          </tr>
        </ItemTemplate>
      </asp:Repeater>
    </table>
    <asp:Label id="LblConfirmMsg" runat="server" />
    <ri:RiButton id="RiBtnYes" runat="server" ImageUrl="images/button_yes_off.gif" AlternateText="Yes" />
    <ri:RiButton id="RiBtnNo" runat="server" ImageUrl="images/button_no_off.gif" AlternateText="No" />
  </asp:Panel>
</form>
</body>
</html>
