<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.SystemPreferencePage" %>
<html>
<head><title>Resource Management</title></head>
<body>
<form runat="server">
  <uc:Menu id="Menu1" runat="server" />
  <h2><asp:Literal id="lblPageTitle" runat="server" /></h2>
  <p><asp:Label id="lblLoggedInUser" runat="server" /></p>
  <rc:MessageArea id="Message1" runat="server" />
  <uc:TopCap id="TopCap1" runat="server" />
  <table>
    <tr>
      <td><asp:Literal id="lblListingRows" runat="server" /></td>
      <td><asp:TextBox id="txtListingRows" runat="server" Columns="4" /><asp:RequiredFieldValidator id="vldListingRows" runat="server" ControlToValidate="txtListingRows" Display="Dynamic" ErrorMessage="*" /></td>
    </tr>
    <tr>
      <td><asp:Literal id="lblCalendarGranularity" runat="server" /></td>
      <td>
        <asp:RadioButton id="radioWeekDay" runat="server" GroupName="granularity" />
        <asp:RadioButton id="radioMonthWeek" runat="server" GroupName="granularity" />
        <asp:RadioButton id="radioYearMonth" runat="server" GroupName="granularity" />
      </td>
    </tr>
    <tr>
      <td><asp:Literal id="lblSections" runat="server" /></td>
      <td>
        <asp:DropDownList id="dropListNumSelections" runat="server">
          <asp:ListItem Value="1">1</asp:ListItem>
          <asp:ListItem Value="2">2</asp:ListItem>
          <asp:ListItem Value="3">3</asp:ListItem>
          <asp:ListItem Value="4">4</asp:ListItem>
          <asp:ListItem Value="5">5</asp:ListItem>
          <asp:ListItem Value="6">6</asp:ListItem>
          <asp:ListItem Value="7">7</asp:ListItem>
          <asp:ListItem Value="8">8</asp:ListItem>
        </asp:DropDownList>
        <asp:Literal id="Literal1" runat="server" />
      </td>
    </tr>
    <tr>
      <td><asp:Literal id="lblShowWeekends" runat="server" /></td>
      <td>
        <asp:RadioButton id="radioShowWeekendsYes" runat="server" GroupName="showWeekends" />
        <asp:RadioButton id="radioShowWeekendsNo" runat="server" GroupName="showWeekends" />
      </td>
    </tr>
  </table>
  <p><ri:RiButton id="btnSave" runat="server" ImageUrl="images/button_save_off.gif" ImageUrlDisabled="images/button_save_disabled.gif" ImageUrlOver="images/button_save_over.gif" ImageUrlPressed="images/button_save_on.gif" AlternateText="Save" /></p>
  <p><asp:Literal id="lblCopyrightAppName" runat="server" /> <asp:Literal id="lblCopyright" runat="server" /></p>
  <uc:FinePrint id="FinePrint" runat="server" />
</form>
</body>
</html>
