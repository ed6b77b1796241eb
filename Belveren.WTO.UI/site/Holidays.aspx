<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.Holidays" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <table>
    <tr>
      <td><asp:Label id="LblHolidayCalendar" runat="server" /></td>
      <td><asp:DropDownList id="DdlHolidayList" runat="server" AutoPostBack="true" DataTextField="Name" DataValueField="Identity" /></td>
      <td><asp:Label id="LblYear" runat="server" /></td>
      <td><asp:DropDownList id="DdlYear" runat="server" AutoPostBack="true" /></td>
    </tr>
  </table>
  <uc:TopCap id="TopCap1" runat="server" />
  <table>
    <tr>
      <th><uc:SortableColumnHeader id="HolidayDateSort" runat="server" Text="Date" /></th>
      <th></th>
      <th><uc:SortableColumnHeader id="DescriptionSort" runat="server" Text="Description" /></th>
    </tr>
    <asp:Repeater id="RptHolidayList" runat="server">
      <ItemTemplate>
        <tr>
          <td><asp:Label id="LblHolidayDate" runat="server" /></td>
          <td><asp:Image id="HolidayIcon" runat="server" /></td>
          <td><asp:Label id="LblDescription" runat="server" /></td>
        </tr>
      </ItemTemplate>
    </asp:Repeater>
  </table>
  <asp:Label id="LblNoDetailsForHoliday" runat="server" />
  <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_close_off.gif" AlternateText="Close" CausesValidation="false" />
</form>
</body>
</html>
