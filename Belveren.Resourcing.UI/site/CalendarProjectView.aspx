<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.CalendarProjectView" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <uc:TopCap id="TopCap1" runat="server" />
  <table>
    <tr>
      <td><asp:Literal id="lblZoomFactor" runat="server" /></td>
      <td>
        <uc:RadioLink id="radioLinkWeekDay" runat="server" />
        <uc:RadioLink id="radioLinkMonthWeek" runat="server" />
        <uc:RadioLink id="radioLinkYearMonth" runat="server" />
      </td>
      <td><uc:MoreOrLess id="moreOrLess" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Literal id="lblMoveToDate" runat="server" /></td>
      <td colspan="2">
        <ew:CalendarPopup id="calStartDate" runat="server" />
        <ri:RiButton id="goButton" runat="server" CausesValidation="false" ImageUrl="images/button_go_off.gif" AlternateText="Go" />
        <ri:RiButton id="goToTodayButton" runat="server" CausesValidation="false" ImageUrl="images/button_today_off.gif" AlternateText="Today" />
      </td>
    </tr>
  </table>
  <cal:CalendarControl id="calendar" runat="server" />
  <uc:ListPageIndex id="listIndex" runat="server" />
  <table>
    <tr>
      <td><img src="images/bar_green_background.gif" alt="" width="24" height="8" /> <asp:Literal id="lblProjectDuration" runat="server" /></td>
      <td><img src="images/calendar_singlebooked_tile.gif" alt="" width="12" height="12" /> <asp:Literal id="lblResources" runat="server" /></td>
      <td><img src="images/calendar_doubleclosed_tile.gif" alt="" width="12" height="12" /> <asp:Literal id="lblMultipleResources" runat="server" /></td>
      <td><img src="images/calendar_placeholder_tile.gif" alt="" width="12" height="12" /> <asp:Literal id="lblPlaceholders" runat="server" /></td>
      <td><img src="images/clearspacer.gif" alt="" width="12" height="12" style="border:1px solid #999" /> <asp:Literal id="lblUnbookedTime" runat="server" /></td>
    </tr>
  </table>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
