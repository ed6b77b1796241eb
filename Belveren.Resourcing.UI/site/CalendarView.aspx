<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.CalendarView" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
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
        <ri:RiButton id="updateButton" runat="server" CausesValidation="false" ImageUrl="images/button_update_off.gif" AlternateText="Update" />
      </td>
    </tr>
  </table>
  <cal:CalendarControl id="calendar" runat="server" />
  <uc:ListPageIndex id="listIndex" runat="server" />
  <table>
    <tr>
      <td><img src="images/calendar_singlebooked_tile.gif" alt="" width="12" height="12" /> <asp:Literal id="lblBooked" runat="server" /></td>
      <td><img src="images/calendar_doubleclosed_tile.gif" alt="" width="12" height="12" /> <asp:Literal id="lblOverBooked" runat="server" /></td>
      <td><img src="images/calendar_vacation_tile.gif" alt="" width="12" height="12" /> <asp:Literal id="lblUnavailable" runat="server" /></td>
      <td><img src="images/clearspacer.gif" alt="" width="12" height="12" style="border:1px solid #999" /> <asp:Literal id="lblAvailable" runat="server" /></td>
    </tr>
  </table>
  <uc:FinePrint id="FinePrint" runat="server" />
  <p><small><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></small></p>
</form>
</body>
</html>
