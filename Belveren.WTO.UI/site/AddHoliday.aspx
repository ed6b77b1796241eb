<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.AddHoliday" %>
<html>
<head><title>Holiday</title><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <uc:TopCap id="Topcap2" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <p><asp:Label id="LblMandatoryCaption2" runat="server" /></p>
  <table>
    <tr><td><asp:Label id="LblName" runat="server" /><asp:Label id="LblMandatory1" runat="server" Text="*" /></td><td><uc:DatePicker id="HolidayDate" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblDescription" runat="server" /><asp:Label id="LblMandatoryField" runat="server" Text="*" /></td><td><asp:TextBox id="TbxDescription" runat="server" MaxLength="100" /></td></tr>
    <tr><td><asp:Label id="LblIcon" runat="server" /></td><td><asp:DropDownList id="DdlIcons" runat="server" AutoPostBack="true" /> <asp:Image id="Imgicon" runat="server" /></td></tr>
  </table>
  <ri:RiButton id="BtnSave" runat="server" ImageUrl="images/button_save_off.gif" AlternateText="Save" />
  <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" />
</form>
</body>
</html>
