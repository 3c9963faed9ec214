<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Leave_AssignGroupToType" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Leave days per group and leave type</h2>
    <asp:UpdatePanel ID="pnlUpdateGroup" runat="server"><ContentTemplate>
        Group <asp:DropDownList ID="ddlGroup" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateType" runat="server"><ContentTemplate>
        Leave type <asp:DropDownList ID="ddlType" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateNoDays" runat="server"><ContentTemplate>
        Number of days <asp:TextBox ID="txtNoDays" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateDesc" runat="server"><ContentTemplate>
        Description <asp:TextBox ID="txtDesc" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateIsActive" runat="server"><ContentTemplate>
        <asp:CheckBox ID="chkIsActive" runat="server" Text="Active" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateBottomCtrls" runat="server"><ContentTemplate>
        <asp:Label ID="lblId" runat="server" Visible="false" />
        <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
        <asp:Button ID="btnClear" runat="server" Text="Clear" OnClick="btnClear_Click" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateMessage" runat="server"><ContentTemplate>
        <asp:Label ID="lblMessage" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateLeaveDays" runat="server"><ContentTemplate>
        <asp:GridView ID="grvLeaveDays" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" AllowSorting="true" AllowPaging="true" PageSize="20"
            OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging">
            <Columns>
                <asp:ButtonField CommandName="SelectRow" Text="Select" />
                <asp:BoundField DataField="Group" HeaderText="Group" SortExpression="Group" />
                <asp:BoundField DataField="Leave Type" HeaderText="Leave type" SortExpression="[Leave Type]" />
                <asp:BoundField DataField="fld_NumberOfDays" HeaderText="Days" SortExpression="fld_NumberOfDays" />
                <asp:BoundField DataField="fld_Description" HeaderText="Description" SortExpression="fld_Description" />
                <asp:CheckBoxField DataField="fld_IsActive" HeaderText="Active" SortExpression="fld_IsActive" />
            </Columns>
        </asp:GridView>
    </ContentTemplate></asp:UpdatePanel>
</asp:Content>
