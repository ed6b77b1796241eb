<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.PermissionTypePage" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body id="BodyPermisionType" runat="server">
<form runat="server">
  <asp:TextBox id="txtCurrentTab" runat="server" style="display:none" />
  <uc:TopCap id="TopCap1" runat="server" />
  <h2><asp:Label id="LblPageHeading" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <p><asp:Label id="LblMandatoryCaption2" runat="server" /></p>
  <table>
    <tr><td><asp:Label id="lblPermissionName" runat="server" /><asp:Label id="LblMandatory1" runat="server" Text="*" /></td><td><asp:TextBox id="txtName" runat="server" MaxLength="50" /></td></tr>
    <tr><td><asp:Label id="lblPermissionDesc" runat="server" /></td><td><asp:TextBox id="txtDescription" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></td></tr>
    <tr><td><asp:Label id="LblEnabled" runat="server" /></td><td><asp:CheckBox id="CbxEnabled" runat="server" /></td></tr>
  </table>
  <uc:TopCap id="TopCap2" runat="server" />
  <asp:Repeater id="RptActions" runat="server">
    <HeaderTemplate><table></HeaderTemplate>
    <ItemTemplate><asp:Literal id="LitAction" runat="server" /><asp:Literal id="LitDummy" runat="server" Visible="false" /><td width="80"><input type="checkbox" id="CbxAction" runat="server" /></td></ItemTemplate>
    <FooterTemplate></tr></table></div></div></div></td></tr></table></td></tr></table></FooterTemplate>
  </asp:Repeater>
  <asp:Repeater id="RptGroups" runat="server">
    <ItemTemplate>
      <h3><asp:Label id="LblGroupSetName" runat="server" /></h3>
      <asp:Label id="LblGroupSetId" runat="server" style="display:none" />
      <asp:DataGrid id="DgrGroup" runat="server" AutoGenerateColumns="false">
        <Columns>
          <asp:TemplateColumn HeaderText="Group"><ItemTemplate><asp:Label id="LblGroupName" runat="server" /></ItemTemplate></asp:TemplateColumn>
          <asp:TemplateColumn HeaderText="View"><ItemTemplate><input type="checkbox" id="CbxViewGroup" runat="server" /></ItemTemplate></asp:TemplateColumn>
          <asp:TemplateColumn HeaderText="Edit"><ItemTemplate><input type="checkbox" id="CbxEditGroup" runat="server" /></ItemTemplate></asp:TemplateColumn>
          <asp:TemplateColumn HeaderText="Delete"><ItemTemplate><input type="checkbox" id="CbxDeleteGroup" runat="server" /></ItemTemplate></asp:TemplateColumn>
        </Columns>
      </asp:DataGrid>
    </ItemTemplate>
  </asp:Repeater>
  <asp:Label id="LblNoData" runat="server" />
  <uc:ListPageIndex id="listIndex" runat="server" />
  <ri:RiButton id="submitButton" runat="server" ImageUrl="images/button_save_off.gif" ImageUrlDisabled="images/button_save_disabled.gif" AlternateText="Save" />
  <ri:RiButton id="cancelButton" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" CausesValidation="false" />
</form>
</body>
</html>
