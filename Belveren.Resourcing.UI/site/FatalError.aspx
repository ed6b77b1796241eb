<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.FatalError" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <h2><asp:Literal id="pageTitleLabel" runat="server" /></h2>
  <uc:TopCap id="TopCap1" runat="server" />
  <p><asp:Literal id="messageLabel" runat="server" /></p>
  <p><asp:HyperLink id="homePageLink" runat="server" NavigateUrl="Welcome.aspx" /></p>
  <h3><asp:Literal id="errorInformationLabel" runat="server" /></h3>
  <asp:DataList id="exceptionList" runat="server">
    <ItemTemplate>
      <p><b><asp:Literal id="message" runat="server" /></b></p>
      <pre><asp:Literal id="stackTrace" runat="server" /></pre>
    </ItemTemplate>
  </asp:DataList>
  <p><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
