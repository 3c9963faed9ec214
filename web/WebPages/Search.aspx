<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Search" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <asp:Panel ID="pnlHeader" runat="server"><h2>Search reports</h2></asp:Panel>
    <asp:UpdatePanel ID="pnlUpdateGroupName" runat="server">
        <ContentTemplate>
            Company <asp:DropDownList ID="ddlCompany" runat="server" />
            Lab <asp:DropDownList ID="ddlLab" runat="server" /><br />
            Search <asp:TextBox ID="txtLabNo" runat="server" />
            <asp:TextBox ID="txtRequestor" runat="server" Visible="false" />
            <asp:TextBox ID="txtDescription" runat="server" Visible="false" />
            <asp:TextBox ID="txtOrderNumber" runat="server" Visible="false" />
            <asp:TextBox ID="txtOther" runat="server" Visible="false" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel5" runat="server">
        <ContentTemplate>
            From <asp:TextBox ID="txtDateFrom" runat="server" OnTextChanged="txtDateFrom_TextChanged" />
            <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtDateFrom" Format="dd/MM/yyyy" />
            To <asp:TextBox ID="txtDateTo" runat="server" OnTextChanged="txtDateTo_TextChanged" />
            <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtDateTo" Format="dd/MM/yyyy" />
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
            <asp:Label ID="lblId" runat="server" Visible="false" />
            <asp:Image ID="img1" runat="server" Visible="false" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlReport" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblText" runat="server" />
            <asp:GridView ID="grvReports" runat="server" AutoGenerateColumns="true" DataKeyNames="ID" AllowPaging="true"
                OnRowCommand="grvProdReports_RowCommand" OnPageIndexChanging="grvReports_PageIndexChanging">
                <Columns>
                    <asp:ButtonField CommandName="SelectRow" Text="Select" />
                    <asp:ButtonField CommandName="View" Text="View" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
