<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.AddCategory" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <h2><asp:Label id="LblPageHeading" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <p><asp:Label id="LblMandatoryCaption2" runat="server" /></p>
  <table>
    <tr><td><asp:Label id="LblName" runat="server" /><asp:Label id="LblMandatory1" runat="server" /></td><td><asp:TextBox id="TbxName" runat="server" MaxLength="50" /></td></tr>
    <tr><td><asp:Label id="LblDescription" runat="server" /></td><td><asp:TextBox id="TbxDescription" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></td></tr>
    <tr><td><asp:Label id="LblEnabled" runat="server" /></td><td><asp:CheckBox id="CbxEnabled" runat="server" /></td></tr>
  </table>
  <ri:RiButton id="BtnSave" runat="server" ImageUrl="images/button_save_off.gif" AlternateText="Save" />
  <ri:RiButton id="SaveAndAddMore" runat="server" ImageUrl="images/button_saveandaddmore_off.gif" ImageUrlDisabled="images/button_saveandaddmore_disabled.gif" AlternateText="Save and add more" />
  <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" />
</form>
</body>
</html>
