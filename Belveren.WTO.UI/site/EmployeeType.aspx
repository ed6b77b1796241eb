<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.EmployeeTypePage" %>
<html>
<head><title>Employee Type</title><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <uc:TopCap id="TopCap1" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <p><asp:Label id="LblMandatoryCaption2" runat="server" /></p>
  <asp:Panel id="PnlEditEmployeeType" runat="server">
    <table>
      <tr>
        <td><asp:Label id="LblName" runat="server" /><asp:Label id="LblMandatory1" runat="server" Text="*" /></td>
        <td><asp:TextBox id="TbxName" runat="server" MaxLength="50" />
            <asp:RequiredFieldValidator id="vldReqName" runat="server" ControlToValidate="TbxName" ErrorMessage="*" EnableClientScript="false" /></td>
      </tr>
      <tr><td><asp:Label id="LblDescription" runat="server" /></td><td><asp:TextBox id="TbxDescription" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></td></tr>
      <tr><td><asp:Label id="LblEnabled" runat="server" /></td><td><asp:CheckBox id="CbxEnabled" runat="server" /></td></tr>
    </table>
  </asp:Panel>
  <%-- Fields the code declares but no longer uses. --%>
  <asp:Panel id="PnlAddEmployeeType" runat="server" Visible="false">
    <asp:TextBox id="TbxMaxAccrualValue" runat="server" />
    <asp:TextBox id="TbxMaxRolloverDays" runat="server" />
    <asp:TextBox id="TbxTakenDays" runat="server" />
    <asp:TextBox id="TbxRemainingDays" runat="server" />
    <asp:TextBox id="TbxDefaultResetId" runat="server" />
    <asp:TextBox id="TbxDefaultAccrueId" runat="server" />
    <asp:DropDownList id="DdlTrackInTimesheet" runat="server" />
  </asp:Panel>
  <ri:RiButton id="BtnSave" runat="server" ImageUrl="images/button_save_off.gif" ImageUrlDisabled="images/button_save_disabled.gif" AlternateText="Save" />
  <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" CausesValidation="false" />
</form>
</body>
</html>
