<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.ErrorPage" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <asp:Panel ID="Panel1" runat="server">
        <h2>An error occurred</h2>
        <asp:UpdatePanel ID="pnlUpdateErrorDetails" runat="server">
            <ContentTemplate>
                <asp:Label ID="lblErrorDetails" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
</asp:Content>
