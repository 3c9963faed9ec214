<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="Products.WebPages.Prod_Hierarchy" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <asp:UpdatePanel ID="CatdescPanel" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlHeader" runat="server"><asp:Label ID="lblAddProd" runat="server" Text="Product hierarchy (click to show or hide)" /></asp:Panel>
            <ajaxToolkit:CollapsiblePanelExtender ID="cpxNewCatPanel" runat="server" TargetControlID="pnlNewProd"
                ExpandControlID="pnlHeader" CollapseControlID="pnlHeader" SuppressPostBack="true" />
            <asp:Panel ID="pnlNewProd" runat="server">
                <asp:UpdatePanel ID="pnlUpdateGroupName" runat="server">
                    <ContentTemplate>
                        Name <asp:TextBox ID="txtHierarchyName" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtHierarchyName" ErrorMessage="Enter a name" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                    <ContentTemplate>
                        Code <asp:TextBox ID="txtHierarchyCode" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtHierarchyCode" ErrorMessage="Enter a code" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="pnlUpdateDesc" runat="server">
                    <ContentTemplate>
                        Description <asp:TextBox ID="txtDesc" runat="server" />
                        <asp:Label ID="lblId" runat="server" Visible="false" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel2" runat="server">
                    <ContentTemplate>
                        Level <asp:DropDownList ID="cmbLevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbLevel_SelectedIndexChanged" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="cmbLevel" InitialValue="Please select..." ErrorMessage="Select a level" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel3" runat="server">
                    <ContentTemplate>
                        Parent <asp:DropDownList ID="cmbParent" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="cmbParent" ErrorMessage="Select a level first" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="pnlUpdateBottomCtrls" runat="server">
                    <ContentTemplate>
                        <asp:Button ID="btnAddHierarchy" runat="server" Text="Add" OnClick="btnAddHierarchy_Click" />
                        <asp:Button ID="btnClearHierachy" runat="server" Text="Clear" OnClick="btnClearHierachy_Click" CausesValidation="false" />
                    </ContentTemplate>
                </asp:UpdatePanel>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateEmpGroup" runat="server">
        <ContentTemplate>
            <asp:DropDownList ID="ddlEmpGroup" runat="server" Visible="false" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateAssignedEmployees" runat="server">
        <ContentTemplate>
            <asp:Panel ID="Panel3" runat="server">
                <asp:CheckBox ID="chbSelectAllAssigned" runat="server" Visible="false" />
                Tick a hierarchy to open its products:
                <asp:TreeView ID="trvHierarchy" runat="server" ShowCheckBoxes="All" OnTreeNodeCheckChanged="trvHierarchy_CheckChanged"
                    onclick="var t = event.target || event.srcElement; if (t.type == 'checkbox') __doPostBack('', '');" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateLeaveGroups" runat="server">
        <ContentTemplate>
            <asp:Label ID="Label3" runat="server" Text="Search by name" />
            <asp:TextBox ID="txtSearch" runat="server" CommandName="Name" AutoPostBack="true" OnTextChanged="txtSearch_TextChanged" />
            <asp:Panel ID="pnlGroup" runat="server">
                <asp:GridView ID="grvHierarchy" runat="server" DataKeyNames="ID" AutoGenerateColumns="false"
                    OnRowDataBound="OnRowDataBound" OnRowCommand="grvHierarchy_RowCommand" EmptyDataText="No hierarchies">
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
