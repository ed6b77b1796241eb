<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserControls.TORNavigator" %>
<div id="divNavigation" runat="server">
  <table>
    <tr>
      <td><ri:RiButton id="lnkFirst" runat="server" ImageUrl="~/images/button_first_off.gif" AlternateText="First" CausesValidation="false" /></td>
      <td><ri:RiButton id="lnkPrevious" runat="server" ImageUrl="~/images/button_previous_off.gif" AlternateText="Previous" CausesValidation="false" /></td>
      <td><asp:Label id="lblRecords" runat="server" /></td>
      <td><ri:RiButton id="lnkNext" runat="server" ImageUrl="~/images/button_next_off.gif" AlternateText="Next" CausesValidation="false" /></td>
      <td><ri:RiButton id="lnkLast" runat="server" ImageUrl="~/images/button_last_off.gif" AlternateText="Last" CausesValidation="false" /></td>
      <td><asp:LinkButton id="LnkMarkAllRead" runat="server" Text="Mark all as read" CausesValidation="false" /></td>
    </tr>
  </table>
</div>
