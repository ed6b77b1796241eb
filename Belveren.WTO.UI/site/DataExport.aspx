<%@ Page Language="C#" Inherits="Belveren.WTO.UI.DataExport" %>
<html>
<head>
<asp:Literal id="LtPageTitle" runat="server" />
<script type="text/javascript" src="scripts/WTO.js"></script>
</head>
<body>
<form runat="server">
  <h2><asp:Label id="LblExportHeader" runat="server" /></h2>
  <uc:TopCap id="Topcap2" runat="server" />
  <wto:MessageArea id="MsgError" runat="server" />
  <table width="100%">
    <tr id="EmployeeExportRow" runat="server">
      <td>
        <p><asp:Label id="LblEmployeeExportMessage" runat="server" /></p>
        <uc:FilterPanel id="FilterPanel1" runat="server" />
      </td>
    </tr>
    <tr id="EmployeeNoPermissionRow" runat="server">
      <td><asp:Label id="LblNoPermissionRow" runat="server" /></td>
    </tr>
    <tr id="CategoryHolidayExportRow" runat="server">
      <td>
        <p><asp:Label id="LblCatHolidayMessage" runat="server" /></p>
        <table>
          <tr id="DataAvailableRow" runat="server">
            <td>
              <asp:Label id="LblName" runat="server" />
              <asp:LinkButton id="LnkSelect" runat="server" />
              <asp:Label id="LblSeperator" runat="server" />
              <asp:LinkButton id="LnkDeSelect" runat="server" />
              <bwc:WTOCheckBoxList id="ChkExport" runat="server" />
            </td>
          </tr>
          <tr id="DataNotAvailableRow" runat="server">
            <td><asp:Label id="LblNoData" runat="server" /></td>
          </tr>
        </table>
      </td>
    </tr>
  </table>
  <p>
    <ri:RiButton id="BtnSave" runat="server" ImageUrl="images/button_save_off.gif" AlternateText="Export" />
    <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" />
  </p>
</form>
</body>
</html>
