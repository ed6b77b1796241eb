<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.WelcomePage" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <asp:Panel id="welcomePanel" runat="server">
    <p>Welcome to Resource Management. Use the menu to view the calendars and to manage resources, projects, skills and time off.</p>
  </asp:Panel>
  <p><asp:CheckBox id="showWelcomeMessage" runat="server" AutoPostBack="true" Text="Show the welcome message" /></p>
  <h3>Current projects</h3>
  <uc:UserProjectList id="rptCurrentProjects" runat="server" />
  <p><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
