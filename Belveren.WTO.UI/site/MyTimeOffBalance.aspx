<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.MyTimeOffBalance" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <div id="DivMenu" runat="server"></div>
  <uc:TopCap id="TopCap1" runat="server" />
  <asp:Panel id="Panel1" runat="server">
    <h2><asp:Label id="LblMyTimeOffHeader" runat="server" /></h2>
    <span id="spnNoGroupAccess" runat="server"></span>
    <table>
      <tr>
        <td><asp:Label id="LblBalanceAsOf" runat="server" /></td>
        <td><uc:DatePicker id="CalSelectedDate" runat="server" AutoPostBack="true" /></td>
      </tr>
    </table>
    <uc:TimeOffStatusDisplay id="timeOffStatusDisplay" runat="server" />
  </asp:Panel>
  <div id="DivFooter" runat="server"></div>
</form>
</body>
</html>
