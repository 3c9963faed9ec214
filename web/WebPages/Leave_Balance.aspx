<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Leave_Balance" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Leave balances</h2>
    <table>
        <tr><td>Employee</td><td>
            <asp:UpdatePanel ID="pnlUpdateEmployee" runat="server"><ContentTemplate>
                <asp:DropDownList ID="ddlEmployee" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Leave type</td><td>
            <asp:UpdatePanel ID="pnlUpdateType" runat="server"><ContentTemplate>
                <asp:DropDownList ID="ddlType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlType_SelectedIndexChanged" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Starting balance (days)</td><td>
            <asp:UpdatePanel ID="pnlUpdateDays" runat="server"><ContentTemplate>
                <asp:TextBox ID="txtDays" runat="server" />
            </ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate>
                <asp:Label ID="lblDaysVal" runat="server" Text="*" Visible="false" />
            </ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="pnlUpdateHalfDay" runat="server"><ContentTemplate>
                <asp:CheckBox ID="chbHalfDay" runat="server" Text="Half day" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Cycle date</td><td>
            <asp:UpdatePanel ID="pnlUpdateDateFrom" runat="server"><ContentTemplate>
                <asp:TextBox ID="txtDateFrom" runat="server" />
                <ajaxToolkit:CalendarExtender ID="ceDateFrom" runat="server" TargetControlID="txtDateFrom" Format="yyyy/MM/dd" />
            </ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="pnlDateFrom" runat="server"><ContentTemplate>
                <asp:Label ID="lblDateFromVal" runat="server" Text="*" Visible="false" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Effective cycle date</td><td>
            <asp:UpdatePanel ID="pnlUpdateDateToo" runat="server"><ContentTemplate>
                <asp:TextBox ID="txtDateTo" runat="server" />
                <ajaxToolkit:CalendarExtender ID="ceDateTo" runat="server" TargetControlID="txtDateTo" Format="yyyy/MM/dd" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td></td><td>
            <asp:UpdatePanel ID="pnlUpdateDaysCalculation" runat="server"><ContentTemplate>
                <asp:Label ID="lblDaysCalculation" runat="server" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Description</td><td>
            <asp:UpdatePanel ID="pnlUpdateComment" runat="server"><ContentTemplate>
                <asp:TextBox ID="txtComment" runat="server" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td></td><td>
            <asp:UpdatePanel ID="pnlUpdateIsActive" runat="server"><ContentTemplate>
                <asp:CheckBox ID="chkIsActive" runat="server" Text="Active" Checked="true" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
    </table>
    <asp:UpdatePanel ID="pnlUpdateUnpaid" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlUnpaid" runat="server" Visible="false"><asp:Label ID="lblUnpaidDays" runat="server" /></asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateSupervisorSection" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlSupervisorSection" runat="server" Visible="false">
                <asp:TextBox ID="txtSupervisorName" runat="server" ReadOnly="true" />
                <asp:TextBox ID="txtSupervisorComment" runat="server" ReadOnly="true" />
                <asp:TextBox ID="txtStatus" runat="server" ReadOnly="true" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:TextBox ID="txtReferenceCode" runat="server" ReadOnly="true" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateBottomCtrls" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblMessage" runat="server" /><br />
            <asp:Button ID="btnAdd" runat="server" Text="Save" OnClick="btnAdd_Click" />
            <asp:Button ID="btnClear" runat="server" Text="Clear" OnClick="btnClear_Click" />
            <asp:Button ID="btnGenerateRequest" runat="server" Text="Print" Visible="false" OnClick="btnGenerateRequest_Click" />
            <asp:Button ID="btnShowAttachments" runat="server" Text="Show Attachments" Visible="false" OnClick="btnShowAttachments_Click" />
            <asp:CheckBox ID="ckCancel" runat="server" Visible="false" />
            <asp:Label ID="lblId" runat="server" Visible="false" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateLinkedAttachments" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlLinkedAttachments" runat="server" Visible="false">
                <asp:Panel ID="pnlFileUploads" runat="server" />
                <asp:GridView ID="grvStoredFiles" runat="server" AutoGenerateColumns="false" DataKeyNames="ID"
                    OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging">
                    <Columns>
                        <asp:ButtonField CommandName="DownloadRecord" Text="Download" />
                        <asp:BoundField DataField="FileName" HeaderText="File" />
                        <asp:BoundField DataField="FileSize" HeaderText="Size" />
                        <asp:BoundField DataField="DateUploaded" HeaderText="Uploaded" />
                        <asp:ButtonField CommandName="DeleteRecord" Text="Delete" />
                    </Columns>
                </asp:GridView>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateLeaveApplications" runat="server">
        <ContentTemplate>
            <asp:GridView ID="grvLeaveApplications" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" AllowSorting="true" AllowPaging="true"
                EmptyDataText="No leave balances."
                OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging">
                <Columns>
                    <asp:ButtonField CommandName="SelectRow" Text="Select" />
                    <asp:BoundField DataField="LeaveType" HeaderText="Leave type" SortExpression="LeaveType" />
                    <asp:BoundField DataField="StartingBalance" HeaderText="Starting balance" SortExpression="StartingBalance" />
                    <asp:BoundField DataField="CycleDate" HeaderText="Cycle date" SortExpression="CycleDate" DataFormatString="{0:yyyy/MM/dd}" />
                    <asp:BoundField DataField="EffectiveCycleDate" HeaderText="Effective cycle date" SortExpression="EffectiveCycleDate" DataFormatString="{0:yyyy/MM/dd}" />
                    <asp:BoundField DataField="Description" HeaderText="Description" SortExpression="Description" />
                    <asp:BoundField DataField="Active" HeaderText="Active" SortExpression="Active" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
