<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.UserControls.TopCap" %>
<h3><asp:Label id="title" runat="server" /></h3>
