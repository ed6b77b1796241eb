<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControls.BottomCap" %>
<hr />
