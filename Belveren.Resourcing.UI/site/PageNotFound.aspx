<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.PageNotFound" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <h2><asp:Literal id="lblHeading" runat="server" /></h2>
  <p><asp:Literal id="lblErrorMessage" runat="server" /></p>
  <p><asp:Literal id="lblSuggestedAction" runat="server" /> <asp:HyperLink id="lnkHomePage" runat="server" NavigateUrl="Welcome.aspx" /></p>
  <p><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
