<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Leave_AddGroup" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Leave groups</h2>
    <asp:UpdatePanel ID="pnlUpdateGroupName" runat="server"><ContentTemplate>
        Group name <asp:TextBox ID="txtGroupName" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateDesc" runat="server"><ContentTemplate>
        Description <asp:TextBox ID="txtDesc" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateManagers" runat="server"><ContentTemplate>
        Manager <asp:DropDownList ID="ddlManagers" runat="server" />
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
    <asp:UpdatePanel ID="pnlUpdateLeaveGroups" runat="server"><ContentTemplate>
        <asp:GridView ID="grvLeaveGroups" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" AllowSorting="true" AllowPaging="true" PageSize="20"
            OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging">
            <Columns>
                <asp:ButtonField CommandName="SelectRow" Text="Select" />
                <asp:BoundField DataField="Name" HeaderText="Group" SortExpression="Name" />
                <asp:BoundField DataField="fld_Description" HeaderText="Description" SortExpression="fld_Description" />
                <asp:BoundField DataField="Manager" HeaderText="Manager" SortExpression="Manager" />
                <asp:CheckBoxField DataField="fld_IsActive" HeaderText="Active" SortExpression="fld_IsActive" />
            </Columns>
        </asp:GridView>
    </ContentTemplate></asp:UpdatePanel>
</asp:Content>
