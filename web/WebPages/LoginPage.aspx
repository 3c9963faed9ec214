<%@ Page Language="C#" AutoEventWireup="true" Inherits="Products.WebPages.LoginPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>TALDAREN - Sign in</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="MainScriptManager" runat="server" />
        <h1>TALDAREN</h1>
        <asp:UpdatePanel ID="pnlUpdateUserName" runat="server">
            <ContentTemplate>
                <asp:Label ID="lblUserName" runat="server" AssociatedControlID="txtUserName" Text="User name" />
                <asp:TextBox ID="txtUserName" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="pnlUpdatePassword" runat="server">
            <ContentTemplate>
                <asp:Label ID="lblPassword" runat="server" AssociatedControlID="txtPassword" Text="Password" />
                <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="pnlUpdateButtons" runat="server">
            <ContentTemplate>
                <asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
