<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControls.BottomFilter" %>
<hr />
