<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.BookTimeOff" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <p><span id="pageTitle" runat="server" /> - <asp:Label id="lblLoggedInUser" runat="server" /></p>
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <rc:MessageArea id="Message1" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <table>
    <tr>
      <td><asp:Literal id="lblTimeOff" runat="server" /></td>
      <td><asp:DropDownList id="availableTimeOffs" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Literal id="lblDateRange" runat="server" /></td>
      <td><uc:CalendarPopUp id="startDate" runat="server" /> <asp:Literal id="lblTo" runat="server" /> <uc:CalendarPopUp id="endDate" runat="server" /></td>
    </tr>
  </table>
  <p>
    <ri:RiButton id="submitButton" runat="server" ImageUrl="images/button_save_off.gif" ImageUrlDisabled="images/button_save_disabled.gif" ImageUrlOver="images/button_save_over.gif" ImageUrlPressed="images/button_save_on.gif" AlternateText="Save" />
    <ri:RiButton id="saveAddButton" runat="server" ImageUrl="images/button_saveadd_off.gif" AlternateText="Save and add another" />
    <img id="saveAddButtonSpacer" runat="server" src="images/clearspacer.gif" width="10" height="1" alt="" />
    <ri:RiButton id="cancelButton" runat="server" CausesValidation="false" ImageUrl="images/button_cancel_off.gif" ImageUrlDisabled="images/button_cancel_disabled.gif" ImageUrlOver="images/button_cancel_over.gif" ImageUrlPressed="images/button_cancel_on.gif" AlternateText="Cancel" />
  </p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
