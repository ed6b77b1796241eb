<%@ Control Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.UserControls.ListPageIndex" %>
