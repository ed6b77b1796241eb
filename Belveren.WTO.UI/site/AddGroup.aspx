<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.AddGroup" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <table>
    <tr><td><asp:Label id="Label1" runat="server" Text="Category:" /></td><td><asp:Label id="LblCategoryName" runat="server" /></td></tr>
    <tr><td>Description:</td><td><asp:Label id="LblCategoryDescription" runat="server" /></td></tr>
    <tr><td><asp:Image id="ImgEnabled" runat="server" /></td><td><asp:Label id="LblCategoryEnabled" runat="server" /></td></tr>
  </table>
  <uc:TopCap id="TopCap1" runat="server" />
  <p><asp:Label id="LblMandatoryCaption2" runat="server" /></p>
  <table>
    <tr><td><asp:Label id="LblName" runat="server" /><asp:Label id="LblMandatory1" runat="server" /></td><td><asp:TextBox id="TbxName" runat="server" MaxLength="50" /></td></tr>
    <tr><td><asp:Label id="LblDescription" runat="server" /></td><td><asp:TextBox id="TbxDesription" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></td></tr>
    <tr><td><asp:Label id="LblEnabled" runat="server" /></td><td><asp:CheckBox id="CbxEnabled" runat="server" /></td></tr>
    <tr id="TrShareTORInfo" runat="server"><td></td><td><asp:CheckBox id="CbxShareTORInfo" runat="server" Text="Share time off information within the group" /></td></tr>
    <tr><td></td><td><asp:CheckBox id="CbxShareAcrossGroups" runat="server" AutoPostBack="true" Text="Share time off information with other groups" /></td></tr>
    <tr><td></td><td><asp:CheckBoxList id="CbxLstGroups" runat="server" /></td></tr>
  </table>
  <uc:TopCap id="Topcap2" runat="server" />
  <table>
    <tr>
      <td><asp:Label id="LblGroupSet" runat="server" /></td><td><asp:DropDownList id="DdlGroupSet" runat="server" AutoPostBack="true" /></td>
      <td><asp:Label id="LblGroup" runat="server" /></td><td><asp:DropDownList id="DdlGroup" runat="server" /></td>
      <td><asp:Label id="LblNameLike" runat="server" /></td><td><asp:TextBox id="tbxLastName" runat="server" /></td>
      <td><ri:RiButton id="BtnSearch" runat="server" ImageUrl="images/button_search_off.gif" AlternateText="Search" /></td>
    </tr>
  </table>
  <table>
    <tr>
      <td><asp:Label id="lblAvailableEmployees" runat="server" /><br /><asp:ListBox id="lbxAvailableEmployees" runat="server" Rows="10" SelectionMode="Multiple" /></td>
      <td>
        <ri:RiButton id="BtnAdd" runat="server" ImageUrl="images/button_rightarrows_off.gif" AlternateText="Add" /><br />
        <ri:RiButton id="BtnRemove" runat="server" ImageUrl="images/button_leftarrows_off.gif" AlternateText="Remove" />
      </td>
      <td><asp:Label id="lblSelectedEmployees" runat="server" /><br /><asp:ListBox id="lbxSelectedEmployees" runat="server" Rows="10" SelectionMode="Multiple" /></td>
    </tr>
  </table>
  <ri:RiButton id="BtnSaveGroup" runat="server" ImageUrl="images/button_save_off.gif" AlternateText="Save" />
  <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" />
  <asp:Literal id="ltGroupSet" runat="server" />
</form>
</body>
</html>
