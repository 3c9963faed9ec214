namespace Products.WebPages
{
    public partial class DownloadsPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
