namespace Products.WebPages
{
    public partial class Dashboard
    {
        protected global::System.Web.UI.WebControls.Label lblSampleCount;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.ListView lvSamples;
        protected global::System.Web.UI.WebControls.Label lblNoRequests;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.WebControls.ListView lvRequests;
        protected global::System.Web.UI.WebControls.Label lblAnalysis;
        protected global::System.Web.UI.UpdatePanel UpdatePanel3;
        protected global::System.Web.UI.WebControls.ListView lvTopAnalysis;
    }
}
