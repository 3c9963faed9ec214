namespace Products.WebPages
{
    public partial class Leave_Requests
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divRequesrDtls;
        protected global::System.Web.UI.UpdatePanel pnlUpdateEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtEmployee;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDays;
        protected global::System.Web.UI.WebControls.TextBox txtDays;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDateFrom;
        protected global::System.Web.UI.WebControls.TextBox txtDateFrom;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDateToo;
        protected global::System.Web.UI.WebControls.TextBox txtDateTo;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveType;
        protected global::System.Web.UI.WebControls.TextBox txtLeaveType;
        protected global::System.Web.UI.UpdatePanel pnlUpdateComment;
        protected global::System.Web.UI.WebControls.TextBox txtComment;
        protected global::System.Web.UI.UpdatePanel pnlUpdateSupervisorCom;
        protected global::System.Web.UI.WebControls.TextBox txtSupervisorCom;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDecision;
        protected global::System.Web.UI.WebControls.DropDownList ddlDecision;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.TextBox txtReferenceCode;
        protected global::System.Web.UI.UpdatePanel pnlUpdateButtonUpdate;
        protected global::System.Web.UI.WebControls.Button btnUpdate;
        protected global::System.Web.UI.WebControls.Label lblId;
        protected global::System.Web.UI.WebControls.Label lblEmployeeId;
        protected global::System.Web.UI.WebControls.Label lblDateCreated;
        protected global::System.Web.UI.WebControls.Button btnShowAttachments;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLinkedAttackments;
        protected global::System.Web.UI.WebControls.Panel pnlLinkedAttachments;
        protected global::System.Web.UI.WebControls.GridView grvStoredFiles;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveRequests;
        protected global::System.Web.UI.WebControls.GridView grvLeaveRequests;
    }
}
