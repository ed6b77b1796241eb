<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.ConflictReportPage" %>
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
  <asp:Repeater id="rptResources" runat="server">
    <ItemTemplate>
      <h4><%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "ResourceName")) %></h4>
      <table>
        <caption><asp:Literal id="litConflict" runat="server" /></caption>
        <tr>
          <th><asp:Literal id="litProjectName" runat="server" /></th>
          <th><asp:Literal id="litConflictStartDate" runat="server" /></th>
          <th><asp:Literal id="litConflictEndDate" runat="server" /></th>
          <th><asp:Literal id="litAllocation" runat="server" /></th>
        </tr>
        <asp:Repeater id="rptConflicts" runat="server">
          <ItemTemplate>
            <tr>
              <td><%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "ProjectName")) %></td>
              <td><%# DataBinder.Eval(Container.DataItem, "StartDate", "{0:d}") %></td>
              <td><%# DataBinder.Eval(Container.DataItem, "EndDate", "{0:d}") %></td>
              <td><%# DataBinder.Eval(Container.DataItem, "Allocation") %></td>
            </tr>
          </ItemTemplate>
        </asp:Repeater>
      </table>
    </ItemTemplate>
    <FooterTemplate>
      <p><asp:Label id="footerLabel" runat="server" Visible="false" Text="<i>There are no booking conflicts.</i>" /></p>
    </FooterTemplate>
  </asp:Repeater>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
