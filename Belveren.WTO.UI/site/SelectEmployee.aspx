<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.SelectEmployee" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <input type="hidden" id="hdParentRefresh" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <table>
    <tr><td><asp:Label id="LblReportingType" runat="server" /></td><td><asp:DropDownList id="DdlReportingType" runat="server" /></td></tr>
    <tr>
      <td><asp:Label id="LblNameLike" runat="server" /></td>
      <td><asp:TextBox id="TbxNameLike" runat="server" /> <ri:RiButton id="BtnSearch" runat="server" ImageUrl="images/button_search_off.gif" AlternateText="Search" /></td>
    </tr>
    <tr><td><asp:Label id="LblResultEmployees" runat="server" /></td><td><asp:ListBox id="LbxEmployeeNames" runat="server" Rows="10" SelectionMode="Single" /></td></tr>
  </table>
  <asp:Image id="blankspace" runat="server" ImageUrl="images/clearspacer.gif" />
  <ri:RiButton id="BtnSelect" runat="server" ImageUrl="images/button_select_off.gif" AlternateText="Select" />
  <ri:RiButton id="BtnClose" runat="server" ImageUrl="images/button_close_off.gif" AlternateText="Close" />
  <%-- Fields the code declares but does not use. --%>
  <asp:Panel id="PnlUnused" runat="server" Visible="false">
    <asp:Label id="lblInformation" runat="server" />
    <asp:Label id="LblMandatoryCaption2" runat="server" />
    <asp:Label id="LblMailServerType" runat="server" />
    <asp:DropDownList id="DdlMailServerType" runat="server" />
    <asp:Label id="LblETTMailAddress" runat="server" />
  </asp:Panel>
</form>
</body>
</html>
