<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.UserControls.CalendarViewControl" %>
<%-- RadioLink and MoreOrLess live in this folder, where the web.config registrations of user controls may not be used. --%>
<%@ Register TagPrefix="uc" TagName="RadioLink" Src="RadioLink.ascx" %>
<%@ Register TagPrefix="uc" TagName="MoreOrLess" Src="MoreOrLess.ascx" %>
<p><asp:Label id="lblLoggedInUser" runat="server" /></p>
<h2><asp:Literal id="lblPageTitle" runat="server" Text="Resource Calendar" /></h2>
<table>
  <tr>
    <td><asp:Literal id="lblZoomFactor" runat="server" Text="Zoom:" /></td>
    <td>
      <uc:RadioLink id="radioLinkWeekDay" runat="server" LinkText="Day" />
      <uc:RadioLink id="radioLinkMonthWeek" runat="server" LinkText="Week" />
      <uc:RadioLink id="radioLinkYearMonth" runat="server" LinkText="Month" />
    </td>
    <td><uc:MoreOrLess id="moreOrLess" runat="server" ShowMoreText="Show More" ShowLessText="Show Less" /></td>
  </tr>
  <tr>
    <td><asp:Literal id="lblMoveToDate" runat="server" Text="Move to Date:" /></td>
    <td colspan="2">
      <ew:CalendarPopup id="calStartDate" runat="server" />
      <ri:RiButton id="goButton" runat="server" CausesValidation="false" ImageUrl="~/images/button_go_off.gif" AlternateText="Go" />
      <ri:RiButton id="goToTodayButton" runat="server" CausesValidation="false" ImageUrl="~/images/button_today_off.gif" AlternateText="Today" />
    </td>
  </tr>
</table>
<cal:CalendarControl id="calendar" runat="server" />
<table>
  <tr>
    <td><asp:Literal id="lblBooked" runat="server" Text="Booked" /></td>
    <td><asp:Literal id="lblTentative" runat="server" Text="Tentative" /></td>
    <td><asp:Literal id="lblOverBooked" runat="server" Text="Overbooked" /></td>
    <td><asp:Literal id="lblUnavailable" runat="server" Text="Unavailable" /></td>
    <td><asp:Literal id="lblAvailable" runat="server" Text="Available" /></td>
  </tr>
</table>
