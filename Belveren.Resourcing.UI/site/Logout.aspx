<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.Resourcing.UI.Logout" %>
