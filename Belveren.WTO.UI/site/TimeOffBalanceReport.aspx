<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.TimeOffBalanceReport" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <h2><asp:Label id="LblTimeOffStatusHeader" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <asp:Label id="lblNoGroup" runat="server" />
  <span id="spnNoGroupAccess" runat="server"></span>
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
      <tr><td><asp:Label id="LblTimeOffTypeText" runat="server" /></td><td><asp:Label id="LblTimeOffTypeValue" runat="server" /> <asp:Label id="LblApprovalStatusValue" runat="server" /></td></tr>
    </table>
    <table>
      <tr>
        <th><asp:Label id="LblEmployee" runat="server" /></th>
        <th><asp:Label id="LblTimeOffTypeHeader" runat="server" /></th>
        <th><asp:Label id="LblInitialBalance" runat="server" /></th>
        <th><asp:Label id="LblChangeAtReset" runat="server" /></th>
        <th><asp:Label id="LblAccruedDays" runat="server" /></th>
        <th><asp:Label id="LblDaysTaken" runat="server" /></th>
        <th><asp:Label id="LblDaysRemaining" runat="server" /></th>
        <th id="LiabilityHeader" runat="server"><asp:Label id="LblLiability" runat="server" /></th>
      </tr>
      <tr style="display:none">
        <td><asp:Label id="LblResetGained" runat="server" /><asp:Label id="LblResetLost" runat="server" /></td>
        <td><asp:Label id="LblInitialBalanceDisp" runat="server" /></td>
        <td><asp:Label id="LblResetGainedDisp" runat="server" /><asp:Label id="LblResetLostDisp" runat="server" /></td>
        <td><asp:Label id="LblAccruedDaysDisp" runat="server" /></td>
        <td><asp:Label id="LblDaysTakenDisp" runat="server" /></td>
        <td><asp:Label id="LblDaysRemainingDisp" runat="server" /></td>
      </tr>
      <asp:Repeater id="RptReport" runat="server">
        <ItemTemplate>
          <asp:Repeater id="RptTimeOffDetails" runat="server">
            <ItemTemplate>
              <tr>
                <td><asp:Label id="LblEmployeeName" runat="server" /></td>
                <td><asp:Label id="LblTimeOffTypeDisp" runat="server" /></td>
                <td><asp:Label id="LblInitialBalanceDisp" runat="server" /></td>
                <td><asp:Label id="LblChangeAtResetDisp" runat="server" /></td>
                <td><asp:Label id="LblAccruedDaysDisp" runat="server" /></td>
                <td><asp:Label id="LblDaysTakenDisp" runat="server" /></td>
                <td><asp:Label id="LblDaysRemainingDisp" runat="server" /></td>
                <td id="LiabilityValue" runat="server"><asp:Label id="LblLiabilityDisp" runat="server" /></td>
              </tr>
            </ItemTemplate>
          </asp:Repeater>
          <tr>
            <td colspan="8">
              <div id="DivTotal" runat="server">
                <table>
                  <tr>
                    <td><asp:Label id="LblTimeOffTypeDispTotal" runat="server" /></td>
                    <td><asp:Label id="LblInitialBalanceDispTotal" runat="server" /></td>
                    <td><asp:Label id="LblChangeAtResetDispTotal" runat="server" /></td>
                    <td><asp:Label id="LblAccruedDaysDispTotal" runat="server" /></td>
                    <td><asp:Label id="LblDaysTakenDispTotal" runat="server" /></td>
                    <td><asp:Label id="LblDaysRemainingDispTotal" runat="server" /></td>
                    <td id="LiabilityTotal" runat="server"><asp:Label id="LblLiabilityDispTotal" runat="server" /></td>
                  </tr>
                </table>
              </div>
            </td>
          </tr>
        </ItemTemplate>
      </asp:Repeater>
    </table>
    <div id="DivGrandTotal" runat="server"><asp:Label id="LblGrandTotal" runat="server" /> <asp:Label id="LblGrandTotalValue" runat="server" /></div>
    <asp:DataGrid id="dgReport" runat="server" Visible="false" />
    <asp:Label id="LblNoData" runat="server" />
    <asp:Label id="LblDisabledDisplay" runat="server" />
  </asp:Panel>
  </div>
  <span id="spnBottomCap" runat="server"></span>
</form>
</body>
</html>
