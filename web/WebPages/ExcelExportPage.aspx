<%@ Page Language="C#" AutoEventWireup="true" Inherits="Products.WebPages.ExcelExportPage" %>
<html>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
