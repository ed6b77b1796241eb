<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControls.TopCap" %>
<h1><asp:Label id="title" runat="server" /></h1>
