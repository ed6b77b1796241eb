<%@ Page Language="C#" Inherits="Belveren.WTO.UI.WinAuthUserNotFound" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /></head>
<body>
<form runat="server">
  <table>
    <tr><td><asp:Label id="lblMessage" runat="server" /></td></tr>
    <tr><td id="tdFormsAuth" runat="server"><a href="Login.aspx">Log in with a Web Time Off user name and password</a></td></tr>
  </table>
</form>
</body>
</html>
