namespace Products.WebPages
{
    public partial class taldarenCalendar
    {
        protected global::System.Web.UI.UpdatePanel pnlUpdateMainTabContainer;
        protected global::AjaxControlToolkit.TabContainer tabCalendarContainer;
        protected global::AjaxControlToolkit.TabPanel tabDayPanel;
        protected global::AjaxControlToolkit.TabPanel tabMonthPanel;
        protected global::AjaxControlToolkit.TabPanel tabYearPanel;
        protected global::System.Web.UI.UpdatePanel pnlUpdateNewRecord;
        protected global::System.Web.UI.WebControls.Button btnNewRecord;
    }
}
