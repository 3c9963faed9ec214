<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.AnalysisAdmin" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Analysis groups</h2>
    <asp:UpdatePanel ID="pnlUpdateLeaveGroups" runat="server">
        <ContentTemplate>
            <asp:RadioButton ID="radioActive" runat="server" GroupName="Show" Text="Active" Checked="true" AutoPostBack="true" OnCheckedChanged="radioActive_CheckedChanged" />
            <asp:RadioButton ID="radioInActive" runat="server" GroupName="Show" Text="Inactive" AutoPostBack="true" OnCheckedChanged="radioInActive_CheckedChanged" />
            <asp:RadioButton ID="radioAll" runat="server" GroupName="Show" Text="All" AutoPostBack="true" OnCheckedChanged="radioAll_CheckedChanged" />
            <asp:Label ID="Label1" runat="server" AssociatedControlID="txtSearch" Text="Group code" />
            <asp:TextBox ID="txtSearch" runat="server" />
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel20" runat="server">
        <ContentTemplate>
            <asp:GridView ID="grvGroups" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" AllowPaging="true"
                OnPageIndexChanging="grvGroups_PageIndexChanging" OnRowCommand="grvGroups_RowCommand" OnSelectedIndexChanged="grvGroups_SelectedIndexChanged1">
                <Columns>
                    <asp:ButtonField CommandName="SelectRow" Text="Select" />
                    <asp:BoundField DataField="ID" HeaderText="ID" />
                    <asp:BoundField DataField="Group Code" HeaderText="Group Code" />
                    <asp:BoundField DataField="Group Name" HeaderText="Group Name" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel19" runat="server">
        <ContentTemplate>
            <table>
                <tr><td>Name</td><td><asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate><asp:TextBox ID="txtGroupName" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td>Code</td><td><asp:UpdatePanel ID="UpdatePanel5" runat="server"><ContentTemplate><asp:TextBox ID="txtGroupCode" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td>Lead time, production time</td><td><asp:UpdatePanel ID="UpdatePanel4" runat="server"><ContentTemplate><asp:TextBox ID="txtLeadTime" runat="server" /> <asp:TextBox ID="txtProdTime" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td>Capacity</td><td><asp:UpdatePanel ID="UpdatePanel7" runat="server"><ContentTemplate><asp:TextBox ID="txtCapacity" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td>Short description</td><td><asp:UpdatePanel ID="UpdatePanel8" runat="server"><ContentTemplate><asp:TextBox ID="txtShortDesc" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td>Category</td><td><asp:UpdatePanel ID="UpdatePanel9" runat="server"><ContentTemplate><asp:TextBox ID="txtCategory" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td>Method</td><td><asp:UpdatePanel ID="UpdatePanel10" runat="server"><ContentTemplate><asp:TextBox ID="txtMethod" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td>Sequence</td><td><asp:UpdatePanel ID="UpdatePanel11" runat="server"><ContentTemplate><asp:TextBox ID="txtSequence" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td>Lab</td><td><asp:UpdatePanel ID="UpdatePanel12" runat="server"><ContentTemplate><asp:DropDownList ID="ddlDept" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td>Description</td><td><asp:UpdatePanel ID="UpdatePanel13" runat="server"><ContentTemplate><asp:TextBox ID="txtDesc" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td>Weight</td><td><asp:UpdatePanel ID="UpdatePanel14" runat="server"><ContentTemplate><asp:TextBox ID="txtWeight" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td>QA group</td><td><asp:UpdatePanel ID="UpdatePanel15" runat="server"><ContentTemplate><asp:TextBox ID="txtQAcode" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td></td><td><asp:UpdatePanel ID="UpdatePanel17" runat="server"><ContentTemplate><asp:CheckBox ID="chkStart" runat="server" Text="Start" /></ContentTemplate></asp:UpdatePanel></td></tr>
                <tr><td></td><td><asp:UpdatePanel ID="UpdatePanel18" runat="server"><ContentTemplate><asp:CheckBox ID="chbActive" runat="server" Text="Active" /> <asp:CheckBox ID="CheckBox1" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
            </table>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblId" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateBottomCtrls" runat="server">
        <ContentTemplate>
            <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
            <asp:Button ID="btnCustom" runat="server" Text="Custom" />
            <asp:Button ID="btnRemove" runat="server" Text="Remove" OnClick="btnRemove_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
