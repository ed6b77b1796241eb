<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserControls.SortableColumnHeader" %>
<script runat="server">
	// The code-behind keeps Text and ImageUrl in the view state; show them when the header renders.
	protected override void OnPreRender(EventArgs e)
	{
		base.OnPreRender(e);
		columnButton.Text = Text;
		sortImage.ImageUrl = ImageUrl;
	}
</script>
<asp:LinkButton id="columnButton" runat="server" CausesValidation="false" /><asp:Image id="sortImage" runat="server" />
