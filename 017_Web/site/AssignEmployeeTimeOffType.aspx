<%@ Page Language="C#" AutoEventWireup="false" Inherits="Belveren.WTO.UI.AssignEmployeeTimeOffType" %>
<html>
<head><title>Assign Time Off Type</title></head>
<body>
<form runat="server">
</form>
</body>
</html>
