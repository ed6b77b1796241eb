<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.UserPage" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <p><asp:Label id="lblLoggedInUser" runat="server" /> | <asp:Literal id="lblHeaderMenu" runat="server" /></p>
  <rc:MessageArea id="Message1" runat="server" />
  <asp:Label id="resourceIdLabel" runat="server" Visible="false" />
  <asp:TextBox id="txtCurrentTab" runat="server" style="display:none" />

  <uc:TopCap id="TopCap1" runat="server" />
  <asp:Table id="detailsTable" runat="server">
    <asp:TableRow>
      <asp:TableCell><asp:Literal id="lblFirstName" runat="server" /></asp:TableCell>
      <asp:TableCell><asp:TextBox id="txtFirstName" runat="server" /><asp:RequiredFieldValidator id="vldFirstName" runat="server" ControlToValidate="txtFirstName" Display="Dynamic" ErrorMessage="*" /></asp:TableCell>
      <asp:TableCell><asp:Literal id="lblLastName" runat="server" /></asp:TableCell>
      <asp:TableCell><asp:TextBox id="txtLastName" runat="server" /><asp:RequiredFieldValidator id="vldLastName" runat="server" ControlToValidate="txtLastName" Display="Dynamic" ErrorMessage="*" /></asp:TableCell>
    </asp:TableRow>
    <asp:TableRow>
      <asp:TableCell><asp:Literal id="lblUserName" runat="server" /></asp:TableCell>
      <asp:TableCell><asp:TextBox id="txtUserName" runat="server" /><asp:RequiredFieldValidator id="vldUserName" runat="server" ControlToValidate="txtUserName" Display="Dynamic" ErrorMessage="*" /></asp:TableCell>
      <asp:TableCell><asp:Literal id="lblEmail" runat="server" /></asp:TableCell>
      <asp:TableCell><asp:TextBox id="txtEmail" runat="server" /></asp:TableCell>
    </asp:TableRow>
    <asp:TableRow>
      <asp:TableCell><asp:Literal id="lblPassword" runat="server" /></asp:TableCell>
      <asp:TableCell><rc:PasswordBox id="txtPassword" runat="server" /><asp:RequiredFieldValidator id="vldPassword" runat="server" ControlToValidate="txtPassword" Display="Dynamic" ErrorMessage="*" /></asp:TableCell>
      <asp:TableCell><asp:Literal id="lblConfirmPassword" runat="server" /></asp:TableCell>
      <asp:TableCell><rc:PasswordBox id="txtConfirmPassword" runat="server" /><asp:RequiredFieldValidator id="vldConfirmPassword" runat="server" ControlToValidate="txtConfirmPassword" Display="Dynamic" ErrorMessage="*" /></asp:TableCell>
    </asp:TableRow>
    <asp:TableRow>
      <asp:TableCell><asp:Literal id="lblAllowBookings" runat="server" /></asp:TableCell>
      <asp:TableCell><asp:CheckBox id="chkbxAllowBookings" runat="server" /></asp:TableCell>
      <asp:TableCell><asp:Literal id="lblEnabled" runat="server" /></asp:TableCell>
      <asp:TableCell><asp:CheckBox id="chkbxEnabled" runat="server" Checked="true" /></asp:TableCell>
    </asp:TableRow>
  </asp:Table>

  <uc:TopCap id="TopCap2" runat="server" />
  <table>
    <asp:Repeater id="permissionTypeList" runat="server" OnItemDataBound="repeater_ItemDataBound">
      <ItemTemplate>
        <tr><td><asp:CheckBox id="chkbxPermissionType" runat="server" Text='<%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "Name")) %>' /></td></tr>
      </ItemTemplate>
    </asp:Repeater>
  </table>

  <uc:TopCap id="TopCap3" runat="server" />
  <table>
    <tr>
      <td><asp:DropDownList id="cboSkill" runat="server" AutoPostBack="true" CausesValidation="false" /></td>
      <td><asp:DropDownList id="cboLevel" runat="server" /></td>
      <td><ri:RiButton id="btnAddSkill" runat="server" CausesValidation="false" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add skill" /><asp:Image id="imgAddSkillError" runat="server" ImageUrl="images/bang.gif" Visible="false" /></td>
    </tr>
  </table>
  <table>
    <tr>
      <th><asp:Literal id="lblHeaderSkillName" runat="server" /></th>
      <th><asp:Literal id="lblHeaderSkillLevel" runat="server" /></th>
      <th></th>
    </tr>
    <asp:Repeater id="rptSkills" runat="server">
      <ItemTemplate>
        <tr>
          <td>
            <asp:Label id="lblCapabilityId" runat="server" Visible="false" />
            <asp:Label id="lblSkillId" runat="server" Visible="false" />
            <asp:Label id="lblSkillLevelId" runat="server" Visible="false" />
            <asp:Label id="lblSkillName" runat="server" />
          </td>
          <td><asp:DropDownList id="cboSkillLevel" runat="server" /></td>
          <td><rc:DataImageButton id="btnDelete" runat="server" CommandName="delete" CausesValidation="false" ImageUrl="images/button_delete_off.gif" AlternateText="Delete" /></td>
        </tr>
      </ItemTemplate>
      <FooterTemplate>
        <tr><td colspan="3"><asp:Label id="footerLabel" runat="server" Visible="false" /></td></tr>
      </FooterTemplate>
    </asp:Repeater>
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
