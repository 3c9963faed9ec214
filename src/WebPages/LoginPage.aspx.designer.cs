namespace Products.WebPages
{
    public partial class LoginPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager MainScriptManager;
        protected global::System.Web.UI.UpdatePanel pnlUpdateUserName;
        protected global::System.Web.UI.WebControls.TextBox txtUserName;
        protected global::System.Web.UI.UpdatePanel pnlUpdatePassword;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.UpdatePanel pnlUpdateButtons;
        protected global::System.Web.UI.WebControls.Button btnLogin;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
