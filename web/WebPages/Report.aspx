<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Report" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Reports</h2>
    <asp:UpdatePanel ID="pnlReport" runat="server">
        <ContentTemplate>
            <asp:UpdatePanel ID="pnlUpdateGroupName" runat="server">
                <ContentTemplate>Lab <asp:DropDownList ID="ddlLab" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLab_SelectedIndexChanged" /></ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                <ContentTemplate>
                    From <asp:TextBox ID="txtDateFrom" runat="server" OnTextChanged="txtDateFrom_TextChanged" />
                    <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtDateFrom" Format="dd/MM/yyyy" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="pnlUpdateDesc" runat="server">
                <ContentTemplate>
                    To <asp:TextBox ID="txtDateTo" runat="server" OnTextChanged="txtDateTo_TextChanged" />
                    <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtDateTo" Format="dd/MM/yyyy" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel2" runat="server">
                <ContentTemplate>
                    Company <asp:DropDownList ID="ddlCompany" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" />
                    Site <asp:DropDownList ID="ddlSite" runat="server" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel3" runat="server">
                <ContentTemplate>Report <asp:DropDownList ID="ddlReports" runat="server" /></ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel5" runat="server">
                <ContentTemplate>
                    <asp:Button ID="btnGenerateReport" runat="server" Text="Generate" CommandName="REPORT" OnClick="ddlReports_SelectedIndexChanged" />
                    <asp:Label ID="lblText" runat="server" />
                    <asp:Image ID="img1" runat="server" Visible="false" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <h3><asp:Label ID="Label1" runat="server" Text="Search" /></h3>
            <asp:UpdatePanel ID="upLab" runat="server">
                <ContentTemplate>Lab no <asp:TextBox ID="txtLabNo" runat="server" /></ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel4" runat="server">
                <ContentTemplate>Requestor <asp:TextBox ID="txtRequestor" runat="server" /></ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel6" runat="server">
                <ContentTemplate>Description <asp:TextBox ID="txtDescription" runat="server" /></ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel7" runat="server">
                <ContentTemplate>Order number <asp:TextBox ID="txtOrderNumber" runat="server" /></ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel8" runat="server">
                <ContentTemplate>
                    Other <asp:TextBox ID="txtOther" runat="server" />
                    <asp:Button ID="btnSearch" runat="server" Text="Search" CommandName="SEARCH" OnClick="ddlReports_SelectedIndexChanged" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:Panel ID="pnlGroup" runat="server">
                <asp:GridView ID="grvReports" runat="server" AutoGenerateColumns="true" AllowPaging="true" OnPageIndexChanging="dgrvData_PageIndexChanging" />
            </asp:Panel>
            <asp:UpdatePanel ID="pnlUpdateBottomCtrls" runat="server">
                <ContentTemplate><asp:Button ID="btnExport" runat="server" Text="Export to Excel" Visible="false" OnClick="btnExportToExcel_Click" /></ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
