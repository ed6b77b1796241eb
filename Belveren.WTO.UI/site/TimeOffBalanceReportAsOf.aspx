<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.TimeOffBalanceReportAsOf" %>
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
      <tr><td><asp:Label id="LblAsOfDate" runat="server" /></td><td><asp:Label id="LblAsOfDateValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblDateRange" runat="server" /></td><td><asp:Label id="LblDateRangeValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblTimeOffTypeText" runat="server" /></td><td><asp:Label id="LblTimeOffTypeValue" runat="server" /></td></tr>
    </table>
    <asp:Literal id="LtTableHeader" runat="server" Text="<table>" />
    <tr><td>
    <table>
      <tr>
        <th><asp:Label id="LblEmployee" runat="server" /></th>
        <th><asp:Label id="LblTimeOffTypeHeader" runat="server" /></th>
        <th id="LiabilityHeader" runat="server"><asp:Label id="LblLiability" runat="server" /></th>
        <th id="DaysTakenHeader" runat="server"><asp:Label id="LblDaysTaken" runat="server" /></th>
        <th id="DaysRemainingHeader" runat="server"><asp:Label id="LblDaysRemaining" runat="server" /></th>
        <th id="HoursTakenHeader" runat="server"><asp:Label id="LblHoursTaken" runat="server" /></th>
        <th id="HoursRemainingHeader" runat="server"><asp:Label id="LblHoursRemaining" runat="server" /></th>
      </tr>
      <tr style="display:none">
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
                <td id="LiabilityValue" runat="server"><asp:Label id="LblLiabilityDisp" runat="server" /></td>
                <td id="DaysTakenColumn" runat="server"><asp:Label id="LblDaysTakenDisp" runat="server" /></td>
                <td id="DaysRemainingColumn" runat="server"><asp:Label id="LblDaysRemainingDisp" runat="server" /></td>
                <td id="HoursTakenColumn" runat="server"><asp:Label id="LblHoursTakenDisp" runat="server" /></td>
                <td id="HoursRemainingColumn" runat="server"><asp:Label id="LblHoursRemainingDisp" runat="server" /></td>
              </tr>
            </ItemTemplate>
          </asp:Repeater>
          <tr>
            <td colspan="7">
              <div id="DivTotal" runat="server">
                <table>
                  <tr>
                    <td><asp:Label id="LblTimeOffTypeDispTotal" runat="server" /></td>
                    <td id="LiabilityTotal" runat="server"><asp:Label id="LblLiabilityDispTotal" runat="server" /></td>
                    <td id="DaysTakenTotalColumn" runat="server"><asp:Label id="LblDaysTakenDispTotal" runat="server" /></td>
                    <td id="DaysRemainingTotalColumn" runat="server"><asp:Label id="LblDaysRemainingDispTotal" runat="server" /></td>
                    <td id="HoursTakenTotalColumn" runat="server"><asp:Label id="LblHoursTakenDispTotal" runat="server" /></td>
                    <td id="HoursRemainingTotalColumn" runat="server"><asp:Label id="LblHoursRemainingDispTotal" runat="server" /></td>
                  </tr>
                </table>
              </div>
            </td>
          </tr>
        </ItemTemplate>
      </asp:Repeater>
    </table>
    </td></tr>
    </table>
    <div id="DivGrandTotal" runat="server">
      <table>
        <tr>
          <td><asp:Label id="LblGrandTotalHoursRemaining" runat="server" /></td>
          <td id="GrandTotalLiability" runat="server"><asp:Label id="LblGrandTotalLiability" runat="server" /></td>
        </tr>
      </table>
    </div>
    <asp:DataGrid id="dgReport" runat="server" Visible="false" />
    <asp:Label id="LblNoData" runat="server" />
    <asp:Label id="LblDisabledDisplay" runat="server" />
  </asp:Panel>
  </div>
  <span id="spnBottomCap" runat="server"></span>
</form>
</body>
</html>
