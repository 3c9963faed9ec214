<%@ Page Language="C#" AutoEventWireup="true" Inherits="Products.WebPages.FileUploadPages.FileUpload" %>
<%@ Register TagPrefix="uc" Namespace="Products.WebPages.FileUploadPages" Assembly="Products" %>
<!DOCTYPE html>
<html>
<head id="head2" runat="server">
    <title>Attachments</title>
</head>
<body>
    <form id="form2" runat="server" enctype="multipart/form-data">
        <uc:UploadProgressBar ID="uploadProgressBar" runat="server" />
    </form>
</body>
</html>
