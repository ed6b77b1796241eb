<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.ProjectPage" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <h2><asp:Literal id="litPageTitle" runat="server" /></h2>
  <rc:MessageArea id="MessageArea1" runat="server" />
  <asp:Label id="lblProjectId" runat="server" style="display:none" />
  <uc:TopCap id="TopCap1" runat="server" />
  <table>
    <tr>
      <td><asp:Literal id="litProjectName" runat="server" /></td>
      <td>
        <asp:TextBox id="txtProjectName" runat="server" MaxLength="100" />
        <asp:RequiredFieldValidator id="vldProjectName" runat="server" ControlToValidate="txtProjectName" ErrorMessage="*" Display="Dynamic" />
      </td>
    </tr>
    <tr>
      <td><asp:Literal id="litProjectDuration" runat="server" /></td>
      <td>
        <asp:Literal id="litCalendar" runat="server" />
        <uc:CalendarPopUp id="calProjectStartDate" runat="server" />
        <asp:Literal id="litTo" runat="server" />
        <uc:CalendarPopUp id="calProjectEndDate" runat="server" />
      </td>
    </tr>
    <tr>
      <td><asp:Literal id="litEnabled" runat="server" /></td>
      <td><asp:CheckBox id="chkbxEnabled" runat="server" Checked="true" /></td>
    </tr>
  </table>
  <uc:BottomCap id="BottomCap1" runat="server" />

  <uc:TopCap id="TopCap2" runat="server" />
  <uc:ResourceFinder id="resourceFinder" runat="server" />
  <table>
    <tr>
      <th><asp:Literal id="litResourceName" runat="server" /></th>
      <th><asp:Literal id="litResourceDuration" runat="server" /></th>
      <th><asp:Literal id="litResourceAllocationPercent" runat="server" /></th>
      <th><asp:Literal id="litResourceDelete" runat="server" /></th>
    </tr>
    <asp:Repeater id="assignedResources" runat="server">
      <ItemTemplate>
        <tr>
          <td>
            <asp:Label id="lblResourceName" runat="server" />
            <asp:Label id="lblAssignmentId" runat="server" style="display:none" />
            <asp:Label id="lblResourceId" runat="server" style="display:none" />
          </td>
          <td><uc:CalendarPopUp id="calAssignResourceStart" runat="server" /> - <uc:CalendarPopUp id="calAssignResourceEnd" runat="server" /></td>
          <td><asp:TextBox id="txtResourcePercent" runat="server" Columns="3" MaxLength="3" />%</td>
          <td><rc:DataImageButton id="btnDeleteResource" runat="server" CommandName="delete" CausesValidation="false" ImageUrl="images/button_delete_off.gif" AlternateText="Delete" /></td>
        </tr>
      </ItemTemplate>
      <FooterTemplate>
        <tr><td colspan="4"><asp:Label id="footerLabel" runat="server" Visible="false" /></td></tr>
      </FooterTemplate>
    </asp:Repeater>
  </table>
  <uc:BottomCap id="Bottomcap2" runat="server" />

  <uc:TopCap id="Topcap3" runat="server" />
  <p>
    <asp:Literal id="litPlaceholder" runat="server" />
    <asp:TextBox id="txtPlaceholderName" runat="server" MaxLength="100" />
    <ri:RiButton id="btnAssignPlaceholder" runat="server" CausesValidation="false" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add" />
  </p>
  <table>
    <tr>
      <th><asp:Literal id="litPlaceholderName" runat="server" /></th>
      <th><asp:Literal id="litPlaceholderDuration" runat="server" /></th>
      <th><asp:Literal id="litPlaceholderDelete" runat="server" /></th>
    </tr>
    <asp:Repeater id="assignedPlaceholders" runat="server">
      <ItemTemplate>
        <tr>
          <td>
            <asp:Label id="lblPlaceholderName" runat="server" />
            <asp:Label id="lblPlaceholderId" runat="server" style="display:none" />
          </td>
          <td><uc:CalendarPopUp id="calAssignPlaceholderStart" runat="server" /> - <uc:CalendarPopUp id="calAssignPlaceholderEnd" runat="server" /></td>
          <td><rc:DataImageButton id="btnDeletePlaceholder" runat="server" CommandName="delete" CausesValidation="false" ImageUrl="images/button_delete_off.gif" AlternateText="Delete" /></td>
        </tr>
      </ItemTemplate>
      <FooterTemplate>
        <tr><td colspan="3"><asp:Label id="footerLabel" runat="server" Visible="false" /></td></tr>
      </FooterTemplate>
    </asp:Repeater>
  </table>
  <uc:BottomCap id="Bottomcap3" runat="server" />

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
