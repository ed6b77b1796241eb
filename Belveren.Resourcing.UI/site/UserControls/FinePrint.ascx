<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.UserControls.FinePrint" %>
<p><small><asp:HyperLink id="lnkApplicationName" runat="server" NavigateUrl="~/Welcome.aspx" /> &copy; <asp:HyperLink id="lnkCompanyName" runat="server" /></small></p>
