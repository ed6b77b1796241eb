<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.PrintPage" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /></head>
<body>
<form runat="server">
  <div id="DivPrint" runat="server"></div>
</form>
</body>
</html>
