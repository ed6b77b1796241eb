<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControlsDemo.PageUnderConst" %>
<p><asp:Label id="LblUnderConst" runat="server" Text="This page is under construction." /></p>
