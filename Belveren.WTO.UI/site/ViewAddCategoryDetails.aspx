<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.ViewAddCategoryDetails" %>
<html>
<head><title>Category</title><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <h2><asp:Label id="LblPageHeading" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <table>
    <tr><td>Name:</td><td><asp:Label id="LblCategoryName" runat="server" /></td></tr>
    <tr><td>Description:</td><td><asp:Label id="LblDescription" runat="server" /></td></tr>
    <tr><td><asp:Image id="ImgEnabled" runat="server" /></td><td><asp:Label id="LblEnabled" runat="server" /></td></tr>
  </table>
  <ri:RiButton id="BtnEditGroupSetDetails" runat="server" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit category" />
  <table>
    <tr>
      <td><asp:Label id="LblGroups" runat="server" Text="Groups" /></td>
      <td>
        <asp:ListBox id="LbxGroups" runat="server" Rows="10" SelectionMode="Single" /><br />
        <ri:RiButton id="BtnAddGroup" runat="server" ImageUrl="images/button_add_off.gif" ImageUrlDisabled="images/button_add_disabled.gif" AlternateText="Add group" />
        <ri:RiButton id="BtnEditGroup" runat="server" ImageUrl="images/button_edit_off.gif" ImageUrlDisabled="images/button_edit_disabled.gif" AlternateText="Edit group" />
        <ri:RiButton id="BtnDeleteGroup" runat="server" ImageUrl="images/button_delete_off.gif" ImageUrlDisabled="images/button_delete_disabled.gif" AlternateText="Delete group" />
      </td>
    </tr>
  </table>
  <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" />
</form>
</body>
</html>
