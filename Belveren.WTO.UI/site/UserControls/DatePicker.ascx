<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserControls.DatePicker" %>
<asp:TextBox id="TbxDate" runat="server" Columns="10" />
<ew:CalendarPopup id="CalendarPopup1" runat="server" />
<input type="hidden" id="hdndateformat" runat="server" />
<input type="hidden" id="hdnselectedDate" runat="server" />
<input type="hidden" id="hdnAllowEmpty" runat="server" />
<input type="hidden" id="hdnjavascriptFunction" runat="server" />
<input type="hidden" id="hdnMaxYear" runat="server" />
<input type="hidden" id="hdnErrorMessage" runat="server" />
<asp:Label id="lblErrorMessage" runat="server" />
