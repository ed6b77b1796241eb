<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.MyResourcesReport" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <p><asp:Literal id="litReportDate" runat="server" /> - <asp:Literal id="litReportRunByUser" runat="server" /></p>
  <rc:MessageArea id="Message1" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <table>
    <asp:Repeater id="rptResources" runat="server">
      <HeaderTemplate>
        <tr>
          <th><asp:Literal id="lblResource" runat="server" /></th>
          <th><asp:Literal id="lblEmail" runat="server" /></th>
          <th><asp:Literal id="lblUserName" runat="server" /></th>
          <th><asp:Literal id="lblSkills" runat="server" /></th>
        </tr>
      </HeaderTemplate>
      <ItemTemplate>
        <tr>
          <td><asp:Literal id="resourceName" runat="server" /></td>
          <td><asp:HyperLink id="resourceEmail" runat="server" /></td>
          <td><asp:Literal id="resourceUserName" runat="server" /></td>
          <td><asp:Literal id="resourceSkills" runat="server" /></td>
        </tr>
      </ItemTemplate>
    </asp:Repeater>
  </table>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
