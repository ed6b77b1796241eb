<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.HolidayCalendarPage" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <uc:TopCap id="Topcap2" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <p><asp:Label id="LblMandatoryCaption2" runat="server" /></p>
  <table>
    <tr><td><asp:Label id="LblName" runat="server" /><asp:Label id="LblMandatory1" runat="server" Text="*" /></td><td><asp:TextBox id="TbxName" runat="server" MaxLength="50" /></td></tr>
    <tr><td><asp:Label id="LblEnabled" runat="server" /></td><td><asp:CheckBox id="CbxEnabled" runat="server" /></td></tr>
    <tr>
      <td><asp:Label id="LblHoliday" runat="server" /></td>
      <td>
        <asp:ListBox id="LbxHolidays" runat="server" Rows="10" SelectionMode="Single" /><br />
        <ri:RiButton id="BtnAdd" runat="server" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add" />
        <ri:RiButton id="BtnEdit" runat="server" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit" />
        <ri:RiButton id="BtnDelete" runat="server" ImageUrl="images/button_delete_off.gif" ImageUrlDisabled="images/button_delete_disabled.gif" AlternateText="Delete" />
      </td>
    </tr>
  </table>
  <ri:RiButton id="BtnSave" runat="server" ImageUrl="images/button_save_off.gif" ImageUrlDisabled="images/button_save_disabled.gif" AlternateText="Save" />
  <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" />
</form>
</body>
</html>
