<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.ViewFilesPage" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <asp:Panel ID="pnlHeader" runat="server"><h2>Request files</h2></asp:Panel>
    <asp:Panel ID="pnlNewLoc" runat="server">
        <asp:GridView ID="grvDownloads" runat="server" AutoGenerateColumns="false" OnRowCommand="grvDownloads_RowCommand" EmptyDataText="No files for this request.">
            <Columns>
                <asp:ButtonField CommandName="Download" Text="Download" />
                <asp:BoundField DataField="File Name" HeaderText="File Name" />
                <asp:BoundField DataField="Description" HeaderText="Description" />
                <asp:BoundField DataField="Date Created" HeaderText="Date Created" />
                <asp:BoundField DataField="Created By" HeaderText="Created By" />
                <asp:BoundField DataField="Email" HeaderText="Email" />
                <asp:BoundField DataField="ID" HeaderText="ID" />
            </Columns>
        </asp:GridView>
    </asp:Panel>
</asp:Content>
