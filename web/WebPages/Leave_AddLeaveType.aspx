<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Leave_AddLeaveType" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Leave types</h2>
    <asp:UpdatePanel ID="pnlUpdateLeaveType" runat="server"><ContentTemplate>
        Leave type <asp:TextBox ID="txtLeaveType" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateDescription" runat="server"><ContentTemplate>
        Description <asp:TextBox ID="txtDescription" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
        <asp:RadioButtonList ID="radlstleaveParameters" runat="server" AutoPostBack="true" OnSelectedIndexChanged="radlstLeaveParameters_SelectedIndexChanged">
            <asp:ListItem Text="Never expires" Value="N" />
            <asp:ListItem Text="Expires after a number of months" Value="E" />
            <asp:ListItem Text="Cycle period" Value="C" />
            <asp:ListItem Text="Special leave" Value="S" />
        </asp:RadioButtonList>
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateAfterDuration" runat="server"><ContentTemplate>
        <asp:Panel ID="pnlExpires" runat="server">Expires after (months) <asp:TextBox ID="txtAfterDuration" runat="server" /></asp:Panel>
        <asp:Panel ID="pnlCycle" runat="server">Cycle duration (months) <asp:TextBox ID="txtCycleDuration" runat="server" /></asp:Panel>
        <asp:Panel ID="pnlAllocatedDays" runat="server">Allocated days <asp:TextBox ID="txtAllocatedDays" runat="server" /></asp:Panel>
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
    <asp:UpdatePanel ID="pnlUpdateLeaveTypes" runat="server"><ContentTemplate>
        <asp:GridView ID="grvLeaveTypes" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" AllowSorting="true" AllowPaging="true" PageSize="20"
            OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging">
            <Columns>
                <asp:ButtonField CommandName="SelectRow" Text="Select" />
                <asp:BoundField DataField="Name" HeaderText="Leave type" SortExpression="Name" />
                <asp:BoundField DataField="fld_Description" HeaderText="Description" SortExpression="fld_Description" />
                <asp:BoundField DataField="fld_AllocatedDays" HeaderText="Allocated days" SortExpression="fld_AllocatedDays" />
                <asp:CheckBoxField DataField="fld_SpecialLeave" HeaderText="Special" SortExpression="fld_SpecialLeave" />
                <asp:CheckBoxField DataField="fld_IsActive" HeaderText="Active" SortExpression="fld_IsActive" />
            </Columns>
        </asp:GridView>
    </ContentTemplate></asp:UpdatePanel>
</asp:Content>
