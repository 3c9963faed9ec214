<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Dashboard" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Samples</h2>
    <asp:Label ID="lblSampleCount" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:ListView ID="lvSamples" runat="server">
                <LayoutTemplate>
                    <table id="tblSamples">
                        <tr><th>ID</th><th>Sample No</th><th>Description</th><th>Status</th></tr>
                        <tr id="itemPlaceholder" runat="server" />
                    </table>
                </LayoutTemplate>
                <ItemTemplate>
                    <tr><td><%# Eval("ID") %></td><td><%# Eval("Sample_No") %></td><td><%# Eval("Sample_Desc") %></td><td><%# Eval("Status") %></td></tr>
                </ItemTemplate>
                <EmptyDataTemplate>No samples this week.</EmptyDataTemplate>
            </asp:ListView>
        </ContentTemplate>
    </asp:UpdatePanel>
    <h2>Requests</h2>
    <asp:Label ID="lblNoRequests" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel2" runat="server">
        <ContentTemplate>
            <asp:ListView ID="lvRequests" runat="server">
                <LayoutTemplate>
                    <table id="tblRequests">
                        <tr><th>ID</th><th>Request No</th><th>Sample Count</th><th>Due Date</th></tr>
                        <tr id="itemPlaceholder" runat="server" />
                    </table>
                </LayoutTemplate>
                <ItemTemplate>
                    <tr><td><%# Eval("ID") %></td><td><%# Eval("Request_No") %></td><td><%# Eval("Sample_Count") %></td><td><%# Eval("Due_Date", "{0:yyyy/MM/dd}") %></td></tr>
                </ItemTemplate>
                <EmptyDataTemplate>No requests this week.</EmptyDataTemplate>
            </asp:ListView>
        </ContentTemplate>
    </asp:UpdatePanel>
    <h2><asp:Label ID="lblAnalysis" runat="server" Text="Top analyses" /></h2>
    <asp:UpdatePanel ID="UpdatePanel3" runat="server">
        <ContentTemplate>
            <asp:ListView ID="lvTopAnalysis" runat="server" OnPagePropertiesChanging="OnPagePropertiesChanging">
                <LayoutTemplate>
                    <table id="tblTopAnalysis">
                        <tr><th>ID</th><th>Analysis</th><th>Total</th></tr>
                        <tr id="itemPlaceholder" runat="server" />
                    </table>
                    <asp:DataPager ID="lvAnlDataPager" runat="server" PageSize="3">
                        <Fields><asp:NumericPagerField /></Fields>
                    </asp:DataPager>
                </LayoutTemplate>
                <ItemTemplate>
                    <tr><td><%# Eval("ID") %></td><td><%# Eval("Analysis") %></td><td><%# Eval("TotalAnalysis") %></td></tr>
                </ItemTemplate>
            </asp:ListView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
