<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Department" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Labs of a user group</h2>
    <asp:UpdatePanel ID="pnlUpdateEmpGroup" runat="server">
        <ContentTemplate>
            <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                <ContentTemplate>
                    User group <asp:DropDownList ID="ddlGroups" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGroups_SelectedIndexChanged" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <table>
        <tr>
            <td style="vertical-align:top">
                <asp:UpdatePanel ID="pnlUpdateAvailableEmployees" runat="server">
                    <ContentTemplate>
                        <asp:Panel ID="Panel1" runat="server">
                            Not linked <asp:CheckBox ID="chbSelectAllAvailable" runat="server" Text="All" />
                            <asp:TreeView ID="trvAvailableGroups" runat="server" ShowCheckBoxes="All" />
                        </asp:Panel>
                    </ContentTemplate>
                </asp:UpdatePanel>
            </td>
            <td style="vertical-align:top">
                <asp:UpdatePanel ID="pnlUpdateButtons" runat="server">
                    <ContentTemplate>
                        <asp:Panel ID="Panel2" runat="server">
                            <asp:Button ID="btnAddEmployee" runat="server" Text="Add" OnClick="btnAddEmployee_Click" /><br />
                            <asp:Button ID="btnRemoveEmployee" runat="server" Text="Remove" OnClick="btnRemoveEmployee_Click" />
                        </asp:Panel>
                    </ContentTemplate>
                </asp:UpdatePanel>
            </td>
            <td style="vertical-align:top">
                <asp:UpdatePanel ID="pnlAssignedGroups" runat="server">
                    <ContentTemplate>
                        <asp:Panel ID="Panel3" runat="server">
                            Linked <asp:CheckBox ID="chbSelectAllAssigned" runat="server" Text="All" />
                            <asp:TreeView ID="trvAssignedGroup" runat="server" ShowCheckBoxes="All" />
                        </asp:Panel>
                    </ContentTemplate>
                </asp:UpdatePanel>
            </td>
        </tr>
    </table>
</asp:Content>
