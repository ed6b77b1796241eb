<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.TimeOffStatusReport" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <h2><asp:Label id="LblTimeOffStatusHeader" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <asp:Label id="lblNoGroup" runat="server" />
  <span id="spnGroupAccess" runat="server">
    <uc:FilterPanel id="FilterPanel1" runat="server" />
  </span>
  <span id="spnTopCap" runat="server"></span>
  <div id="DivPrint">
  <asp:Panel id="Panel1" runat="server" Visible="false">
    <h3><asp:Label id="LblReportHeader" runat="server" /></h3>
    <table>
      <tr><td><asp:Label id="LblReportDate" runat="server" /></td><td><asp:Label id="lblReportDateValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblDateRange" runat="server" /></td><td><asp:Label id="LblDateRangeValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblApprovalStatusDisp" runat="server" /></td><td><asp:Label id="LblApprovalStatusValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblTimeOffTypeHeader" runat="server" /></td><td><asp:Label id="LblTimeOffTypeValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblSelectedGroupSets" runat="server" /></td><td><asp:Label id="LblSelectedGroupSetsValue" runat="server" /></td></tr>
    </table>
    <table>
      <tr>
        <th><asp:Label id="LblEmployee" runat="server" /></th>
        <th><asp:Label id="LblERReportingTo" runat="server" /></th>
        <th><asp:Label id="LblTimeOffType" runat="server" /></th>
        <th><asp:Label id="LblTimeOffStartDate" runat="server" /></th>
        <th><asp:Label id="LblTimeOffEndDate" runat="server" /></th>
        <th id="DurationDaysHeader" runat="server"><asp:Label id="LblTimeOffDays" runat="server" /></th>
        <th id="DurationHoursHeader" runat="server"><asp:Label id="LblTimeOffHours" runat="server" /></th>
        <th><asp:Label id="LblTimeOffApprovalStatus" runat="server" /></th>
        <th><asp:Label id="LblDaysRemaining" runat="server" /></th>
      </tr>
      <asp:Repeater id="RptReport" runat="server">
        <ItemTemplate>
          <asp:Repeater id="RptTimeOffDetails" runat="server">
            <ItemTemplate>
              <tr>
                <td><asp:Label id="LblEmployeeName" runat="server" /></td>
                <td><asp:Label id="LblERReportingToDisp" runat="server" /></td>
                <td><asp:Label id="LblTimeOffTypeDisp" runat="server" /></td>
                <td><asp:Label id="LblTimeOffStartDateDisp" runat="server" /></td>
                <td><asp:Label id="LblTimeOffEndDateDisp" runat="server" /></td>
                <td id="DurationDaysColumn" runat="server"><asp:Label id="LblTimeOffDaysDisp" runat="server" /></td>
                <td id="DurationHoursColumn" runat="server"><asp:Label id="LblTimeOffHoursDisp" runat="server" /></td>
                <td><asp:Label id="LblTimeOffApprovalStatusDisp" runat="server" /></td>
                <td><asp:Label id="LblDaysRemainingDisp" runat="server" /></td>
              </tr>
            </ItemTemplate>
          </asp:Repeater>
          <tr><td colspan="9"><div id="DivSeperator" runat="server"><hr /></div></td></tr>
        </ItemTemplate>
      </asp:Repeater>
    </table>
    <asp:Label id="LblNoData" runat="server" />
    <asp:Label id="LblDisabledDisplay" runat="server" />
  </asp:Panel>
  </div>
  <span id="spnBottomCap" runat="server"></span>
</form>
</body>
</html>
