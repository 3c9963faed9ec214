<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Leave_Apply" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Leave application</h2>
    <asp:UpdatePanel ID="pnlUpdateLeavePeriod" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlLeavePeriod" runat="server" Visible="false">
                <asp:Label ID="lblLeavePeriod" runat="server" style="white-space: pre-line" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <table>
        <tr><td>Employee</td><td>
            <asp:UpdatePanel ID="pnlUpdateEmployee" runat="server"><ContentTemplate>
                <asp:DropDownList ID="ddlEmployee" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Leave type</td><td>
            <asp:UpdatePanel ID="pnlUpdateType" runat="server"><ContentTemplate>
                <asp:DropDownList ID="ddlType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlType_SelectedIndexChanged" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Days</td><td>
            <asp:UpdatePanel ID="pnlUpdateDays" runat="server"><ContentTemplate>
                <asp:TextBox ID="txtDays" runat="server" AutoPostBack="true" OnTextChanged="LeavePeriod_TextChanged" />
            </ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate>
                <asp:Label ID="lblDaysVal" runat="server" Text="*" Visible="false" />
            </ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="pnlUpdateHalfDay" runat="server"><ContentTemplate>
                <asp:CheckBox ID="chbHalfDay" runat="server" Text="Half day" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>From</td><td>
            <asp:UpdatePanel ID="pnlUpdateDateFrom" runat="server"><ContentTemplate>
                <asp:TextBox ID="txtDateFrom" runat="server" AutoPostBack="true" OnTextChanged="LeavePeriod_TextChanged" />
                <ajaxToolkit:CalendarExtender ID="ceDateFrom" runat="server" TargetControlID="txtDateFrom" Format="yyyy/MM/dd" />
            </ContentTemplate></asp:UpdatePanel>
            <asp:UpdatePanel ID="pnlDateFrom" runat="server"><ContentTemplate>
                <asp:Label ID="lblDateFromVal" runat="server" Text="*" Visible="false" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>To</td><td>
            <asp:UpdatePanel ID="pnlUpdateDateToo" runat="server"><ContentTemplate>
                <asp:TextBox ID="txtDateTo" runat="server" AutoPostBack="true" OnTextChanged="LeavePeriod_TextChanged" />
                <ajaxToolkit:CalendarExtender ID="ceDateTo" runat="server" TargetControlID="txtDateTo" Format="yyyy/MM/dd" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td></td><td>
            <asp:UpdatePanel ID="pnlUpdateDaysCalculation" runat="server"><ContentTemplate>
                <asp:Label ID="lblDaysCalculation" runat="server" />
            </ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Comment</td><td>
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
            <asp:Panel ID="pnlUnpaid" runat="server" Visible="false">
                Not enough days remain: <asp:Label ID="lblUnpaidDays" runat="server" /> will be unpaid leave. Accept?
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateSupervisorSection" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlSupervisorSection" runat="server" Visible="false">
                Supervisor <asp:TextBox ID="txtSupervisorName" runat="server" ReadOnly="true" />
                Comment <asp:TextBox ID="txtSupervisorComment" runat="server" ReadOnly="true" />
                Status <asp:TextBox ID="txtStatus" runat="server" ReadOnly="true" />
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
            <asp:Button ID="btnRecall" runat="server" Text="Recall" Visible="false" OnClick="btnRecall_Click" />
            <asp:Button ID="btnClear" runat="server" Text="Clear" OnClick="btnClear_Click" />
            <asp:Button ID="btnGenerateRequest" runat="server" Text="Print request" OnClick="btnGenerateRequest_Click" />
            <asp:Button ID="btnShowAttachments" runat="server" Text="Hide Attachments" OnClick="btnShowAttachments_Click" />
            <asp:CheckBox ID="ckCancel" runat="server" Visible="false" />
            <asp:Label ID="lblId" runat="server" Visible="false" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateLinkedAttachments" runat="server">
        <ContentTemplate>
            <asp:Panel ID="pnlLinkedAttachments" runat="server">
                <asp:Panel ID="pnlFileUploads" runat="server">
                    <iframe src="FileUploadPages/FileUpload.aspx" width="600" height="150"></iframe>
                </asp:Panel>
                <asp:GridView ID="grvStoredFiles" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" AllowSorting="true" AllowPaging="true"
                    OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging">
                    <Columns>
                        <asp:ButtonField CommandName="DownloadRecord" Text="Download" />
                        <asp:BoundField DataField="FileName" HeaderText="File" SortExpression="FileName" />
                        <asp:BoundField DataField="FileSize" HeaderText="Size" SortExpression="FileSize" />
                        <asp:BoundField DataField="DateUploaded" HeaderText="Uploaded" SortExpression="DateUploaded" DataFormatString="{0:yyyy/MM/dd}" />
                        <asp:ButtonField CommandName="DeleteRecord" Text="Delete" />
                    </Columns>
                </asp:GridView>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateLeaveApplications" runat="server">
        <ContentTemplate>
            <asp:GridView ID="grvLeaveApplications" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" AllowSorting="true" AllowPaging="true"
                EmptyDataText="No leave applications."
                OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging">
                <Columns>
                    <asp:ButtonField CommandName="SelectRow" Text="Select" />
                    <asp:BoundField DataField="LeaveType" HeaderText="Leave type" SortExpression="LeaveType" />
                    <asp:BoundField DataField="DateFrom" HeaderText="From" SortExpression="DateFrom" DataFormatString="{0:yyyy/MM/dd}" />
                    <asp:BoundField DataField="DateTo" HeaderText="To" SortExpression="DateTo" DataFormatString="{0:yyyy/MM/dd}" />
                    <asp:BoundField DataField="Days" HeaderText="Days" SortExpression="Days" />
                    <asp:BoundField DataField="UnpaidDays" HeaderText="Unpaid" SortExpression="UnpaidDays" />
                    <asp:BoundField DataField="Status" HeaderText="Status" SortExpression="Status" />
                    <asp:BoundField DataField="Reference" HeaderText="Reference" SortExpression="Reference" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
