<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="Products.WebPages.Prod_Category" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <asp:UpdatePanel ID="CatdescPanel" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlHeader" runat="server"><asp:Label ID="lblAddProd" runat="server" Text="Product category (click to show or hide)" /></asp:Panel>
            <ajaxToolkit:CollapsiblePanelExtender ID="cpxNewCatPanel" runat="server" TargetControlID="pnlNewProd"
                ExpandControlID="pnlHeader" CollapseControlID="pnlHeader" SuppressPostBack="true" />
            <asp:Panel ID="pnlNewProd" runat="server">
                <asp:UpdatePanel ID="pnlUpdateGroupName" runat="server">
                    <ContentTemplate>
                        Name <asp:TextBox ID="txtCatName" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtCatName" ErrorMessage="Enter a name" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                    <ContentTemplate>
                        Code <asp:TextBox ID="txtCatCode" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtCatCode" ErrorMessage="Enter a code" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="pnlUpdateDesc" runat="server">
                    <ContentTemplate>
                        Description <asp:TextBox ID="txtDesc" runat="server" />
                        <asp:Label ID="lblId" runat="server" Visible="false" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="pnlUpdateBottomCtrls" runat="server">
                    <ContentTemplate>
                        <asp:Button ID="btnAddCat" runat="server" Text="Add" OnClick="btnAddCat_Click" />
                        <asp:Button ID="btnClearCat" runat="server" Text="Clear" OnClick="btnClearCat_Click" CausesValidation="false" />
                    </ContentTemplate>
                </asp:UpdatePanel>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateLeaveGroups" runat="server">
        <ContentTemplate>
            <asp:Label ID="Label3" runat="server" Text="Search by name" />
            <asp:TextBox ID="txtSearch" runat="server" CommandName="Definition" AutoPostBack="true" OnTextChanged="txtSearch_TextChanged" />
            <asp:Panel ID="pnlGroup" runat="server">
                <asp:GridView ID="grvProdCategories" runat="server" DataKeyNames="ID" AutoGenerateColumns="false"
                    OnRowDataBound="OnRowDataBound" OnRowCommand="grvProdCategories_RowCommand" EmptyDataText="No categories">
                    <Columns>
                        <asp:BoundField DataField="NAME" HeaderText="Name" />
                        <asp:BoundField DataField="CODE" HeaderText="Code" />
                        <asp:BoundField DataField="DESCRIPTION" HeaderText="Description" />
                    </Columns>
                </asp:GridView>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
