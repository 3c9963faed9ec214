namespace Products.WebPages
{
    public partial class Leave_AddGroup
    {
        protected global::System.Web.UI.UpdatePanel pnlUpdateGroupName;
        protected global::System.Web.UI.WebControls.TextBox txtGroupName;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDesc;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::System.Web.UI.UpdatePanel pnlUpdateManagers;
        protected global::System.Web.UI.WebControls.DropDownList ddlManagers;
        protected global::System.Web.UI.UpdatePanel pnlUpdateIsActive;
        protected global::System.Web.UI.WebControls.CheckBox chkIsActive;
        protected global::System.Web.UI.UpdatePanel pnlUpdateBottomCtrls;
        protected global::System.Web.UI.WebControls.Label lblId;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.UpdatePanel pnlUpdateMessage;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveGroups;
        protected global::System.Web.UI.WebControls.GridView grvLeaveGroups;
    }
}
