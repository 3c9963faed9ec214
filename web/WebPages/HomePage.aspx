<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.HomePage" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <asp:UpdatePanel ID="CatdescPanel" runat="server">
        <ContentTemplate>
            <asp:Panel ID="Panel1" runat="server"><asp:Label ID="lblNewProduct" runat="server" Text="Product (click to show or hide)" /></asp:Panel>
            <ajaxToolkit:CollapsiblePanelExtender ID="cpxNewCatPanel" runat="server" TargetControlID="pnlNewProd"
                ExpandControlID="Panel1" CollapseControlID="Panel1" SuppressPostBack="true" />
            <asp:Panel ID="pnlNewProd" runat="server">
                <asp:UpdatePanel ID="UpdatePanel5" runat="server">
                    <ContentTemplate>
                        Location <asp:DropDownList ID="cmbLocation" runat="server" />
                        <asp:Label ID="lblLoc" runat="server" Visible="false" Text="Select a location" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel8" runat="server">
                    <ContentTemplate>
                        Hierarchy <asp:DropDownList ID="cmbHierchy" runat="server" />
                        <asp:Label ID="lblHier" runat="server" Visible="false" Text="Select a hierarchy" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel6" runat="server">
                    <ContentTemplate>
                        Definition <asp:DropDownList ID="cmbDefinition" runat="server" />
                        <asp:Label ID="lblDef" runat="server" Visible="false" Text="Select a definition" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel7" runat="server">
                    <ContentTemplate>
                        Specification <asp:DropDownList ID="cmbSpec" runat="server" />
                        <asp:Label ID="lblSpec" runat="server" Visible="false" Text="Select a specification" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel10" runat="server">
                    <ContentTemplate>
                        Supplier <asp:DropDownList ID="cmbSupplier" runat="server" />
                        <asp:Label ID="lblSup" runat="server" Visible="false" Text="Select a supplier" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="pnlUpdateGroupName" runat="server">
                    <ContentTemplate>
                        SKU <asp:TextBox ID="txtSku" runat="server" />
                        <asp:Label ID="lblSku" runat="server" Visible="false" Text="Enter the SKU" />
                        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtSku" Operator="DataTypeCheck" Type="Integer" ErrorMessage="The SKU is a number" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel3" runat="server">
                    <ContentTemplate>
                        Name <asp:TextBox ID="txtProductName" runat="server" />
                        <asp:Label ID="lblName" runat="server" Visible="false" Text="Enter a name" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel4" runat="server">
                    <ContentTemplate>
                        Code <asp:TextBox ID="txtProductCode" runat="server" />
                        <asp:Label ID="lblCode" runat="server" Visible="false" Text="Enter a code" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="pnlUpdateDesc" runat="server">
                    <ContentTemplate>
                        Description <asp:TextBox ID="txtProductDesc" runat="server" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel9" runat="server">
                    <ContentTemplate>
                        Quantity <asp:TextBox ID="txtQuantity" runat="server" />
                        <asp:Label ID="lblQua" runat="server" Visible="false" Text="Enter the quantity" />
                        <asp:CompareValidator ID="CompareValidator2" runat="server" ControlToValidate="txtQuantity" Operator="DataTypeCheck" Type="Integer" ErrorMessage="The quantity is a number" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="UpdatePanel2" runat="server">
                    <ContentTemplate>
                        Type <asp:DropDownList ID="ddlType" runat="server" />
                        <asp:Label ID="lblType" runat="server" Visible="false" Text="Select a type" />
                        <asp:Label ID="mainId" runat="server" Visible="false" />
                        <asp:Label ID="lblHierachyId" runat="server" Visible="false" />
                        <asp:Label ID="lblSupplierId" runat="server" Visible="false" />
                    </ContentTemplate>
                </asp:UpdatePanel>
                <asp:UpdatePanel ID="pnlUpdateBottomCtrls" runat="server">
                    <ContentTemplate>
                        <asp:Button ID="btnAddCat" runat="server" Text="Add" OnClick="btnSave_Click" />
                        <asp:Button ID="btnClearCat" runat="server" Text="Clear" OnClick="btnClearCat_Click" CausesValidation="false" />
                    </ContentTemplate>
                </asp:UpdatePanel>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:ListView ID="lvProducts" runat="server" OnItemCommand="lvProducts_Click" OnItemEditing="lvProducts_ItemEditing"
                OnItemUpdating="lvProducts_ItemUpdating" OnItemCanceling="lvProducts_ItemCanceling"
                OnPagePropertiesChanging="OnPagePropertiesChanging" OnPagePropertiesChanged="lvProducts_PagePropertiesChanged">
                <LayoutTemplate>
                    <table>
                        <tr><th>SKU</th><th>Name</th><th>Description</th><th>Code</th><th>Location</th><th>Quantity</th><th>Type</th><th></th></tr>
                        <tr id="itemPlaceholder" runat="server" />
                    </table>
                    <asp:DataPager ID="lvCalDataPager" runat="server" PageSize="10">
                        <Fields><asp:NumericPagerField /></Fields>
                    </asp:DataPager>
                </LayoutTemplate>
                <ItemTemplate>
                    <tr>
                        <td><%# Eval("SKU") %></td>
                        <td><%# Eval("NAME") %></td>
                        <td><%# Eval("DESC") %></td>
                        <td><%# Eval("PRODUCT CODE") %></td>
                        <td><%# Eval("Location") %></td>
                        <td><%# Eval("Quantity") %></td>
                        <td><%# Eval("TYPE") %></td>
                        <td>
                            <asp:LinkButton ID="btnEdit" runat="server" CommandName="Edit" CommandArgument='<%# Eval("ID") %>' Text="Edit" CausesValidation="false" />
                            <asp:LinkButton ID="btnView" runat="server" CommandName="View" CommandArgument='<%# Eval("ID") %>' Text="View" CausesValidation="false" />
                            <asp:LinkButton ID="btnComplete" runat="server" CommandName="Complete" CommandArgument='<%# Eval("ID") %>' Text="Complete" CausesValidation="false" />
                        </td>
                    </tr>
                </ItemTemplate>
                <EditItemTemplate>
                    <tr>
                        <td><asp:Label ID="lblID" runat="server" Text='<%# Eval("ID") %>' Visible="false" /><asp:TextBox ID="txtSKU" runat="server" Text='<%# Eval("SKU") %>' /></td>
                        <td><asp:TextBox ID="txtName" runat="server" Text='<%# Eval("NAME") %>' /></td>
                        <td><asp:TextBox ID="txtDESC" runat="server" Text='<%# Eval("DESC") %>' /></td>
                        <td><asp:TextBox ID="txtCODE" runat="server" Text='<%# Eval("PRODUCT CODE") %>' /></td>
                        <td><%# Eval("Location") %></td>
                        <td><asp:TextBox ID="txtQuantity" runat="server" Text='<%# Eval("Quantity") %>' /></td>
                        <td>
                            <asp:DropDownList ID="ddlType" runat="server" />
                            <asp:RequiredFieldValidator ID="rfvType" runat="server" ControlToValidate="ddlType" InitialValue="-1" ValidationGroup="Edit" ErrorMessage="Select a type" />
                        </td>
                        <td>
                            <asp:LinkButton ID="btnUpdate" runat="server" CommandName="Update" CommandArgument='<%# Eval("ID") %>' Text="Update" ValidationGroup="Edit" />
                            <asp:LinkButton ID="btnCancel" runat="server" CommandName="Cancel" CommandArgument='<%# Eval("ID") %>' Text="Cancel" CausesValidation="false" />
                        </td>
                    </tr>
                </EditItemTemplate>
                <EmptyDataTemplate>No products in this hierarchy.</EmptyDataTemplate>
            </asp:ListView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
