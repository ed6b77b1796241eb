<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControls.ActiveUserFullName" %>
<asp:Label id="LblName" runat="server" Text="Logged in as:" /> <asp:Label id="LblFullName" runat="server" />
