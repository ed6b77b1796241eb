<%@ Control Language="C#" Inherits="Belveren.WTO.UI.UserControls.FinePrint" %>
<p><small>Web Time Off &copy; Belveren</small></p>
