<%@ Control Language="C#" Inherits="Belveren.Resourcing.UI.UserControls.UserProjectList" %>
