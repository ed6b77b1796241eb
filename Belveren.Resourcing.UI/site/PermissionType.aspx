<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.PermissionTypePage" %>
<html>
<head>
<title>Resource Management</title>
<script type="text/javascript">
// Clearing a View box clears the Edit, Add and Delete boxes that depend on it.
function MatchCheckBoxOnUnSet(parentId, childIds) {
  if (document.getElementById(parentId).checked) return;
  for (var i = 0; i < childIds.length; i++) document.getElementById(childIds[i]).checked = false;
}
// Setting an Edit, Add or Delete box sets the View box that it depends on.
function MatchCheckBoxOnSet(childId, parentId) {
  if (document.getElementById(childId).checked) document.getElementById(parentId).checked = true;
}
</script>
</head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <rc:MessageArea id="Message1" runat="server" />

  <uc:TopCap id="TopCap1" runat="server" />
  <table>
    <tr>
      <td><asp:Literal id="lblName" runat="server" /></td>
      <td><asp:TextBox id="txtName" runat="server" /><asp:RequiredFieldValidator id="vldReqName" runat="server" ControlToValidate="txtName" Display="Dynamic" ErrorMessage="*" /></td>
    </tr>
    <tr>
      <td><asp:Literal id="lblDescription" runat="server" /></td>
      <td><asp:TextBox id="txtDescription" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /></td>
    </tr>
  </table>

  <uc:TopCap id="TopCap2" runat="server" />
  <table>
    <tr><th><asp:Literal id="lblAllow" runat="server" /></th><th><asp:Literal id="lblActivity" runat="server" /></th></tr>
    <tr><td><asp:CheckBox id="LOGIN" runat="server" /></td><td><asp:Label id="LOGINDescription" runat="server" /></td></tr>
    <tr><td><asp:CheckBox id="ALL_RESOURCE_CALENDAR" runat="server" /></td><td><asp:Label id="ALL_RESOURCE_CALENDARDescription" runat="server" /></td></tr>
    <tr><td><asp:CheckBox id="MY_CALENDAR" runat="server" /></td><td><asp:Label id="MY_CALENDARDescription" runat="server" /></td></tr>
    <tr><td><asp:CheckBox id="PROJECT_CALENDAR" runat="server" /></td><td><asp:Label id="PROJECT_CALENDARDescription" runat="server" /></td></tr>
    <tr><td><asp:CheckBox id="CHANGE_SYSTEM_PREFERENCE" runat="server" /></td><td><asp:Literal id="lblChangeSystemPreference" runat="server" /></td></tr>
    <tr><td><asp:CheckBox id="REPLACE_LICENSE" runat="server" /></td><td><asp:Literal id="lblLicenseKey" runat="server" /></td></tr>
    <tr><td><asp:CheckBox id="VIEW_CONFLICT_REPORT" runat="server" /></td><td><asp:Literal id="lblViewConflictReport" runat="server" /></td></tr>
    <tr><td><asp:CheckBox id="VIEW_PROJECTBREAKDOWN_REPORT" runat="server" /></td><td><asp:Literal id="lblViewProjectBreakdownReport" runat="server" /></td></tr>
    <tr><td><asp:CheckBox id="VIEW_MYRESOURCES_REPORT" runat="server" /></td><td><asp:Literal id="lblViewMyResourcesReport" runat="server" /></td></tr>
    <tr><td><asp:CheckBox id="VIEW_RESOURCE_ALLOCATION_REPORT" runat="server" /></td><td><asp:Literal id="lblViewResourceAllocationReport" runat="server" /></td></tr>
  </table>

  <uc:TopCap id="TopCap3" runat="server" />
  <table>
    <tr>
      <th><asp:Literal id="lblEntity" runat="server" /></th>
      <th><asp:Literal id="lblView" runat="server" /></th>
      <th><asp:Literal id="lblEdit" runat="server" /></th>
      <th><asp:Literal id="lblAdd" runat="server" /></th>
      <th><asp:Literal id="lblDelete" runat="server" /></th>
    </tr>
    <tr><td><asp:Literal id="lblResources" runat="server" /></td><td><asp:CheckBox id="VIEW_RESOURCE" runat="server" /></td><td><asp:CheckBox id="EDIT_RESOURCE" runat="server" /></td><td><asp:CheckBox id="ADD_RESOURCE" runat="server" /></td><td><asp:CheckBox id="DELETE_RESOURCE" runat="server" /></td></tr>
    <tr><td><asp:Literal id="lblProjects" runat="server" /></td><td><asp:CheckBox id="VIEW_PROJECT" runat="server" /></td><td><asp:CheckBox id="EDIT_PROJECT" runat="server" /></td><td><asp:CheckBox id="ADD_PROJECT" runat="server" /></td><td><asp:CheckBox id="DELETE_PROJECT" runat="server" /></td></tr>
    <tr><td><asp:Literal id="lblSkills" runat="server" /></td><td><asp:CheckBox id="VIEW_SKILL" runat="server" /></td><td><asp:CheckBox id="EDIT_SKILL" runat="server" /></td><td><asp:CheckBox id="ADD_SKILL" runat="server" /></td><td><asp:CheckBox id="DELETE_SKILL" runat="server" /></td></tr>
    <tr><td><asp:Literal id="lblTimeOffCategories" runat="server" /></td><td><asp:CheckBox id="VIEW_TIME_OFF_CATEGORY" runat="server" /></td><td><asp:CheckBox id="EDIT_TIME_OFF_CATEGORY" runat="server" /></td><td><asp:CheckBox id="ADD_TIME_OFF_CATEGORY" runat="server" /></td><td><asp:CheckBox id="DELETE_TIME_OFF_CATEGORY" runat="server" /></td></tr>
    <tr><td><asp:Literal id="lblResourceTimeOff" runat="server" /></td><td><asp:CheckBox id="VIEW_MY_TIME_OFF_BOOKINGS" runat="server" /></td><td><asp:CheckBox id="EDIT_MY_TIME_OFF_BOOKINGS" runat="server" /></td><td><asp:CheckBox id="ADD_MY_TIME_OFF_BOOKINGS" runat="server" /></td><td><asp:CheckBox id="DELETE_MY_TIME_OFF_BOOKINGS" runat="server" /></td></tr>
    <tr><td><asp:Literal id="lblAllTimeOff" runat="server" /></td><td><asp:CheckBox id="VIEW_ALL_TIME_OFF_BOOKINGS" runat="server" /></td><td><asp:CheckBox id="EDIT_ALL_TIME_OFF_BOOKINGS" runat="server" /></td><td><asp:CheckBox id="ADD_ALL_TIME_OFF_BOOKINGS" runat="server" /></td><td><asp:CheckBox id="DELETE_ALL_TIME_OFF_BOOKINGS" runat="server" /></td></tr>
    <tr><td><asp:Literal id="lblPermissionTypes" runat="server" /></td><td><asp:CheckBox id="VIEW_PERMISSION_TYPES" runat="server" /></td><td><asp:CheckBox id="EDIT_PERMISSION_TYPES" runat="server" /></td><td><asp:CheckBox id="ADD_PERMISSION_TYPES" runat="server" /></td><td><asp:CheckBox id="DELETE_PERMISSION_TYPES" runat="server" /></td></tr>
  </table>

  <p>
    <ri:RiButton id="submitButton" runat="server" ImageUrl="images/button_submit_off.gif" ImageUrlDisabled="images/button_submit_disabled.gif" ImageUrlOver="images/button_submit_over.gif" ImageUrlPressed="images/button_submit_on.gif" AlternateText="Save" />
    <img id="saveAddButtonSpacer" runat="server" src="images/clearspacer.gif" width="10" height="1" alt="" />
    <ri:RiButton id="saveAddButton" runat="server" ImageUrl="images/button_saveadd_off.gif" ImageUrlDisabled="images/button_saveadd_disabled.gif" AlternateText="Save and add another" />
    <ri:RiButton id="cancelButton" runat="server" CausesValidation="false" ImageUrl="images/button_cancel_off.gif" ImageUrlDisabled="images/button_cancel_disabled.gif" ImageUrlOver="images/button_cancel_over.gif" ImageUrlPressed="images/button_cancel_on.gif" AlternateText="Cancel" />
  </p>
  <p><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
