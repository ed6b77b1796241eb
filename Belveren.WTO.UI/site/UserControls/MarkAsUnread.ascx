<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControls.MarkAsUnread" %>
<asp:LinkButton id="LnkMarkAsUnread" runat="server" Text="Mark as unread" />
