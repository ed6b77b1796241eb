<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserControls.WeekDays" %>
<asp:CheckBoxList id="CbxWeekDays" runat="server" RepeatDirection="Horizontal" />
