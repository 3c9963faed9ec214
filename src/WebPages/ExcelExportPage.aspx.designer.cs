namespace Products.WebPages
{
    public partial class ExcelExportPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
