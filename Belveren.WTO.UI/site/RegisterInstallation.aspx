<%@ Page Language="C#" Inherits="Belveren.WTO.UI.RegisterInstallation" %>
<html>
<head>
<title>Web Time Off</title>
<script type="text/javascript">
  var installationDate = '<asp:Literal id="litInstallationDate" runat="server" />';
  var emailAddress = '<asp:Literal id="litEmailAddress" runat="server" />';
  var activationCode = '<asp:Literal id="litActivationCode" runat="server" />';
  function HitBelveren() {
    document.getElementById('registration').style.display = '';
    document.getElementById('regDate').innerHTML = installationDate;
    document.getElementById('regEmail').innerHTML = emailAddress;
    document.getElementById('regCode').innerHTML = activationCode;
  }
  function OnLoad() {
    <asp:Literal id="litOnLoadJavascript" runat="server" />
  }
</script>
</head>
<body onload="OnLoad();">
<form runat="server">
  <div id="registration" style="display: none">
    <h2>Register this installation of Web Time Off with Belveren</h2>
    <table>
      <tr><td>Installed on:</td><td id="regDate"></td></tr>
      <tr><td>E-mail:</td><td id="regEmail"></td></tr>
      <tr><td>Activation code:</td><td id="regCode"></td></tr>
    </table>
    <p><a href="RegisterInstallation.aspx?installationRegistered=1">The installation is registered</a></p>
  </div>
</form>
</body>
</html>
