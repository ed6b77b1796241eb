<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserPreferencesPage" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <uc:TopCap id="TopCap1" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <p><asp:Label id="lblInformation" runat="server" /></p>
  <p><asp:Label id="LblMandatoryCaption2" runat="server" /></p>
  <table>
    <tr><td><asp:Label id="LblDateFormat" runat="server" /></td><td><asp:DropDownList id="DdlDateFormat" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblRecordsPerPage" runat="server" /><asp:Label id="LblMandatory1" runat="server" Text="*" /></td><td><asp:TextBox id="TbxRecordsPerPage" runat="server" Columns="4" MaxLength="4" /></td></tr>
  </table>
  <ri:RiButton id="btnSave" runat="server" ImageUrl="images/button_save_off.gif" AlternateText="Save" />
  <ri:RiButton id="cancelButton" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" />
</form>
</body>
</html>
