namespace Products.WebPages
{
    public partial class leave_AssignEmployeeGroup
    {
        protected global::System.Web.UI.UpdatePanel pnlUpdateAvailableEmployees;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.CheckBox chbSelectAllAvailable;
        protected global::System.Web.UI.WebControls.TreeView trvAvailable;
        protected global::System.Web.UI.UpdatePanel pnlUpdateButtons;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.UpdatePanel pnlUpdateEmpGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpGroup;
        protected global::System.Web.UI.UpdatePanel pnlUpdateAssignedEmployees;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.CheckBox chbSelectAllAssigned;
        protected global::System.Web.UI.WebControls.TreeView trvSeleted;
    }
}
