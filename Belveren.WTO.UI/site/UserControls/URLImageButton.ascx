<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControls.URLImageButton" %>
<a href="<%= HttpUtility.HtmlAttributeEncode(string.IsNullOrEmpty(Url) ? Page.ClientScript.GetPostBackClientHyperlink(this, "") : Url) %>"><img src="<%= HttpUtility.HtmlAttributeEncode(ImageUrl) %>" alt="" border="0" /></a>
