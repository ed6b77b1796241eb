<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.ExceptionTypePage" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <uc:TopCap id="TopCap1" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <p><asp:Label id="LblMandatoryCaption2" runat="server" /></p>
  <table>
    <tr><td><asp:Label id="LblName" runat="server" /><asp:Label id="LblMandatory1" runat="server" Text="*" /></td><td><asp:TextBox id="TbxName" runat="server" MaxLength="50" /></td></tr>
    <tr><td><asp:Label id="LblDescription" runat="server" /></td><td><asp:TextBox id="TbxDescription" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></td></tr>
    <tr><td><asp:Label id="LblEnabled" runat="server" /></td><td><asp:CheckBox id="CbxEnabled" runat="server" /></td></tr>
    <tr>
      <td><asp:Label id="LblDefaultAccrue" runat="server" /></td>
      <td>
        <asp:DropDownList id="DdlAccrue" runat="server" AutoPostBack="true" />
        <span id="spnAccrue" runat="server">
          <asp:Label id="LblAccrueOn" runat="server" />
          <asp:DropDownList id="DdlAccrueFrequency" runat="server" AutoPostBack="true" />
          <asp:DropDownList id="DdlAccrueDay" runat="server" />
          <asp:Label id="LblAccrueType" runat="server" />
          <asp:TextBox id="TbxAccrueDuration" runat="server" Columns="6" />
        </span>
      </td>
    </tr>
    <tr>
      <td><asp:Label id="LblReset" runat="server" /></td>
      <td>
        <asp:DropDownList id="DdlReset" runat="server" AutoPostBack="true" />
        <span id="spnReset" runat="server">
          <asp:Label id="LblResetOn" runat="server" />
          <asp:DropDownList id="DdlResetFrequency" runat="server" AutoPostBack="true" />
          <asp:DropDownList id="DdlResetDay" runat="server" />
          <asp:DropDownList id="DdlResetType" runat="server" DataTextField="Type" DataValueField="Value" />
          <asp:Label id="LblResetType" runat="server" />
          <asp:TextBox id="TbxResetDuration" runat="server" Columns="6" />
        </span>
      </td>
    </tr>
  </table>
  <%-- Fields the code declares but no longer uses. --%>
  <asp:Panel id="PnlUnused" runat="server" Visible="false">
    <asp:TextBox id="TbxMaxAccrualValue" runat="server" />
    <asp:TextBox id="TbxMaxRolloverDays" runat="server" />
    <asp:TextBox id="TbxTakenDays" runat="server" />
    <asp:TextBox id="TbxRemainingDays" runat="server" />
    <asp:TextBox id="TbxDefaultResetId" runat="server" />
    <asp:TextBox id="TbxDefaultAccrueId" runat="server" />
    <asp:DropDownList id="DdlTrackInTimesheet" runat="server" />
    <asp:DropDownList id="DdlAccrueYearSubFrequency" runat="server" />
    <asp:TextBox id="Textbox1" runat="server" />
    <asp:Label id="LblTrackingType" runat="server" />
  </asp:Panel>
  <ri:RiButton id="BtnSave" runat="server" ImageUrl="images/button_save_off.gif" ImageUrlDisabled="images/button_save_disabled.gif" AlternateText="Save" />
  <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" CausesValidation="false" />
</form>
</body>
</html>
