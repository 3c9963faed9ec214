<%@ Page Language="C#" AutoEventWireup="true" Inherits="Products.WebForm1" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>TALDAREN</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
