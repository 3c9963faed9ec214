namespace Products.WebPages.FileUploadPages
{
    public partial class FileUpload
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead head2;
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;
        protected global::Products.WebPages.FileUploadPages.UploadProgressBar uploadProgressBar;
    }
}
