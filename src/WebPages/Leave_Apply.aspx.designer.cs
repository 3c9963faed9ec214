namespace Products.WebPages
{
    public partial class Leave_Apply
    {
        protected global::System.Web.UI.UpdatePanel pnlUpdateEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDays;
        protected global::System.Web.UI.WebControls.TextBox txtDays;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.WebControls.Label lblDaysVal;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDateFrom;
        protected global::System.Web.UI.WebControls.TextBox txtDateFrom;
        protected global::AjaxControlToolkit.CalendarExtender ceDateFrom;
        protected global::System.Web.UI.UpdatePanel pnlDateFrom;
        protected global::System.Web.UI.WebControls.Label lblDateFromVal;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDateToo;
        protected global::System.Web.UI.WebControls.TextBox txtDateTo;
        protected global::AjaxControlToolkit.CalendarExtender ceDateTo;
        protected global::System.Web.UI.UpdatePanel pnlUpdateType;
        protected global::System.Web.UI.WebControls.DropDownList ddlType;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDaysCalculation;
        protected global::System.Web.UI.WebControls.Label lblDaysCalculation;
        protected global::System.Web.UI.UpdatePanel pnlUpdateHalfDay;
        protected global::System.Web.UI.WebControls.CheckBox chbHalfDay;
        protected global::System.Web.UI.UpdatePanel pnlUpdateComment;
        protected global::System.Web.UI.WebControls.TextBox txtComment;
        protected global::System.Web.UI.UpdatePanel pnlUpdateIsActive;
        protected global::System.Web.UI.WebControls.CheckBox chkIsActive;
        protected global::System.Web.UI.UpdatePanel pnlUpdateUnpaid;
        protected global::System.Web.UI.WebControls.Panel pnlUnpaid;
        protected global::System.Web.UI.WebControls.Label lblUnpaidDays;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeavePeriod;
        protected global::System.Web.UI.WebControls.Panel pnlLeavePeriod;
        protected global::System.Web.UI.WebControls.Label lblLeavePeriod;
        protected global::System.Web.UI.UpdatePanel pnlUpdateSupervisorSection;
        protected global::System.Web.UI.WebControls.Panel pnlSupervisorSection;
        protected global::System.Web.UI.WebControls.TextBox txtSupervisorName;
        protected global::System.Web.UI.WebControls.TextBox txtSupervisorComment;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.TextBox txtReferenceCode;
        protected global::System.Web.UI.UpdatePanel pnlUpdateBottomCtrls;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.Button btnGenerateRequest;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnRecall;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Label lblId;
        protected global::System.Web.UI.WebControls.Button btnShowAttachments;
        protected global::System.Web.UI.WebControls.CheckBox ckCancel;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLinkedAttachments;
        protected global::System.Web.UI.WebControls.Panel pnlLinkedAttachments;
        protected global::System.Web.UI.WebControls.Panel pnlFileUploads;
        protected global::System.Web.UI.WebControls.GridView grvStoredFiles;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveApplications;
        protected global::System.Web.UI.WebControls.GridView grvLeaveApplications;
    }
}
