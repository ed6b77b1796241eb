<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.SystemPreferencesPage" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <asp:TextBox id="txtCurrentTab" runat="server" style="display:none" />
  <uc:TopCap id="TopCap1" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <p><asp:Label id="lblInformation" runat="server" /></p>
  <p><asp:Label id="LblMandatoryCaption2" runat="server" /></p>
  <uc:TopCap id="TopCap2" runat="server" />
  <table>
    <tr><td><asp:Label id="LblETTMailAddress" runat="server" /><asp:Label id="LblMandatory1" runat="server" Text="*" /></td><td><asp:TextBox id="TbxETTMailAddress" runat="server" Columns="40" /></td></tr>
    <tr><td><asp:Label id="LblMailServer" runat="server" /></td><td><asp:TextBox id="TbxMailServer" runat="server" Columns="40" /></td></tr>
    <tr><td><asp:Label id="LblMailServerPort" runat="server" /></td><td><asp:TextBox id="TbxMailServerPort" runat="server" Columns="6" /></td></tr>
    <tr><td><asp:Label id="LblDateFormat" runat="server" /></td><td><asp:DropDownList id="DdlDateFormat" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblRecordsPerPage" runat="server" /><asp:Label id="Label1" runat="server" Text="*" /></td><td><asp:TextBox id="TbxRecordsPerPage" runat="server" Columns="4" /></td></tr>
    <tr><td><asp:Label id="LblItemsPerList" runat="server" /><asp:Label id="Label2" runat="server" Text="*" /></td><td><asp:TextBox id="TbxItemsPerList" runat="server" Columns="4" /></td></tr>
    <tr><td><asp:Label id="LblHolidayCalendar" runat="server" /></td><td><asp:DropDownList id="DdlHolidayCalendar" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblWorkingHours" runat="server" /><asp:Label id="Label6" runat="server" Text="*" /></td><td><asp:TextBox id="TbxWorkingHours" runat="server" Columns="4" /></td></tr>
    <tr><td><asp:Label id="LblRequestResolution" runat="server" /><asp:Label id="Label8" runat="server" /></td><td><asp:DropDownList id="DdlRequestResolution" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblTrackingType" runat="server" /><asp:Label id="Label3" runat="server" /></td><td><asp:DropDownList id="DdlTrackingType" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblWeekDays" runat="server" /><asp:Label id="Label4" runat="server" /></td><td><uc:WeekDays id="WeekDaysControl" runat="server" /></td></tr>
  </table>
  <ri:RiButton id="btnSave" runat="server" ImageUrl="images/button_save_off.gif" AlternateText="Save" />
  <ri:RiButton id="cancelButton" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" />
  <%-- Fields the code declares but does not use. --%>
  <asp:Panel id="PnlUnused" runat="server" Visible="false">
    <asp:CheckBox id="CbxAllowPassword" runat="server" />
    <ew:MaskedTextBox id="txtGoAfter" runat="server" />
    <ew:MaskedTextBox id="txtURL" runat="server" />
    <ew:MaskedTextBox id="txtDefaultHours" runat="server" />
    <ew:MaskedTextBox id="txtMaxHours" runat="server" />
    <asp:CheckBox id="CbxNotifications" runat="server" />
    <ri:RiButton id="submitButton" runat="server" />
    <asp:Label id="LblMailServerType" runat="server" />
    <asp:DropDownList id="DdlMailServerType" runat="server" />
    <asp:Label id="CanChanged" runat="server" />
  </asp:Panel>
</form>
</body>
</html>
