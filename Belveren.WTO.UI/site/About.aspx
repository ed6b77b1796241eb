<%@ Page Language="C#" %>
<%-- The menu's About item: the product's name and version. --%>
<html>
<head><title>Web Time Off</title></head>
<body>
  <h2><%= new Belveren.WTO.Globalization.GlobalizationHelper().GetUIString("TitleProductName") %></h2>
  <p>Version <%= Belveren.WTO.Util.WTOUtility.GetApplicationVersion() %></p>
</body>
</html>
