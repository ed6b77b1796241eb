<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.SkillPage" %>
<html>
<head>
<title>Resource Management</title>
<script type="text/javascript">
  // Enter in a text box presses the named button (the browser's own Enter handling when there is no such button).
  function keyHit(buttonId) {
    var e = window.event;
    if (!e || e.keyCode != 13) return true;
    var button = document.getElementById(buttonId);
    if (!button) return true;
    button.click();
    return false;
  }
</script>
</head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <p><asp:Literal id="lblMenu" runat="server" /></p>
  <rc:MessageArea id="Message1" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <table>
    <tr>
      <td><asp:Literal id="lblSkillName" runat="server" /></td>
      <td>
        <asp:TextBox id="txtSkillName" runat="server" MaxLength="100" />
        <asp:RequiredFieldValidator id="vldReqSkillName" runat="server" ControlToValidate="txtSkillName" ErrorMessage="*" Display="Dynamic" />
      </td>
    </tr>
  </table>
  <uc:TopCap id="TopCap2" runat="server" />
  <table>
    <tr>
      <td><asp:Literal id="lblSkillLevel" runat="server" /></td>
      <td>
        <asp:DropDownList id="cboSkillLevels" runat="server" />
        <ri:RiButton id="btnAdd" runat="server" CausesValidation="false" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add" />
        <asp:Image id="imgAddLevelError" runat="server" ImageUrl="images/bang.gif" Visible="false" />
      </td>
    </tr>
  </table>
  <table>
    <tr>
      <th><asp:Literal id="lblSkillLevelName" runat="server" /></th>
      <th></th>
    </tr>
    <asp:Repeater id="rptSkillLevels" runat="server">
      <ItemTemplate>
        <tr>
          <td><%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "Name")) %></td>
          <td><rc:DataImageButton id="deleteButton" runat="server" CommandName="delete" CausesValidation="false" ImageUrl="images/button_delete_off.gif" AlternateText="Delete" /></td>
        </tr>
      </ItemTemplate>
      <FooterTemplate>
        <tr><td colspan="2"><asp:Label id="footerLabel" runat="server" Visible="false" /></td></tr>
      </FooterTemplate>
    </asp:Repeater>
  </table>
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
