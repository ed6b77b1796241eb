<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.EmployeeDetailsReport" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <h2><asp:Label id="LblEmpDetailsHeader" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <asp:Label id="lblNoGroup" runat="server" />
  <span id="spnGroupAccess" runat="server">
    <uc:FilterPanel id="FilterPanel1" runat="server" />
  </span>
  <span id="spnNoGroupAccess" runat="server">
    <ri:RiButton id="BtnNoGroupCSV" runat="server" ImageUrl="images/button_CSV_off.GIF" AlternateText="CSV" />
    <ri:RiButton id="BtnNoGroupPrint" runat="server" ImageUrl="images/button_print_off.GIF" AlternateText="Print" />
  </span>
  <span id="spnTopCap" runat="server"><uc:TopCap id="TopCap1" runat="server" /></span>
  <div id="DivPrint">
  <asp:Panel id="Panel1" runat="server" Visible="false">
    <h3><asp:Label id="LblReportHeader" runat="server" /></h3>
    <table>
      <tr><td><asp:Label id="LblReportDate" runat="server" /></td><td><asp:Label id="lblReportDateValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblSelectedGroupSets" runat="server" /></td><td><asp:Label id="LblSelectedGroupSetsValue" runat="server" /></td></tr>
    </table>
    <asp:DataGrid id="dgReport" runat="server" AutoGenerateColumns="false">
      <Columns>
        <asp:BoundColumn DataField="UserName" />
        <asp:BoundColumn DataField="EmployeeId" />
        <asp:BoundColumn DataField="LoginName" />
        <asp:BoundColumn DataField="EmailID" />
        <asp:BoundColumn DataField="ReportingToUserName" />
        <asp:BoundColumn DataField="UserLoginEnabled" />
        <asp:TemplateColumn>
          <ItemTemplate><asp:Label id="LblEmployeeType" runat="server" /></ItemTemplate>
        </asp:TemplateColumn>
        <asp:BoundColumn DataField="JoinDate" />
        <asp:BoundColumn DataField="UserGroups" />
      </Columns>
    </asp:DataGrid>
    <asp:Label id="LblNoData" runat="server" />
    <asp:Label id="LblDisabledDisplay" runat="server" />
  </asp:Panel>
  </div>
  <span id="spnBottomCap" runat="server"></span>
</form>
</body>
</html>
