<%@ Page Language="C#" Inherits="Belveren.WTO.UI.ScriptAttack" %>
<html>
<head><title>Web Time Off</title></head>
<body>
<form runat="server">
  <h2><asp:Literal id="lblScriptAttack" runat="server" /></h2>
  <p><asp:Literal id="lblErrorMessage" runat="server" /></p>
  <p><ri:RiButton id="backButton" runat="server" ImageUrl="images/button_back_off.gif" AlternateText="Back" /></p>
  <p><small><asp:Literal id="lblCopyrightAppName" runat="server" Text="Web Time Off" /> &copy; <asp:Literal id="lblCopyright" runat="server" Text="Belveren" /></small></p>
</form>
</body>
</html>
