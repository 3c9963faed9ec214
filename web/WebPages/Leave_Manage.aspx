<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Leave_Manage" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Employees: employment and resignation</h2>
    <asp:UpdatePanel ID="pnlUpdateEmployee" runat="server"><ContentTemplate>
        Employee <asp:DropDownList ID="ddlEmployee" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateDateToo" runat="server"><ContentTemplate>
        Date employed (yyyy/mm/dd) <asp:TextBox ID="txtDateEmployed" runat="server" />
        <ajaxToolkit:CalendarExtender ID="ceDateTo" runat="server" TargetControlID="txtDateEmployed" Format="yyyy/MM/dd" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateHalfDay" runat="server"><ContentTemplate>
        <asp:CheckBox ID="chbResigned" runat="server" Text="Resigned" AutoPostBack="true" OnCheckedChanged="Enable_Resignation" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateDateFrom" runat="server"><ContentTemplate>
        Date resigned (yyyy/mm/dd) <asp:TextBox ID="txtDateResigned" runat="server" Enabled="false" />
        <ajaxToolkit:CalendarExtender ID="ceDateFrom" runat="server" TargetControlID="txtDateResigned" Format="yyyy/MM/dd" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlDateFrom" runat="server"><ContentTemplate>
        <asp:Label ID="lblDateFromVal" runat="server" Visible="false" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
        <asp:TextBox ID="txtReferenceCode" runat="server" Visible="false" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateBottomCtrls" runat="server"><ContentTemplate>
        <asp:Label ID="lblId" runat="server" Visible="false" />
        <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
        <asp:Button ID="btnClear" runat="server" Text="Clear" OnClick="btnClear_Click" />
        <asp:Button ID="btnGenerateRequest" runat="server" Text="Print" OnClick="btnGenerateRequest_Click" Visible="false" />
        <asp:Label ID="lblMessage" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateLinkedAttachments" runat="server"><ContentTemplate>
        <asp:Panel ID="pnlLinkedAttachments" runat="server" Visible="false">
            <asp:GridView ID="grvStoredFiles" runat="server" AutoGenerateColumns="false"
                OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging">
                <Columns>
                    <asp:ButtonField CommandName="DownloadRecord" Text="Download" />
                    <asp:BoundField DataField="FileName" HeaderText="File" />
                    <asp:BoundField DataField="FileSize" HeaderText="Size" />
                    <asp:BoundField DataField="FileContentType" HeaderText="Type" />
                    <asp:ButtonField CommandName="DeleteRecord" Text="Delete" />
                </Columns>
            </asp:GridView>
            <asp:Panel ID="pnlFileUploads" runat="server" />
        </asp:Panel>
    </ContentTemplate></asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateLeaveApplications" runat="server"><ContentTemplate>
        <asp:GridView ID="grvLeaveApplications" runat="server"
            OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging" />
    </ContentTemplate></asp:UpdatePanel>
</asp:Content>
