namespace Products.WebPages
{
    public partial class Leave_AddLeaveType
    {
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveType;
        protected global::System.Web.UI.WebControls.TextBox txtLeaveType;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDescription;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.RadioButtonList radlstleaveParameters;
        protected global::System.Web.UI.UpdatePanel pnlUpdateAfterDuration;
        protected global::System.Web.UI.WebControls.Panel pnlExpires;
        protected global::System.Web.UI.WebControls.TextBox txtAfterDuration;
        protected global::System.Web.UI.WebControls.Panel pnlCycle;
        protected global::System.Web.UI.WebControls.TextBox txtCycleDuration;
        protected global::System.Web.UI.WebControls.Panel pnlAllocatedDays;
        protected global::System.Web.UI.WebControls.TextBox txtAllocatedDays;
        protected global::System.Web.UI.UpdatePanel pnlUpdateIsActive;
        protected global::System.Web.UI.WebControls.CheckBox chkIsActive;
        protected global::System.Web.UI.UpdatePanel pnlUpdateBottomCtrls;
        protected global::System.Web.UI.WebControls.Label lblId;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.UpdatePanel pnlUpdateMessage;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveTypes;
        protected global::System.Web.UI.WebControls.GridView grvLeaveTypes;
    }
}
