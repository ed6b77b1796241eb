<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.TimeOffPage" %>
<html>
<head>
<title>Resource Management</title>
<script type="text/javascript">
  // Enter in a text box presses the named button (the browser's own Enter handling when there is no such button).
  function keyHit(buttonId) {
    var e = window.event;
    if (!e || e.keyCode != 13) return true;
    var button = document.getElementById(buttonId);
    if (!button) return true;
    button.click();
    return false;
  }
</script>
</head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <rc:MessageArea id="Message1" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <asp:Label id="timeOffId" runat="server" style="display:none" />
  <table>
    <tr>
      <td><asp:Literal id="lblName" runat="server" /></td>
      <td>
        <asp:TextBox id="timeOffName" runat="server" MaxLength="100" />
        <asp:RequiredFieldValidator id="vldTimeOffName" runat="server" ControlToValidate="timeOffName" ErrorMessage="*" Display="Dynamic" />
      </td>
    </tr>
  </table>
  <p>
    <ri:RiButton id="submitButton" runat="server" ImageUrl="images/button_save_off.gif" ImageUrlDisabled="images/button_save_disabled.gif" ImageUrlOver="images/button_save_over.gif" ImageUrlPressed="images/button_save_on.gif" AlternateText="Save" />
    <ri:RiButton id="saveAddButton" runat="server" ImageUrl="images/button_saveadd_off.gif" AlternateText="Save and add another" />
    <img id="saveAddButtonSpacer" runat="server" src="images/clearspacer.gif" width="10" height="1" alt="" />
    <ri:RiButton id="cancelButton" runat="server" CausesValidation="false" ImageUrl="images/button_cancel_off.gif" ImageUrlDisabled="images/button_cancel_disabled.gif" ImageUrlOver="images/button_cancel_over.gif" ImageUrlPressed="images/button_cancel_on.gif" AlternateText="Cancel" />
  </p>
  <uc:FinePrint id="FinePrint" runat="server" />
  <p><small><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></small></p>
</form>
</body>
</html>
