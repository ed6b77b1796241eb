<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.AssignEmployeeTimeOffType" %>
<html>
<head><title>Assign Time Off Type</title><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <h3><asp:Label id="LblTimeOffName" runat="server" />: <asp:Label id="LblEmployeeName" runat="server" /></h3>
  <wto:MessageArea id="MsgError" runat="server" />
  <table>
    <tr><td><asp:Label id="LblEffectiveDate" runat="server" /></td><td><uc:DatePicker id="AsOfDate" runat="server" /></td></tr>
    <tr><td><asp:Label id="LblInitialBalance" runat="server" /></td><td><asp:TextBox id="TbxAllowedDays" runat="server" Columns="6" /> <asp:Label id="LblInitialBalanceType" runat="server" /></td></tr>
    <tr>
      <td><asp:Label id="LblAccrual" runat="server" /></td>
      <td>
        <asp:DropDownList id="DdlAccrue" runat="server" AutoPostBack="true" />
        <span id="spnAccrue" runat="server">
          <asp:Label id="LblAccrueOn" runat="server" />
          <asp:DropDownList id="DdlAccrueFrequency" runat="server" AutoPostBack="true" />
          <asp:DropDownList id="DdlAccrueDay" runat="server" />
          <asp:TextBox id="TbxAccrueDuration" runat="server" Columns="6" />
          <asp:Label id="LblAccrueType" runat="server" />
        </span>
      </td>
    </tr>
    <tr>
      <td><asp:Label id="LblReset" runat="server" /></td>
      <td>
        <asp:DropDownList id="DdlReset" runat="server" AutoPostBack="true" />
        <span id="spnReset" runat="server">
          <asp:Label id="LblResetOn" runat="server" />
          <asp:DropDownList id="DdlResetFrequency" runat="server" AutoPostBack="true" />
          <asp:DropDownList id="DdlResetDay" runat="server" />
          <asp:DropDownList id="DdlResetType" runat="server">
            <asp:ListItem Value="0" Text="Balance" />
            <asp:ListItem Value="1" Text="Accural" />
          </asp:DropDownList>
          <asp:TextBox id="TbxResetDuration" runat="server" Columns="6" />
          <asp:Label id="LblResetType" runat="server" />
        </span>
      </td>
    </tr>
  </table>
  <ri:RiButton id="BtnSave" runat="server" ImageUrl="images/button_save_off.gif" AlternateText="Save" />
  <ri:RiButton id="BtnCancel" runat="server" ImageUrl="images/button_cancel_off.gif" AlternateText="Cancel" CausesValidation="false" OnClientClick="window.close(); return false;" />
</form>
</body>
</html>
