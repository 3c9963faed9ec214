namespace Products.WebPages
{
    public partial class Prod_Hierarchy
    {
        protected global::System.Web.UI.UpdatePanel CatdescPanel;
        protected global::AjaxControlToolkit.CollapsiblePanelExtender cpxNewCatPanel;
        protected global::System.Web.UI.WebControls.Panel pnlHeader;
        protected global::System.Web.UI.WebControls.Label lblAddProd;
        protected global::System.Web.UI.WebControls.Panel pnlNewProd;
        protected global::System.Web.UI.UpdatePanel pnlUpdateGroupName;
        protected global::System.Web.UI.WebControls.TextBox txtHierarchyName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.TextBox txtHierarchyCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDesc;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::System.Web.UI.WebControls.Label lblId;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.WebControls.DropDownList cmbLevel;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.UpdatePanel UpdatePanel3;
        protected global::System.Web.UI.WebControls.DropDownList cmbParent;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected global::System.Web.UI.UpdatePanel pnlUpdateBottomCtrls;
        protected global::System.Web.UI.WebControls.Button btnAddHierarchy;
        protected global::System.Web.UI.WebControls.Button btnClearHierachy;
        protected global::System.Web.UI.UpdatePanel pnlUpdateEmpGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpGroup;
        protected global::System.Web.UI.UpdatePanel pnlUpdateAssignedEmployees;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.CheckBox chbSelectAllAssigned;
        protected global::System.Web.UI.WebControls.TreeView trvHierarchy;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveGroups;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.Panel pnlGroup;
        protected global::System.Web.UI.WebControls.GridView grvHierarchy;
    }
}
