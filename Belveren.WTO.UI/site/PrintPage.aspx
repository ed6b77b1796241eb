<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.PrintPage" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <div id="DivPrint" runat="server"></div>
</form>
</body>
</html>
