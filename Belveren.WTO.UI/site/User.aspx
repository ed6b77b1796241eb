<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserPage" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body id="BodyUser" runat="server">
<form runat="server">
  <asp:TextBox id="txtCurrentTab" runat="server" style="display:none" />
  <input type="hidden" id="hdnReset" runat="server" />
  <input type="hidden" id="hdnEffectiveDate" runat="server" />
  <input type="hidden" id="hdnInitialBalance" runat="server" />
  <input type="hidden" id="hdnAccruals" runat="server" />
  <input type="hidden" id="hdnResetId" runat="server" />
  <input type="hidden" id="hdnEffectiveDateId" runat="server" />
  <input type="hidden" id="hdnInitialBalanceId" runat="server" />
  <input type="hidden" id="hdnAccrualsId" runat="server" />
  <input type="hidden" id="hdnDefaultHoursPerDay" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <p><asp:Label id="LblMandatoryCaption2" runat="server" /></p>

  <table>
    <tr><td><asp:Label id="LblFirstName" runat="server" /><asp:Label id="LblMandatory1" runat="server" Text="*" /></td><td><asp:TextBox id="txtFirstName" runat="server" MaxLength="50" /></td></tr>
    <tr><td><asp:Label id="LblLastName" runat="server" /><asp:Label id="LblMandatory2" runat="server" Text="*" /></td><td><asp:TextBox id="txtLastName" runat="server" MaxLength="50" /></td></tr>
    <tr><td><asp:Label id="LblEmail" runat="server" /><asp:Label id="lblEmailMandatory" runat="server" Text="*" /></td><td><asp:TextBox id="txtEmail" runat="server" MaxLength="100" /></td></tr>
    <tr><td><asp:Label id="LblUserName" runat="server" /><asp:Label id="LblMandatory3" runat="server" Text="*" /></td><td><asp:TextBox id="txtUserName" runat="server" /></td></tr>
    <tr id="PasswordRow" runat="server">
      <td><asp:Label id="LblPassword" runat="server" /><asp:Label id="LblMandatory4" runat="server" Text="*" /></td><td><wto:PasswordBox id="txtPassword" runat="server" /></td>
      <td><asp:Label id="lblConfirmPassword" runat="server" /><asp:Label id="Label12" runat="server" Text="*" /></td><td><wto:PasswordBox id="txtConfirmPassword" runat="server" /></td>
    </tr>
    <tr><td><asp:Label id="LblEmployeeId" runat="server" /></td><td><asp:TextBox id="txtEmployeeId" runat="server" MaxLength="50" /></td></tr>
    <tr><td><asp:Label id="LblEnabled" runat="server" /></td><td><asp:CheckBox id="CbxEnabled" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblEmployeeType" runat="server" /></td><td><asp:DropDownList id="DdlEmployeeType" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblSupervisor" runat="server" /></td><td><asp:DropDownList id="DdlSupervisor" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblHoursPerDay" runat="server" /><asp:Label id="LblMandatory6" runat="server" Text="*" /></td><td><asp:TextBox id="TbxHoursPerDay" runat="server" Columns="6" /></td></tr>
    <tr><td><asp:Label id="LblCostPerHour" runat="server" /></td><td><asp:TextBox id="TbxCostPerHour" runat="server" Columns="10" /></td></tr>
    <tr><td><asp:Label id="LblJoinDate" runat="server" /><asp:Label id="LblMandatory7" runat="server" Text="*" /></td><td><uc:DatePicker id="projectStartDate" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblHolidayCalendar" runat="server" /><asp:Label id="LblMandatory8" runat="server" Text="*" /></td><td><asp:DropDownList id="DdlHolidayCalendar" runat="server" DataTextField="Name" DataValueField="Identity" /></td></tr>
    <tr><td><asp:Label id="LblWeekDays" runat="server" /></td><td><uc:WeekDays id="WeekDaysControl" runat="server" /></td></tr>
  </table>

  <h3><asp:Label id="LblSecurity" runat="server" /></h3>
  <asp:Repeater id="permissionTypeList" runat="server" OnItemDataBound="repeater_ItemDataBound">
    <ItemTemplate>
      <div><asp:CheckBox id="chkbxPermissionType" runat="server" /><input type="hidden" id="hdnPermissionTypeId" runat="server" /></div>
    </ItemTemplate>
  </asp:Repeater>
  <asp:Label id="lblNoPermissionTypes" runat="server" />

  <h3>Groups</h3>
  <asp:Repeater id="RptGroups" runat="server">
    <ItemTemplate>
      <h4><asp:Label id="LblGroupSetName" runat="server" /></h4>
      <asp:Label id="LblGroupSetId" runat="server" style="display:none" />
      <asp:DataGrid id="DgrGroup" runat="server" AutoGenerateColumns="false" ShowHeader="false">
        <Columns>
          <asp:TemplateColumn><ItemTemplate><input type="checkbox" id="CbxSelectGroup" runat="server" /> <asp:Label id="LblGroupName" runat="server" /></ItemTemplate></asp:TemplateColumn>
        </Columns>
      </asp:DataGrid>
    </ItemTemplate>
  </asp:Repeater>
  <asp:Label id="LblNoGroups" runat="server" />

  <h3>Time Off Types</h3>
  <asp:Repeater id="rptTimeOffs" runat="server">
    <HeaderTemplate><table></HeaderTemplate>
    <ItemTemplate>
      <tr>
        <td><asp:CheckBox id="cbxTimeOff" runat="server" /></td>
        <td><asp:Label id="lblEffectiveDate" runat="server" /> <asp:Label id="lblEffectiveDateValue" runat="server" /></td>
        <td><asp:Label id="lblInitialBalance" runat="server" /> <asp:Label id="lblInitialBalanceValue" runat="server" /></td>
        <td><asp:Label id="lblAccrual" runat="server" /> <asp:Label id="lblAccrualValue" runat="server" /></td>
        <td><asp:Label id="lblReset" runat="server" /> <asp:Label id="lblResetValue" runat="server" /></td>
        <td><ri:RiButton id="BtnView" runat="server" CommandName="view" ImageUrl="images/button_edit_off.gif" AlternateText="Edit" CausesValidation="false" /></td>
      </tr>
    </ItemTemplate>
    <FooterTemplate></table></FooterTemplate>
  </asp:Repeater>
  <asp:Label id="LblNoTimeOffs" runat="server" />

  <h3>E-mail Notifications</h3>
  <div id="rptEmailNotifications">
  <asp:Repeater id="rptEmailNotifications" runat="server" OnItemDataBound="rptEmailNotifications_ItemDataBound">
    <ItemTemplate>
      <div><asp:CheckBox id="chkbxEmailNotifications" runat="server" /><input type="hidden" id="hdnemilaNotificationId" runat="server" /></div>
    </ItemTemplate>
  </asp:Repeater>
  </div>
  <asp:Label id="lblNoEmailNotifications" runat="server" />

  <p>
    <ri:RiButton id="submitButton" runat="server" ImageUrl="images/button_save_off.gif" ImageUrlDisabled="images/button_save_disabled.gif" AlternateText="Save" />
    <ri:RiButton id="SaveAndAddMore" runat="server" ImageUrl="images/button_saveandaddmore_off.gif" AlternateText="Save and add more" />
    <ri:RiButton id="cancelButton" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" CausesValidation="false" />
  </p>
</form>
</body>
</html>
