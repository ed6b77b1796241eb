<%@ Page Language="C#" Inherits="Belveren.WTO.UI.BlankPage" %>
<html>
<head><title>Web Time Off</title></head>
<body></body>
</html>
