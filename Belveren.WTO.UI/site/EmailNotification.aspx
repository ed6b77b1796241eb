<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.EmailNotification" ValidateRequest="false" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <uc:TopCap id="TopCap1" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <p><asp:Label id="LblMandatoryCaption" runat="server" /></p>
  <table>
    <tr><td><asp:Label id="LblNotifType" runat="server" /></td><td><asp:Label id="LblNotifTypeValue" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblDescription" runat="server" /></td><td><asp:Label id="LblDescriptionValue" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblEnabled" runat="server" /></td><td><asp:CheckBox id="CbxEnabled" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblReplyTo" runat="server" /><asp:Label id="Label2" runat="server" Text="*" /></td><td><asp:TextBox id="TbxReplyTo" runat="server" Columns="50" /></td></tr>
    <tr><td><asp:Label id="LblSubject" runat="server" /></td><td><asp:TextBox id="TbxSubject" runat="server" Columns="50" /></td></tr>
    <tr><td><asp:Label id="LblBody" runat="server" /></td><td><asp:TextBox id="TbxBody" runat="server" TextMode="MultiLine" Rows="12" Columns="60" /></td></tr>
  </table>
  <ri:RiButton id="BtnSave" runat="server" ImageUrl="images/button_save_off.gif" AlternateText="Save" />
  <ri:RiButton id="BtnRestore" runat="server" ImageUrl="images/button_restore_off.gif" AlternateText="Restore default" CausesValidation="false" />
  <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" CausesValidation="false" />
  <uc:TopCap id="TopCap2" runat="server" />
  <asp:DataGrid id="DgrTags" runat="server" AutoGenerateColumns="false">
    <Columns>
      <asp:BoundColumn DataField="Name" HeaderText="Tag" />
      <asp:BoundColumn DataField="Definition" HeaderText="Definition" />
    </Columns>
  </asp:DataGrid>
</form>
</body>
</html>
