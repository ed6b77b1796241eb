<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.Calendar" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <input type="hidden" id="HdnRefresh" runat="server" />
  <input type="hidden" id="HdSelectedEmployee" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /> <asp:Label id="LblPageTitleSeparator" runat="server" Text="-" /> <asp:Label id="LblPageTitleMode" runat="server" /></h2>
  <uc:PendingTimeOffRequestIcon id="PendingIcon" runat="server" />
  <wto:MessageArea id="msgError" runat="server" />
  <asp:Label id="lblNoTORs" runat="server" />
  <asp:Panel id="PnlSupervisoryPanel" runat="server">
    <uc:FilterPanel id="filterPanel1" runat="server" />
  </asp:Panel>
  <table>
    <tr>
      <td valign="top">
        <table>
          <tr>
            <td><asp:ImageButton id="btnPrevMonth" runat="server" ImageUrl="images/arrow_left.gif" CommandName="Move" CommandArgument="PREV" AlternateText="Previous month" /></td>
            <td><asp:LinkButton id="btnCurrMonth" runat="server" /></td>
            <td><asp:ImageButton id="btnNextMonth" runat="server" ImageUrl="images/arrow_right.gif" CommandName="Move" CommandArgument="NEXT" AlternateText="Next month" /></td>
          </tr>
        </table>
        <asp:Calendar id="controlCalendar" runat="server" SelectionMode="DayWeekMonth" ShowTitle="false" />
        <asp:DropDownList id="DdlMonth" runat="server" />
        <asp:DropDownList id="DdlYear" runat="server" />
        <ri:RiButton id="ButtonGo" runat="server" ImageUrl="images/button_go_off.gif" AlternateText="Go" />
        <asp:Image id="ImgSepForCalendarType" runat="server" ImageUrl="images/spacer.gif" />
        <div id="divMonthLegend" runat="server">
          <table>
            <tr><td><div id="divMonthSaved" runat="server">&nbsp;&nbsp;&nbsp;</div></td><td><asp:Label id="lblMonthSaved" runat="server" /></td></tr>
            <tr><td><div id="divMonthSubmitted" runat="server">&nbsp;&nbsp;&nbsp;</div></td><td><asp:Label id="lblMonthSubmitted" runat="server" /></td></tr>
            <tr><td><div id="divMonthApproved" runat="server">&nbsp;&nbsp;&nbsp;</div></td><td><asp:Label id="lblMonthApproved" runat="server" /></td></tr>
            <tr><td><div id="divMonthRejected" runat="server">&nbsp;&nbsp;&nbsp;</div></td><td><asp:Label id="lblMonthRejected" runat="server" /></td></tr>
            <tr><td><div id="Div1" runat="server">&nbsp;&nbsp;&nbsp;</div></td><td><asp:Label id="lblMonthSharedApproved" runat="server" /> <asp:Label id="lblSharedApproved" runat="server" /> <asp:Label id="Label1" runat="server" /></td></tr>
          </table>
        </div>
        <div id="Div2" runat="server">
          <table>
            <tr><td><div id="divSaved" runat="server">&nbsp;&nbsp;&nbsp;</div></td><td><asp:Label id="lblSaved" runat="server" /></td></tr>
            <tr><td><div id="divSubmitted" runat="server">&nbsp;&nbsp;&nbsp;</div></td><td><asp:Label id="lblSubmitted" runat="server" /></td></tr>
            <tr><td><div id="divApproved" runat="server">&nbsp;&nbsp;&nbsp;</div></td><td><asp:Label id="lblApproved" runat="server" /></td></tr>
            <tr><td><div id="divRejected" runat="server">&nbsp;&nbsp;&nbsp;</div></td><td><asp:Label id="lblRejected" runat="server" /></td></tr>
          </table>
        </div>
      </td>
      <td valign="top">
        <uc:TopCap id="topCap1" runat="server" />
        <wto:TabTopCap id="tabTopCap" runat="server">
          <wto:Tab Id="SharedCalendar" Text="Shared Calendar" />
          <wto:Tab Id="ApprovalCalendar" Text="Approval Calendar" />
        </wto:TabTopCap>
        <bwc:BelverenCalendar id="calendar" runat="server" />
      </td>
    </tr>
  </table>
</form>
</body>
</html>
