<%@ Page Language="C#" AutoEventWireup="true" Inherits="Products.WebPages.AnalysisGroup" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>TALDAREN - Analysis group</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Analysis group</h1>
    </form>
</body>
</html>
