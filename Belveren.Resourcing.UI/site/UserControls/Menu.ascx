<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.UserControls.Menu" %>
<ca:Menu id="menu" runat="server" />
<asp:Label id="Label1" runat="server" />
