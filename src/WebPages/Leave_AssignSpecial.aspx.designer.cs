namespace Products.WebPages
{
    public partial class Leave_AssignSpecial
    {
        protected global::System.Web.UI.UpdatePanel pnlUpdateAvailableEmployees;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.CheckBox chbSelectAllAvailable;
        protected global::System.Web.UI.WebControls.TreeView trvAvailableEmployees;
        protected global::System.Web.UI.UpdatePanel pnlUpdateButtons;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Button btnAddEmployee;
        protected global::System.Web.UI.WebControls.Button btnRemoveEmployee;
        protected global::System.Web.UI.UpdatePanel pnlUpdateEmpGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlSpecialLeaveTypes;
        protected global::System.Web.UI.UpdatePanel pnlUpdateAssignedEmployees;
        protected global::System.Web.UI.WebControls.Label lblLeaveDaysAllocated;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.CheckBox chbSelectAllAssigned;
        protected global::System.Web.UI.WebControls.TreeView trvAssignedEmployees;
    }
}
