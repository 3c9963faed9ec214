<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Leave_AssignSpecial" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Special leave</h2>
    <asp:UpdatePanel ID="pnlUpdateEmpGroup" runat="server"><ContentTemplate>
        Special leave type <asp:DropDownList ID="ddlSpecialLeaveTypes" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSpecialLeaveTypes_SelectedIndexChanged" />
        <asp:Label ID="lblLeaveDaysAllocated" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <table><tr>
        <td valign="top">
            <asp:UpdatePanel ID="pnlUpdateAvailableEmployees" runat="server"><ContentTemplate>
                <asp:Panel ID="Panel1" runat="server">
                    Available<br />
                    <asp:CheckBox ID="chbSelectAllAvailable" runat="server" Text="Select all" />
                    <asp:TreeView ID="trvAvailableEmployees" runat="server" ShowCheckBoxes="All" />
                </asp:Panel>
            </ContentTemplate></asp:UpdatePanel>
        </td>
        <td valign="top">
            <asp:UpdatePanel ID="pnlUpdateButtons" runat="server"><ContentTemplate>
                <asp:Panel ID="Panel2" runat="server">
                    <asp:Button ID="btnAddEmployee" runat="server" Text="Add &gt;" OnClick="btnAddEmployee_Click" /><br />
                    <asp:Button ID="btnRemoveEmployee" runat="server" Text="&lt; Remove" OnClick="btnRemoveEmployee_Click" />
                </asp:Panel>
            </ContentTemplate></asp:UpdatePanel>
        </td>
        <td valign="top">
            <asp:UpdatePanel ID="pnlUpdateAssignedEmployees" runat="server"><ContentTemplate>
                <asp:Panel ID="Panel3" runat="server">
                    Assigned<br />
                    <asp:CheckBox ID="chbSelectAllAssigned" runat="server" Text="Select all" />
                    <asp:TreeView ID="trvAssignedEmployees" runat="server" ShowCheckBoxes="All" />
                </asp:Panel>
            </ContentTemplate></asp:UpdatePanel>
        </td>
    </tr></table>
</asp:Content>
