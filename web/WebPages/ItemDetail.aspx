<%@ Page Language="C#" MasterPageFile="~/WebPages/TALDARENMaster.master" AutoEventWireup="true" Inherits="Products.WebPages.ItemDetail" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cphMainPan" runat="server">
    <h2>Samples</h2>
    <asp:UpdatePanel ID="UpdatePanel19" runat="server">
        <ContentTemplate>
            <asp:GridView ID="grvTests" runat="server" DataKeyNames="ID" OnRowCommand="grvTests_RowCommand">
                <Columns>
                    <asp:ButtonField CommandName="SelectRow" Text="Select" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </asp:UpdatePanel>
    <table>
        <tr><td>Description</td><td><asp:UpdatePanel ID="UpdatePanel5" runat="server"><ContentTemplate><asp:TextBox ID="txtProdDesc" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Client sample id</td><td><asp:UpdatePanel ID="UpdatePanel4" runat="server"><ContentTemplate><asp:TextBox ID="txtClientSampID" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Sampling method</td><td><asp:UpdatePanel ID="UpdatePanel7" runat="server"><ContentTemplate><asp:TextBox ID="txtSamplingMethod" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Number of samples</td><td><asp:UpdatePanel ID="UpdatePanel8" runat="server"><ContentTemplate><asp:TextBox ID="txtSampleNo" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Batch code</td><td><asp:UpdatePanel ID="UpdatePanel9" runat="server"><ContentTemplate><asp:TextBox ID="txtBatchCode" runat="server" /> <asp:Label ID="label" runat="server" AssociatedControlID="txtBarcode" Text="Barcode" /> <asp:TextBox ID="txtBarcode" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Condition</td><td><asp:UpdatePanel ID="UpdatePanel10" runat="server"><ContentTemplate><asp:DropDownList ID="cmbSampCondition" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Temperature</td><td><asp:UpdatePanel ID="UpdatePanel11" runat="server"><ContentTemplate><asp:TextBox ID="txtTemp" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Test date</td><td><asp:UpdatePanel ID="UpdatePanel12" runat="server"><ContentTemplate><asp:TextBox ID="txtTestDate" runat="server" /><ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtTestDate" Format="dd/MM/yyyy" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Production date</td><td><asp:UpdatePanel ID="UpdatePanel13" runat="server"><ContentTemplate><asp:TextBox ID="txtProdDate" runat="server" /><ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtProdDate" Format="dd/MM/yyyy" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Sell by</td><td><asp:UpdatePanel ID="UpdatePanel14" runat="server"><ContentTemplate><asp:TextBox ID="txtSellByDate" runat="server" /><ajaxToolkit:CalendarExtender ID="CalendarExtender3" runat="server" TargetControlID="txtSellByDate" Format="dd/MM/yyyy" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Best before</td><td><asp:UpdatePanel ID="UpdatePanel15" runat="server"><ContentTemplate><asp:TextBox ID="txtBestBefore" runat="server" /><ajaxToolkit:CalendarExtender ID="CalendarExtender4" runat="server" TargetControlID="txtBestBefore" Format="dd/MM/yyyy" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Use by</td><td><asp:UpdatePanel ID="UpdatePanel24" runat="server"><ContentTemplate><asp:TextBox ID="txtUseByDate" runat="server" /><ajaxToolkit:CalendarExtender ID="CalendarExtender5" runat="server" TargetControlID="txtUseByDate" Format="dd/MM/yyyy" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Date received</td><td><asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate><asp:TextBox ID="txtDateRecieved" runat="server" /><ajaxToolkit:CalendarExtender ID="CalendarExtender6" runat="server" TargetControlID="txtDateRecieved" Format="dd/MM/yyyy" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Sampling date</td><td><asp:UpdatePanel ID="UpdatePanel6" runat="server"><ContentTemplate><asp:TextBox ID="txtSamplingDate" runat="server" /><ajaxToolkit:CalendarExtender ID="CalendarExtender7" runat="server" TargetControlID="txtSamplingDate" Format="dd/MM/yyyy" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Specification</td><td><asp:UpdatePanel ID="UpdatePanel23" runat="server"><ContentTemplate><asp:DropDownList ID="cmbSpec" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Sample category</td><td><asp:UpdatePanel ID="UpdatePanel16" runat="server"><ContentTemplate><asp:DropDownList ID="cmbTypeOfSample" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Priority</td><td><asp:UpdatePanel ID="UpdatePanel20" runat="server"><ContentTemplate><asp:DropDownList ID="cmbPriority" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td>Type</td><td><asp:UpdatePanel ID="UpdatePanel21" runat="server"><ContentTemplate><asp:DropDownList ID="cmbType" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td></td><td><asp:UpdatePanel ID="UpdatePanel17" runat="server"><ContentTemplate><asp:LinkButton ID="lbtnProduct" runat="server" Text="Products" OnClick="lbtnProduct_Click" /></ContentTemplate></asp:UpdatePanel></td></tr>
        <tr><td></td><td><asp:UpdatePanel ID="UpdatePanel18" runat="server"><ContentTemplate><asp:CheckBox ID="chbActive" runat="server" Text="Active" /> <asp:CheckBox ID="CheckBox1" runat="server" /></ContentTemplate></asp:UpdatePanel></td></tr>
    </table>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblId" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="pnlUpdateBottomCtrls" runat="server">
        <ContentTemplate>
            <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
            <asp:Button ID="btnClear" runat="server" Text="Clear" OnClick="btnClear_Click" />
            <asp:Button ID="btnRemove" runat="server" Text="Remove" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <h3>Tests</h3>
    Laboratory <asp:DropDownList ID="ddlLaboratory" runat="server" />
    <asp:CheckBox ID="chkIncludeSubCategory" runat="server" Text="Include sub-categories" />
    <table>
        <tr>
            <td style="vertical-align:top">Available<asp:TreeView ID="trvAnalysis" runat="server" ShowCheckBoxes="All" /></td>
            <td>
                <asp:Button ID="btnAddSelected" runat="server" Text="Add" OnClick="btnAddSelected_Click" /><br />
                <asp:Button ID="btnRemoveSeleceted" runat="server" Text="Remove" OnClick="btnRemoveSelected_Click" />
            </td>
            <td style="vertical-align:top">Selected<asp:TreeView ID="trvSelectedAnalysis" runat="server" ShowCheckBoxes="All" /></td>
        </tr>
    </table>
    <asp:Button ID="btnSaveTest" runat="server" Text="Save tests" OnClick="btnSaveTest_Click" />
</asp:Content>
