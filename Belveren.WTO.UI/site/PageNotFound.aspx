<%@ Page Language="C#" Inherits="Belveren.WTO.UI.PageNotFound" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <h2><asp:Label id="LblHeading" runat="server" /></h2>
  <p>The page you asked for could not be found.</p>
</form>
</body>
</html>
