namespace Products.WebPages
{
    public partial class AnalysisGroup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
