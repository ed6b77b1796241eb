<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserControls.TimeOffStatusDisplay" %>
<div id="DivWithOutTimeOff" runat="server">
  <asp:DataGrid id="dgReport" runat="server" AutoGenerateColumns="false">
    <Columns>
      <asp:TemplateColumn>
        <ItemTemplate>
          <asp:Label id="LblTimeOffTypeName" runat="server" />
          <asp:Image id="LblToolTip" runat="server" ImageUrl="~/images/info.gif" />
          <wto:ToolTip id="AccrualToolTip" runat="server" EnableViewState="false" />
        </ItemTemplate>
      </asp:TemplateColumn>
      <asp:BoundColumn />
      <asp:BoundColumn />
    </Columns>
  </asp:DataGrid>
  <asp:Label id="LblNoDetails" runat="server" />
</div>
<div id="DivWithTimeOff" runat="server">
  <table>
    <tr><td colspan="4"><asp:Label id="LblTimeOffDetails" runat="server" /></td></tr>
    <tr>
      <td><asp:Label id="LblDaysRequested" runat="server" /></td>
      <td><asp:Label id="LblDaysTaken" runat="server" /></td>
      <td><asp:Label id="LblDaysRemaining" runat="server" /></td>
    </tr>
    <tr id="DetailsRow" runat="server">
      <td><asp:Label id="LblDaysRequestedValue" runat="server" /></td>
      <td><asp:Label id="LblDaysTakenValue" runat="server" /></td>
      <td><asp:Label id="LblDaysRemainingValue" runat="server" /></td>
    </tr>
    <tr id="NoDetailsRow" runat="server">
      <td colspan="3"><asp:Label id="LblNoDetailsWithTimeOff" runat="server" /></td>
    </tr>
  </table>
</div>
