<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.LicenseKeyPage" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server" enctype="multipart/form-data">
  <uc:Menu id="Menu1" runat="server" />
  <h2><asp:Label id="lblPageTitle" runat="server" /></h2>
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <rc:MessageArea id="MessageArea1" runat="server" />
  <table>
    <tr><td><asp:Label id="lblExpiryLabel" runat="server" /></td><td><asp:Label id="lblExpiry" runat="server" /></td></tr>
    <tr><td><asp:Label id="lblMaintenanceAgreementExpiryLabel" runat="server" /></td><td><asp:Label id="lblMaintenanceAgreementExpiry" runat="server" /></td></tr>
    <tr><td><asp:Label id="lblLicensedSeatsLabel" runat="server" /></td><td><asp:Label id="lblLicensedSeats" runat="server" /></td></tr>
    <tr><td><asp:Label id="lblUsedLicensesLabel" runat="server" /></td><td><asp:Label id="lblUsedLicenses" runat="server" /></td></tr>
  </table>
  <table>
    <tr>
      <td><asp:Label id="findLicenseFileLabel" runat="server" /></td>
      <td><input type="file" id="fileLicenseKeyLocation" runat="server" /></td>
      <td><ri:RiButton id="btnSave" runat="server" ImageUrl="images/button_save_off.gif" ImageUrlDisabled="images/button_save_disabled.gif" ImageUrlOver="images/button_save_over.gif" ImageUrlPressed="images/button_save_on.gif" AlternateText="Save" /></td>
    </tr>
  </table>
  <asp:Panel id="extensionPanel" runat="server" Visible="false">
    <table>
      <tr><td><asp:Label id="emailLabel" runat="server" /></td><td><asp:TextBox id="emailTextBox" runat="server" /></td></tr>
      <tr><td><asp:Label id="activationKeyLabel" runat="server" /></td><td><asp:TextBox id="activationKeyTextBox" runat="server" /></td></tr>
      <tr><td colspan="2"><ri:RiButton id="extendLicenseKeyButton" runat="server" ImageUrl="images/button_submit_off.gif" ImageUrlDisabled="images/button_submit_disabled.gif" ImageUrlOver="images/button_submit_over.gif" ImageUrlPressed="images/button_submit_on.gif" AlternateText="Submit" /></td></tr>
    </table>
  </asp:Panel>
  <p><asp:Label id="lblEULALabel" runat="server" /></p>
  <asp:TextBox id="textEula" runat="server" TextMode="MultiLine" ReadOnly="true" Rows="15" Columns="80" />
  <uc:FinePrint id="finePrint" runat="server" />
</form>
</body>
</html>
