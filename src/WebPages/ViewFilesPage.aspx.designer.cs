namespace Products.WebPages
{
    public partial class ViewFilesPage
    {
        protected global::System.Web.UI.WebControls.Panel pnlHeader;
        protected global::System.Web.UI.WebControls.Panel pnlNewLoc;
        protected global::System.Web.UI.WebControls.GridView grvDownloads;
    }
}
