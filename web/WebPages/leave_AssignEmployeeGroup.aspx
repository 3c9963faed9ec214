<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.leave_AssignEmployeeGroup" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Employees in leave groups</h2>
    <asp:UpdatePanel ID="pnlUpdateEmpGroup" runat="server"><ContentTemplate>
        Group <asp:DropDownList ID="ddlEmpGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmpGroup_SelectedIndexChanged" />
    </ContentTemplate></asp:UpdatePanel>
    <table><tr>
        <td valign="top">
            <asp:UpdatePanel ID="pnlUpdateAvailableEmployees" runat="server"><ContentTemplate>
                <asp:Panel ID="Panel1" runat="server">
                    Not in the group<br />
                    <asp:CheckBox ID="chbSelectAllAvailable" runat="server" Text="Select all" />
                    <asp:TreeView ID="trvAvailable" runat="server" ShowCheckBoxes="All" />
                </asp:Panel>
            </ContentTemplate></asp:UpdatePanel>
        </td>
        <td valign="top">
            <asp:UpdatePanel ID="pnlUpdateButtons" runat="server"><ContentTemplate>
                <asp:Panel ID="Panel2" runat="server">
                    <asp:Button ID="btnAdd" runat="server" Text="Add &gt;" OnClick="btnAdd_Click" /><br />
                    <asp:Button ID="btnDelete" runat="server" Text="&lt; Remove" OnClick="btnRemove_Click" />
                </asp:Panel>
            </ContentTemplate></asp:UpdatePanel>
        </td>
        <td valign="top">
            <asp:UpdatePanel ID="pnlUpdateAssignedEmployees" runat="server"><ContentTemplate>
                <asp:Panel ID="Panel3" runat="server">
                    In the group<br />
                    <asp:CheckBox ID="chbSelectAllAssigned" runat="server" Text="Select all" />
                    <asp:TreeView ID="trvSeleted" runat="server" ShowCheckBoxes="All" />
                </asp:Panel>
            </ContentTemplate></asp:UpdatePanel>
        </td>
    </tr></table>
</asp:Content>
