namespace Products.WebPages
{
    public partial class Leave_AssignGroupToType
    {
        protected global::System.Web.UI.UpdatePanel pnlUpdateGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroup;
        protected global::System.Web.UI.UpdatePanel pnlUpdateType;
        protected global::System.Web.UI.WebControls.DropDownList ddlType;
        protected global::System.Web.UI.UpdatePanel pnlUpdateNoDays;
        protected global::System.Web.UI.WebControls.TextBox txtNoDays;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDesc;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::System.Web.UI.UpdatePanel pnlUpdateIsActive;
        protected global::System.Web.UI.WebControls.CheckBox chkIsActive;
        protected global::System.Web.UI.UpdatePanel pnlUpdateBottomCtrls;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Label lblId;
        protected global::System.Web.UI.UpdatePanel pnlUpdateMessage;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveDays;
        protected global::System.Web.UI.WebControls.GridView grvLeaveDays;
    }
}
