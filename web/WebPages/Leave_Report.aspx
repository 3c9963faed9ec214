<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Leave_Report" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Leave report</h2>
    <asp:UpdatePanel ID="pnlUpdateReportType" runat="server">
        <ContentTemplate>
            <asp:DropDownList ID="ddlReportType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlReportType_SelectedIndexChanged">
                <asp:ListItem Value="C" Text="Leave balances" />
                <asp:ListItem Value="D" Text="Leave balances as at a date" />
            </asp:DropDownList>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateDateToo" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlDateToo" runat="server" Visible="false">
                As at <asp:TextBox ID="txtDateToo" runat="server" />
                <ajaxToolkit:CalendarExtender ID="ceDateToo" runat="server" TargetControlID="txtDateToo" Format="yyyy/MM/dd" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateGenerate" runat="server">
        <ContentTemplate>
            <asp:Button ID="btnGenerate" runat="server" Text="Generate" OnClick="btnGenerateReport_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnExportToExcel" runat="server" Text="Export to Excel" OnClick="btnExportToExcel_Click" />
    <asp:UpdatePanel ID="pnlUpdateLeaveReport" runat="server">
        <ContentTemplate>
            <asp:GridView ID="grvLeaveReport" runat="server" AllowSorting="true" AllowPaging="true" EmptyDataText="No leave to report."
                OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
