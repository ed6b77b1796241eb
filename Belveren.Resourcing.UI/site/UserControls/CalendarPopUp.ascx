<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.UserControls.CalendarPopUp" %>
<ew:CalendarPopup id="calendar" runat="server" />
