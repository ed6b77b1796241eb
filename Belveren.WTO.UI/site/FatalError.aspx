<%@ Page Language="C#" Inherits="Belveren.WTO.UI.FatalError" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /></head>
<body>
<form runat="server">
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <uc:TopCap id="TopCap1" runat="server" />
  <p><asp:Label id="LblErrorMessage" runat="server" /></p>
  <p><asp:Label id="LblPopupErrorMessage" runat="server" /></p>
  <h3><asp:Label id="LblFullErrorInfo" runat="server" /></h3>
  <asp:DataList id="exceptionList" runat="server">
    <ItemTemplate>
      <p><asp:Literal id="message" runat="server" /></p>
      <asp:Label id="LblStackTrace" runat="server" Text="Stack trace:" />
      <asp:Literal id="stackTrace" runat="server" />
    </ItemTemplate>
  </asp:DataList>
  <table>
    <tr>
      <td><ri:RiButton id="BtnBack" runat="server" ImageUrl="images/button_back_off.gif" AlternateText="Back" /></td>
      <td><ri:RiButton id="BtnClose" runat="server" ImageUrl="images/button_close_off.gif" AlternateText="Close" /></td>
    </tr>
  </table>
  <span id="SpnFineprint" runat="server"><uc:FinePrint id="FinePrint1" runat="server" /></span>
</form>
</body>
</html>
