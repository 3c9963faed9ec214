namespace Products.WebPages
{
    public partial class ErrorPage
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.UpdatePanel pnlUpdateErrorDetails;
        protected global::System.Web.UI.WebControls.Label lblErrorDetails;
    }
}
