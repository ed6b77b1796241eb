<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControls.TopFilter" %>
<hr />
