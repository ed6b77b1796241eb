<%@ Application Inherits="Belveren.Resourcing.UI.Global" Language="C#" %>
