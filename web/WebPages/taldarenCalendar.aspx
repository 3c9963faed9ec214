<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.taldarenCalendar" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Calendar</h2>
    <asp:UpdatePanel ID="pnlUpdateMainTabContainer" runat="server">
        <ContentTemplate>
            <ajaxToolkit:TabContainer ID="tabCalendarContainer" runat="server">
                <ajaxToolkit:TabPanel ID="tabDayPanel" runat="server" HeaderText="Day"></ajaxToolkit:TabPanel>
                <ajaxToolkit:TabPanel ID="tabMonthPanel" runat="server" HeaderText="Month"></ajaxToolkit:TabPanel>
                <ajaxToolkit:TabPanel ID="tabYearPanel" runat="server" HeaderText="Year"></ajaxToolkit:TabPanel>
            </ajaxToolkit:TabContainer>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateNewRecord" runat="server">
        <ContentTemplate><asp:Button ID="btnNewRecord" runat="server" Text="New record" /></ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
