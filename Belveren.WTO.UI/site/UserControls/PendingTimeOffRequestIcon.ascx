<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserControls.PendingTimeOffRequestIcon" %>
<div id="DivPendingIcon" runat="server">
  <asp:Image id="BtnShow" runat="server" ImageUrl="../images/exclamation.gif" />
  <asp:HyperLink id="PendingText" runat="server" />
</div>
