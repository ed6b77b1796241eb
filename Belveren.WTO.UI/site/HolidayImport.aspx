<%@ Page Language="C#" Inherits="Belveren.WTO.UI.HolidayImport" %>
<html>
<head>
<asp:Literal id="LtPageTitle" runat="server" />
<script type="text/javascript" src="scripts/WTO.js"></script>
</head>
<body>
<form runat="server" enctype="multipart/form-data">
  <h2><asp:Label id="lblPageTitle" runat="server" /></h2>
  <uc:TopCap id="Topcap1" runat="server" />
  <wto:MessageArea id="MessageArea1" runat="server" />
  <p><asp:Label id="lblInformation" runat="server" /></p>
  <p><asp:Label id="LblHelpText" runat="server" /></p>
  <table>
    <tr>
      <td><asp:Label id="LblFindMigrationFile" runat="server" /></td>
      <td><input type="file" id="MigrationFileLocation" runat="server" /></td>
    </tr>
    <tr>
      <td><asp:Label id="LblCSVDownload" runat="server" /></td>
      <td><asp:LinkButton id="LnkHolidayDownload" runat="server" Text="HolidaySample.csv" /></td>
    </tr>
    <tr>
      <td colspan="2">
        <ri:RiButton id="BtnSave" runat="server" ImageUrl="images/button_save_off.gif" AlternateText="Import" />
        <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" />
      </td>
    </tr>
  </table>

</form>
</body>
</html>
