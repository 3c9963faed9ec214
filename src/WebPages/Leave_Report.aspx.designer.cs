namespace Products.WebPages
{
    public partial class Leave_Report
    {
        protected global::System.Web.UI.UpdatePanel pnlUpdateReportType;

        protected global::System.Web.UI.WebControls.DropDownList ddlReportType;

        protected global::System.Web.UI.UpdatePanel pnlUpdateDateToo;

        protected global::System.Web.UI.WebControls.Panel pnlDateToo;

        protected global::System.Web.UI.WebControls.TextBox txtDateToo;

        protected global::AjaxControlToolkit.CalendarExtender ceDateToo;

        protected global::System.Web.UI.UpdatePanel pnlUpdateGenerate;

        protected global::System.Web.UI.WebControls.Button btnGenerate;

        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveReport;

        protected global::System.Web.UI.WebControls.GridView grvLeaveReport;

        protected global::System.Web.UI.WebControls.Button btnExportToExcel;
    }
}
