<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControls.WeekDays" %>
<asp:CheckBoxList id="CbxWeekDays" runat="server" RepeatDirection="Horizontal" />
