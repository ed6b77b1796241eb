<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserControls.FilterPanel" %>
<%@ Register TagPrefix="fp" TagName="DatePicker" Src="DatePicker.ascx" %>
<input type="hidden" id="HdFocusControl" runat="server" />
<input type="hidden" id="HdSettingsName" runat="server" />
<input type="hidden" id="HdWindowState" runat="server" />
<input type="hidden" id="HdSaveState" runat="server" />
<table>
  <tr>
    <td><img id="imgSupPanel" runat="server" src="../images/minus_icon.gif" alt="" /> <asp:Label id="LblSupTitle" runat="server" /></td>
  </tr>
</table>
<div id="DivFilterPanel" runat="server">
  <table>
    <tr>
      <td id="ReportingToColumn" runat="server" valign="top">
        <div id="DivReportingTo" runat="server">
          <asp:Label id="LblReportingType" runat="server" /><br />
          <asp:RadioButtonList id="RbdnReportingType" runat="server" />
        </div>
      </td>
      <td id="GroupsColumn" runat="server" valign="top">
        <span id="spnGroupSets" runat="server"><asp:Label id="LblGroupSets" runat="server" /></span>
        <span id="spnGroups" runat="server">
          <asp:Repeater id="RptGroupSet" runat="server">
            <ItemTemplate>
              <asp:Label id="LblGroupSetName" runat="server" />
              <input type="hidden" id="HdGroupSetId" runat="server" />
              <div id="DivGroups" runat="server">
                <asp:LinkButton id="LnkSelect" runat="server" CausesValidation="false" />
                <asp:Label id="LblSeperator" runat="server" />
                <asp:LinkButton id="LnkDeSelect" runat="server" CausesValidation="false" />
                <bwc:WTOCheckBoxList id="ChkGroups" runat="server" />
              </div>
            </ItemTemplate>
          </asp:Repeater>
        </span>
        <asp:CheckBoxList id="CheckBoxList1" runat="server" Visible="false" />
      </td>
      <td id="BtnUsersColumn" runat="server" valign="top">
        <ri:RiButton id="BtnUsers" runat="server" ImageUrl="~/images/button_rightarrows_off.gif" AlternateText="Select" CausesValidation="false" />
      </td>
      <td id="EmployeesColumn" runat="server" valign="top">
        <div id="DivEmployeeSection" runat="server">
          <asp:Label id="LblEmployees" runat="server" />
          <asp:LinkButton id="LnkEmployeeSelectAll" runat="server" CausesValidation="false" />
          <asp:Label id="LblEmployeeSeperator" runat="server" />
          <asp:LinkButton id="LnkEmployeeDeSelectAll" runat="server" CausesValidation="false" />
          <div id="DivEmployees" runat="server">
            <bwc:WTOCheckBoxList id="ChkEmployees" runat="server" />
          </div>
        </div>
      </td>
      <td valign="top">
        <div id="DivTimeOff" runat="server">
          <table>
            <tr><td><asp:Label id="LblStartDate" runat="server" /></td><td><fp:DatePicker id="CalStartDate" runat="server" /></td></tr>
            <tr><td><asp:Label id="LblEndDate" runat="server" /></td><td><fp:DatePicker id="CalEndDate" runat="server" /></td></tr>
            <tr><td><asp:Label id="LblTimeOffType" runat="server" /></td><td><asp:DropDownList id="DdlTimeOffType" runat="server" /></td></tr>
            <tr><td><asp:Label id="LblApprovalStatus" runat="server" /></td><td><asp:DropDownList id="DdlApprovalStatus" runat="server" /></td></tr>
          </table>
        </div>
        <div id="DivLogin" runat="server">
          <asp:Label id="LblEnableLogin" runat="server" /> <asp:DropDownList id="DdlLoginStatus" runat="server" />
        </div>
        <div id="DivListEmployee" runat="server">
          <table>
            <tr><td><asp:Label id="LblListEmployeeLogin" runat="server" /></td><td><asp:DropDownList id="DdlListEmployeeLogin" runat="server" /></td></tr>
            <tr><td><asp:Label id="LblPermissionType" runat="server" /></td><td><asp:DropDownList id="DdlPermissionType" runat="server" /></td></tr>
          </table>
        </div>
        <div id="DivTimeOffSummary" runat="server">
          <table>
            <tr><td><asp:Label id="LblSummaryStartDate" runat="server" /></td><td><fp:DatePicker id="CalSummaryStartDate" runat="server" /></td></tr>
            <tr><td><asp:Label id="LblSummaryEndDate" runat="server" /></td><td><fp:DatePicker id="CalSummaryEndDate" runat="server" /></td></tr>
            <tr><td><asp:Label id="LblSummaryTimeOffType" runat="server" /></td><td><asp:DropDownList id="DdlSummaryTimeOff" runat="server" /></td></tr>
            <tr><td><asp:Label id="LblSummaryReportingType" runat="server" /></td><td><asp:DropDownList id="DdlSummaryReportingType" runat="server" /></td></tr>
          </table>
        </div>
        <div id="DivTimeOffBalance" runat="server">
          <table>
            <tr><td><asp:Label id="LblBalDate" runat="server" /></td><td><fp:DatePicker id="CalBalDate" runat="server" /></td></tr>
            <tr><td><asp:Label id="LblBalTimeOffType" runat="server" /></td><td><asp:DropDownList id="DdlBalTimeOff" runat="server" /></td></tr>
            <tr><td><asp:Label id="LblBalReportType" runat="server" /></td><td><asp:DropDownList id="DdlBalReportType" runat="server" /></td></tr>
          </table>
        </div>
        <div id="DivReportingType" runat="server">
          <asp:Label id="LblStatusReportingType" runat="server" /> <asp:DropDownList id="DdlStatusReportingType" runat="server" />
        </div>
      </td>
    </tr>
    <tr id="BreakFilterRow" runat="server"><td colspan="5">&nbsp;</td></tr>
    <tr id="ButtonRow" runat="server">
      <td colspan="5">
        <ri:RiButton id="BtnApply" runat="server" ImageUrl="~/images/button_apply_off.gif" AlternateText="Apply" />
        <asp:Label id="LblApplySpace" runat="server" Text="&nbsp;" />
        <ri:RiButton id="BtnSubmit" runat="server" ImageUrl="~/images/button_generate_off.GIF" AlternateText="Generate" />
        <ri:RiButton id="BtnPrint" runat="server" ImageUrl="~/images/button_print_off.GIF" AlternateText="Print" />
        <ri:RiButton id="BtnCSV" runat="server" ImageUrl="~/images/button_CSV_off.GIF" AlternateText="CSV" />
      </td>
    </tr>
  </table>
</div>
