<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="Products.WebPages.Prod_history" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <asp:UpdatePanel ID="CatdescPanel" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlHeader" runat="server"><asp:Label ID="lblAddFeedback" runat="server" Text="Product history entry (click to show or hide)" /></asp:Panel>
            <ajaxToolkit:CollapsiblePanelExtender ID="cpxNewCatPanel" runat="server" TargetControlID="pnlNewFeeBack"
                ExpandControlID="pnlHeader" CollapseControlID="pnlHeader" SuppressPostBack="true" />
            <asp:Panel ID="pnlNewFeeBack" runat="server">
                <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                    <ContentTemplate>
                        Description <asp:TextBox ID="txtDesc" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtDesc" ErrorMessage="Enter a description" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel2" runat="server">
                    <ContentTemplate>
                        Assigned to <asp:DropDownList ID="cmbAssignedTo" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="cmbAssignedTo" InitialValue="-1" ErrorMessage="Select a person" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="pnlUpdateDesc" runat="server">
                    <ContentTemplate>
                        Comment <asp:TextBox ID="txtComment" runat="server" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel3" runat="server">
                    <ContentTemplate>
                        Status <asp:DropDownList ID="cmbStatus" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="cmbStatus" InitialValue="*" ErrorMessage="Select a status" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel4" runat="server">
                    <ContentTemplate>
                        Location <asp:DropDownList ID="cmbLocation" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="cmbLocation" InitialValue="-1" ErrorMessage="Select a location" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel5" runat="server">
                    <ContentTemplate>
                        Category <asp:DropDownList ID="cmbCategory" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="cmbCategory" InitialValue="-1" ErrorMessage="Select a category" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel6" runat="server">
                    <ContentTemplate>
                        Product <asp:DropDownList ID="cmbProduct" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="cmbProduct" InitialValue="-1" ErrorMessage="Select a product" />
                        <asp:Label ID="lblId" runat="server" Visible="false" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="pnlUpdateBottomCtrls" runat="server">
                    <ContentTemplate>
                        <asp:Button ID="btnAddLoc" runat="server" Text="Add" OnClick="btnAddLoc_Click" />
                        <asp:Button ID="btnClearLoc" runat="server" Text="Clear" OnClick="btnClearLoc_Click" CausesValidation="false" />
                        <asp:Button ID="btnFeedback" runat="server" Text="Feedback" OnClick="btnFeedback_Click" CausesValidation="false" />
                    </ContentTemplate>
                </asp:UpdatePanel>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateLeaveGroups" runat="server">
        <ContentTemplate>
            <asp:Label ID="Label3" runat="server" Text="Search by description" />
            <asp:TextBox ID="txtSearch" runat="server" CommandName="Name" AutoPostBack="true" OnTextChanged="txtSearch_TextChanged" />
            <asp:GridView ID="grvProdHistory" runat="server" DataKeyNames="ID" AutoGenerateColumns="false"
                OnRowDataBound="OnRowDataBound" OnRowCommand="grvProdHistoey_RowCommand" EmptyDataText="No history">
                <Columns>
                    <asp:ButtonField CommandName="feedback" Text="Feedback" />
                    <asp:BoundField DataField="Product" HeaderText="Product" />
                    <asp:BoundField DataField="ID" HeaderText="No." />
                    <asp:BoundField DataField="Description" HeaderText="Description" />
                    <asp:BoundField DataField="Status" HeaderText="Status" />
                    <asp:BoundField DataField="Assigned To" HeaderText="Assigned to" />
                    <asp:BoundField DataField="Location" HeaderText="Location" />
                    <asp:BoundField DataField="Category" HeaderText="Category" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
