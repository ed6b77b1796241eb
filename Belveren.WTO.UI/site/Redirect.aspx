<%@ Page Language="C#" Inherits="Belveren.WTO.UI.Redirect" %>
<html>
<head><title>Web Time Off</title></head>
<body></body>
</html>
