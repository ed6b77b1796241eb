<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.ResourceAllocationReportPage" %>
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
      <h4><asp:Literal id="resourceName" runat="server" /> (<asp:HyperLink id="resourceEmail" runat="server" />)</h4>
      <table>
        <asp:Repeater id="rptAllocations" runat="server">
          <HeaderTemplate>
            <tr>
              <th><asp:Literal id="lblProject" runat="server" /></th>
              <th><asp:Literal id="lblDuration" runat="server" /></th>
              <th><asp:Literal id="lblAllocation" runat="server" /></th>
              <th><asp:Literal id="lblAllocationPercent" runat="server" /></th>
            </tr>
          </HeaderTemplate>
          <ItemTemplate>
            <tr>
              <td><asp:Literal id="projectName" runat="server" /></td>
              <td><asp:Literal id="projectStartDate" runat="server" /> - <asp:Literal id="projectEndDate" runat="server" /></td>
              <td><asp:Literal id="assignmentStartDate" runat="server" /> - <asp:Literal id="assignmentEndDate" runat="server" /></td>
              <td><asp:Literal id="allocationPercentage" runat="server" /></td>
            </tr>
          </ItemTemplate>
        </asp:Repeater>
      </table>
    </ItemTemplate>
    <FooterTemplate>
      <p><asp:Label id="footerLabel" runat="server" Visible="false" /></p>
    </FooterTemplate>
  </asp:Repeater>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
