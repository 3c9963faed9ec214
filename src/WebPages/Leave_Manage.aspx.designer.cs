namespace Products.WebPages
{
    public partial class Leave_Manage
    {
        protected global::System.Web.UI.UpdatePanel pnlUpdateEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.UpdatePanel pnlUpdateHalfDay;
        protected global::System.Web.UI.WebControls.CheckBox chbResigned;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDateFrom;
        protected global::System.Web.UI.WebControls.TextBox txtDateResigned;
        protected global::AjaxControlToolkit.CalendarExtender ceDateFrom;
        protected global::System.Web.UI.UpdatePanel pnlDateFrom;
        protected global::System.Web.UI.WebControls.Label lblDateFromVal;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDateToo;
        protected global::System.Web.UI.WebControls.TextBox txtDateEmployed;
        protected global::AjaxControlToolkit.CalendarExtender ceDateTo;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.TextBox txtReferenceCode;
        protected global::System.Web.UI.UpdatePanel pnlUpdateBottomCtrls;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.Button btnGenerateRequest;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Label lblId;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLinkedAttachments;
        protected global::System.Web.UI.WebControls.Panel pnlLinkedAttachments;
        protected global::System.Web.UI.WebControls.Panel pnlFileUploads;
        protected global::System.Web.UI.WebControls.GridView grvStoredFiles;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveApplications;
        protected global::System.Web.UI.WebControls.GridView grvLeaveApplications;
    }
}
