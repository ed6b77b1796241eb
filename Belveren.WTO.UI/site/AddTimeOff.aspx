<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.AddTimeOff" %>
<html>
<head><asp:Literal id="LtPageTitle" runat="server" /><script type="text/javascript" src="scripts/WTO.js"></script></head>
<body>
<form runat="server">
  <uc:LogoMenu id="Menu1" runat="server" />
  <uc:CustomTopCap id="TopCap1" runat="server" />
  <uc:TORNavigator id="TORNavigator1" runat="server" />
  <h2><asp:Label id="LblPageTitle" runat="server" /></h2>
  <wto:MessageArea id="MsgError" runat="server" />
  <asp:Panel id="PnlForToolTips" runat="server" />
  <input type="hidden" id="HdSelectedEmployee" runat="server" />
  <input type="hidden" id="HdUserId" runat="server" />
  <input type="hidden" id="hdEndDate" runat="server" />
  <input type="hidden" id="hdTimeOffId" runat="server" />
  <input type="hidden" id="hdTimeOffStatus" runat="server" />
  <input type="hidden" id="hdTimeOffType" runat="server" />
  <input type="hidden" id="hdStartDate" runat="server" />
  <input type="hidden" id="hdStartDateFullDayOff" runat="server" />
  <input type="hidden" id="hdEndDateFullDayOff" runat="server" />
  <input type="hidden" id="HdStartDayResolution" runat="server" />
  <input type="hidden" id="HdStartDayDuration" runat="server" />
  <input type="hidden" id="HdEndDayResolution" runat="server" />
  <input type="hidden" id="HdEndDayDuration" runat="server" />
  <input type="hidden" id="hdRefreshParent" runat="server" />
  <input type="hidden" id="HdnRefresh" runat="server" />
  <input type="hidden" id="HdStartDayHoursStatus" runat="server" value="False" />
  <input type="hidden" id="HdEndDayHoursStatus" runat="server" value="False" />
  <asp:TextBox id="hdnClose" runat="server" style="display:none" />

  <div id="DivEditTimeOffRequest" runat="server">
    <table>
      <tr>
        <td><asp:Label id="LblEmployeeName" runat="server" /></td>
        <td><asp:DropDownList id="DdlEmployeeName" runat="server" AutoPostBack="true" /> <asp:Label id="LblOnceSaved" runat="server" Visible="false" /></td>
      </tr>
      <tr>
        <td><asp:Label id="LblStartDate" runat="server" /></td>
        <td>
          <uc:DatePicker id="ClndrTimeOffStartDate" runat="server" />
          <asp:DropDownList id="DdlDaysStart" runat="server" />
          <asp:DropDownList id="DdlTORResolutionStart" runat="server" />
          <asp:Image id="ImgSepForHoursBox" runat="server" ImageUrl="images/spacer.gif" />
          <div id="DivStartDayHours" runat="server"><asp:TextBox id="TbxStartDayHours" runat="server" Columns="5" /> <asp:Label id="LblHrsTextStart" runat="server" /></div>
        </td>
      </tr>
      <tr>
        <td><asp:Label id="LblEndDate" runat="server" /></td>
        <td>
          <uc:DatePicker id="ClndrTimeOffEndDate" runat="server" />
          <asp:DropDownList id="DdlDaysEnd" runat="server" />
          <asp:DropDownList id="DdlTORResolutionEnd" runat="server" />
          <asp:Image id="ImgSepForHoursBox1" runat="server" ImageUrl="images/spacer.gif" />
          <div id="DivEndDayHours" runat="server"><asp:TextBox id="TbxEndDayHours" runat="server" Columns="5" /> <asp:Label id="LblHrsTextEnd" runat="server" /></div>
        </td>
      </tr>
      <tr>
        <td><asp:Label id="LblTimeOffType" runat="server" /></td>
        <td><asp:DropDownList id="DdlTimeOffType" runat="server" /></td>
      </tr>
      <tr>
        <td><asp:Label id="LblNote" runat="server" /></td>
        <td><asp:TextBox id="TbxNote" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td>
      </tr>
    </table>
  </div>

  <div id="DivPrint">
  <div id="DivViewTimeOffRequest" runat="server">
    <table>
      <tr><td><asp:Label id="LblEmployeeNameView" runat="server" Text="Employee:" /></td><td><asp:Label id="LblEmployeeNameValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblTimeOffStartDateView" runat="server" Text="Start Date:" /></td><td><asp:Label id="LblStartDateValue" runat="server" /> <asp:Label id="LblStartDayResolution" runat="server" /> <asp:Label id="LblStartDayDuration" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblTimeOffEndDateView" runat="server" Text="End Date:" /></td><td><asp:Label id="LblEndDateValue" runat="server" /> <asp:Label id="LblEndDayResolution" runat="server" /> <asp:Label id="LblEndDayDuration" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblDurationView" runat="server" Text="Duration:" /></td><td><asp:Label id="LblDurationValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblTimeOffTypeView" runat="server" Text="Time Off Type:" /></td><td><asp:Label id="LblTimeOffTypeValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblCommentsView" runat="server" Text="Notes:" /></td><td><asp:Label id="LblCommentsValue" runat="server" /></td></tr>
    </table>
  </div>

  <div id="DivApproverCommentsReadOnly" runat="server" visible="false">
    <table>
      <tr><td><asp:Label id="LblApprovedDate" runat="server" Text="Action Date:" /></td><td><asp:Label id="LblApprovedDateValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblApproverName" runat="server" Text="Approver:" /></td><td><asp:Label id="LblApproverNameValue" runat="server" /></td></tr>
      <tr><td><asp:Label id="LblApproverComment" runat="server" Text="Approver Comments:" /></td><td><asp:Label id="LblApproverCommentsValue" runat="server" /></td></tr>
    </table>
  </div>
  </div>

  <div id="DivApprovalComments" runat="server">
    <asp:Label id="LblApproverComments" runat="server" Text="Approver Comments:" /><br />
    <asp:TextBox id="TbxApproverComments" runat="server" TextMode="MultiLine" Rows="3" Columns="50" />
  </div>

  <div id="DivUpdateStatus" runat="server" visible="false"><asp:Label id="LblUpdateStatus" runat="server" /></div>

  <uc:TimeOffStatusDisplay id="timeOffStatusDisplay" runat="server" />
  <asp:DataGrid id="dgReport" runat="server" Visible="false" />

  <div id="DivEditButtons" runat="server">
    <ri:RiButton id="BtnRefresh" runat="server" Visible="false" ImageUrl="images/button_refresh_off.gif" AlternateText="Refresh" />
    <ri:RiButton id="BtnShowBalance" runat="server" ImageUrl="images/button_showbalance_off.gif" AlternateText="Show balance" />
    <ri:RiButton id="BtnSave" runat="server" ImageUrl="images/button_save_off.gif" AlternateText="Save" />
    <asp:Image id="ImgSepSave" runat="server" ImageUrl="images/separator.gif" />
    <ri:RiButton id="BtnSubmit" runat="server" ImageUrl="images/button_submit_off.gif" AlternateText="Submit" />
    <ri:RiButton id="BtnReSubmit" runat="server" ImageUrl="images/button_resubmit_off.gif" AlternateText="Resubmit" />
    <ri:RiButton id="BtnUnSubmit" runat="server" ImageUrl="images/button_unsubmit_off.gif" AlternateText="Unsubmit" />
    <asp:Image id="ImgSepSubmit" runat="server" ImageUrl="images/separator.gif" />
    <ri:RiButton id="BtnDelete" runat="server" ImageUrl="images/button_delete_off.gif" AlternateText="Delete" />
    <asp:Image id="ImgSepDelete" runat="server" ImageUrl="images/separator.gif" />
    <ri:RiButton id="BtnClose" runat="server" ImageUrl="images/button_close_off.gif" AlternateText="Close" CausesValidation="false" />
  </div>

  <div id="DivApproveButtons" runat="server">
    <ri:RiButton id="BtnShowBalanceApprove" runat="server" ImageUrl="images/button_showbalance_off.gif" AlternateText="Show balance" />
    <ri:RiButton id="BtnApprove" runat="server" ImageUrl="images/button_approve_off.gif" AlternateText="Approve" />
    <asp:Image id="ImgSepApprove" runat="server" ImageUrl="images/separator.gif" />
    <ri:RiButton id="BtnReject" runat="server" ImageUrl="images/button_reject_off.gif" AlternateText="Reject" />
    <asp:Image id="ImgSepReject" runat="server" ImageUrl="images/separator.gif" />
    <ri:RiButton id="BtnCloseApprove" runat="server" ImageUrl="images/button_close_off.gif" AlternateText="Close" CausesValidation="false" />
  </div>

  <div id="DivWithDrawButtons" runat="server">
    <ri:RiButton id="BtnShowBalanceWithdraw" runat="server" ImageUrl="images/button_showbalance_off.gif" AlternateText="Show balance" />
    <ri:RiButton id="BtnWithDraw" runat="server" ImageUrl="images/button_withdraw_off.gif" AlternateText="Withdraw" />
    <asp:Image id="ImgSepWithdraw" runat="server" ImageUrl="images/separator.gif" />
    <ri:RiButton id="BtnCloseWithDraw" runat="server" ImageUrl="images/button_close_off.gif" AlternateText="Close" CausesValidation="false" />
  </div>

  <div id="DivHistoricalTimeoffButtons" runat="server">
    <ri:RiButton id="BtnHisEditApprove" runat="server" ImageUrl="images/button_approve_off.gif" AlternateText="Approve" />
    <asp:Image id="ImgHisSepApprove" runat="server" ImageUrl="images/separator.gif" />
    <ri:RiButton id="BtnHisEditReject" runat="server" ImageUrl="images/button_reject_off.gif" AlternateText="Reject" />
    <asp:Image id="ImgHisSepReject" runat="server" ImageUrl="images/separator.gif" />
    <ri:RiButton id="BtnHisEdit" runat="server" ImageUrl="images/button_edit_off.gif" AlternateText="Edit" />
    <ri:RiButton id="BtnHisEditSave" runat="server" Visible="false" ImageUrl="images/button_save_off.gif" AlternateText="Save" />
    <asp:Image id="ImgHisSepSaveOrEdit" runat="server" ImageUrl="images/separator.gif" />
    <ri:RiButton id="BtnPrint" runat="server" ImageUrl="images/button_print_off.gif" AlternateText="Print" CausesValidation="false" />
    <asp:Image id="ImgHisSepCancel" runat="server" ImageUrl="images/separator.gif" />
    <ri:RiButton id="BtnHisEditClose" runat="server" ImageUrl="images/button_close_off.gif" AlternateText="Close" CausesValidation="false" />
  </div>

  <div id="DivTimeOffHistory" runat="server">
    <img id="ImgBtnShowTimesheetHistory" src="images/minus_icon.gif" alt="Show/Hide History" />
    <asp:Label id="LblTimeoffApprovalHistory" runat="server" />
    <div id="RepeaterDivisor">
    <table>
      <tr>
        <td><asp:Label id="LblHistoryEmployeeName" runat="server" /></td>
        <td><asp:Label id="LblHistoryStatus" runat="server" /></td>
        <td><asp:Label id="LblActionDate" runat="server" /></td>
        <td><asp:Label id="LblApprovalComments" runat="server" /></td>
      </tr>
    </table>
    <asp:DataGrid id="dgrApproverDetails" runat="server" AutoGenerateColumns="false" ShowHeader="false">
      <Columns>
        <asp:TemplateColumn>
          <ItemTemplate><%# Server.HtmlEncode(GetEmployeeNameFromId(Convert.ToString(DataBinder.Eval(Container.DataItem, "CurrentHandlerId")))) %></ItemTemplate>
        </asp:TemplateColumn>
        <asp:BoundColumn DataField="Status" />
        <asp:BoundColumn DataField="HandledDate" />
        <asp:BoundColumn DataField="ApproverComments" />
      </Columns>
    </asp:DataGrid>
    <asp:Label id="LblNoDetails" runat="server" />
    </div>
  </div>

  <asp:Image id="Image1" runat="server" ImageUrl="images/spacer.gif" />
  <asp:Image id="Image2" runat="server" ImageUrl="images/spacer.gif" />
  <asp:Image id="Image3" runat="server" ImageUrl="images/spacer.gif" />
  <asp:Image id="Image4" runat="server" ImageUrl="images/spacer.gif" />
  <asp:Image id="Image5" runat="server" ImageUrl="images/spacer.gif" />
  <asp:Image id="Image6" runat="server" ImageUrl="images/spacer.gif" />
  <asp:Image id="Image7" runat="server" ImageUrl="images/spacer.gif" />
  <asp:Image id="Image8" runat="server" ImageUrl="images/spacer.gif" />
</form>
</body>
</html>
