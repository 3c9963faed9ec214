namespace Products.WebPages
{
    public partial class TALDARENMaster
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.HtmlControls.HtmlForm myform;
        protected global::AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Dash;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl HR;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Repo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Sear;
        protected global::System.Web.UI.WebControls.LinkButton btnLogOut;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Counter;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphSubMenu;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphMainPan;
    }
}
