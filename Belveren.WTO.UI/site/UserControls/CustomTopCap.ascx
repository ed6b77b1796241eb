<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControls.CustomTopCap" %>
<%@ Register TagPrefix="ctc" TagName="MarkAsUnread" Src="MarkAsUnread.ascx" %>
<table width="100%">
  <tr>
    <td><h1><asp:Label id="title" runat="server" /></h1></td>
    <td align="right"><ctc:MarkAsUnread id="MarkAsUnread1" runat="server" /></td>
  </tr>
</table>
