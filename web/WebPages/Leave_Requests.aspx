<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.Leave_Requests" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Leave requests</h2>
    <div id="divRequesrDtls" runat="server" visible="false">
        <table>
            <tr><td>Employee</td><td>
                <asp:UpdatePanel ID="pnlUpdateEmployee" runat="server"><ContentTemplate>
                    <asp:TextBox ID="txtEmployee" runat="server" ReadOnly="true" />
                </ContentTemplate></asp:UpdatePanel></td></tr>
            <tr><td>Days</td><td>
                <asp:UpdatePanel ID="pnlUpdateDays" runat="server"><ContentTemplate>
                    <asp:TextBox ID="txtDays" runat="server" ReadOnly="true" />
                </ContentTemplate></asp:UpdatePanel></td></tr>
            <tr><td>From</td><td>
                <asp:UpdatePanel ID="pnlUpdateDateFrom" runat="server"><ContentTemplate>
                    <asp:TextBox ID="txtDateFrom" runat="server" ReadOnly="true" />
                </ContentTemplate></asp:UpdatePanel></td></tr>
            <tr><td>To</td><td>
                <asp:UpdatePanel ID="pnlUpdateDateToo" runat="server"><ContentTemplate>
                    <asp:TextBox ID="txtDateTo" runat="server" ReadOnly="true" />
                </ContentTemplate></asp:UpdatePanel></td></tr>
            <tr><td>Leave type</td><td>
                <asp:UpdatePanel ID="pnlUpdateLeaveType" runat="server"><ContentTemplate>
                    <asp:TextBox ID="txtLeaveType" runat="server" ReadOnly="true" />
                </ContentTemplate></asp:UpdatePanel></td></tr>
            <tr><td>Comment</td><td>
                <asp:UpdatePanel ID="pnlUpdateComment" runat="server"><ContentTemplate>
                    <asp:TextBox ID="txtComment" runat="server" ReadOnly="true" />
                </ContentTemplate></asp:UpdatePanel></td></tr>
            <tr><td>Decision</td><td>
                <asp:UpdatePanel ID="pnlUpdateDecision" runat="server"><ContentTemplate>
                    <asp:DropDownList ID="ddlDecision" runat="server">
                        <asp:ListItem Value="" Text="Please Select" />
                        <asp:ListItem Value="A" Text="Accept" />
                        <asp:ListItem Value="R" Text="Reject" />
                    </asp:DropDownList>
                </ContentTemplate></asp:UpdatePanel></td></tr>
            <tr><td>Supervisor's comment</td><td>
                <asp:UpdatePanel ID="pnlUpdateSupervisorCom" runat="server"><ContentTemplate>
                    <asp:TextBox ID="txtSupervisorCom" runat="server" />
                </ContentTemplate></asp:UpdatePanel></td></tr>
        </table>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:TextBox ID="txtReferenceCode" runat="server" ReadOnly="true" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="pnlUpdateButtonUpdate" runat="server">
            <ContentTemplate>
                <asp:Button ID="btnUpdate" runat="server" Text="Update" Enabled="false" OnClick="btnUpdate_Click" />
                <asp:Button ID="btnShowAttachments" runat="server" Text="Hide Attachments" OnClick="btnShowAttachments_Click" />
                <asp:Label ID="lblId" runat="server" Visible="false" />
                <asp:Label ID="lblEmployeeId" runat="server" Visible="false" />
                <asp:Label ID="lblDateCreated" runat="server" Visible="false" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="pnlUpdateLinkedAttackments" runat="server">
            <ContentTemplate>
                <asp:Panel ID="pnlLinkedAttachments" runat="server">
                    <asp:GridView ID="grvStoredFiles" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" AllowSorting="true" AllowPaging="true"
                        OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging">
                        <Columns>
                            <asp:ButtonField CommandName="DownloadRecord" Text="Download" />
                            <asp:BoundField DataField="FileName" HeaderText="File" SortExpression="FileName" />
                            <asp:BoundField DataField="FileSize" HeaderText="Size" SortExpression="FileSize" />
                            <asp:BoundField DataField="DateUploaded" HeaderText="Uploaded" SortExpression="DateUploaded" DataFormatString="{0:yyyy/MM/dd}" />
                        </Columns>
                    </asp:GridView>
                </asp:Panel>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="pnlUpdateLeaveRequests" runat="server">
            <ContentTemplate>
                <asp:GridView ID="grvLeaveRequests" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" AllowSorting="true" AllowPaging="true"
                    EmptyDataText="No requests waiting for a decision."
                    OnRowCommand="grvData_RowCommand" OnRowCreated="grvData_RowCreated" OnSorting="grvData_Sorting" OnPageIndexChanging="grvData_PageIndexChanging">
                    <Columns>
                        <asp:ButtonField CommandName="SelectRow" Text="Select" />
                        <asp:BoundField DataField="Employee" HeaderText="Employee" SortExpression="Employee" />
                        <asp:BoundField DataField="LeaveType" HeaderText="Leave type" SortExpression="LeaveType" />
                        <asp:BoundField DataField="DateFrom" HeaderText="From" SortExpression="DateFrom" DataFormatString="{0:yyyy/MM/dd}" />
                        <asp:BoundField DataField="DateTo" HeaderText="To" SortExpression="DateTo" DataFormatString="{0:yyyy/MM/dd}" />
                        <asp:BoundField DataField="Days" HeaderText="Days" SortExpression="Days" />
                        <asp:BoundField DataField="Comment" HeaderText="Comment" SortExpression="Comment" />
                        <asp:BoundField DataField="Reference" HeaderText="Reference" SortExpression="Reference" />
                    </Columns>
                </asp:GridView>
            </ContentTemplate>
        </asp:UpdatePanel>
    </div>
</asp:Content>
