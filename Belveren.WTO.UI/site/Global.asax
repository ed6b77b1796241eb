<%@ Application Inherits="Belveren.WTO.UI.Global" Language="C#" %>
