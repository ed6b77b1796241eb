<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserControls.SelectAllControl" %>
<input type="checkbox" id="chkSelectAll" runat="server" />
