namespace Products.WebPages
{
    public partial class Prod_Category
    {
        protected global::System.Web.UI.UpdatePanel CatdescPanel;
        protected global::AjaxControlToolkit.CollapsiblePanelExtender cpxNewCatPanel;
        protected global::System.Web.UI.WebControls.Panel pnlHeader;
        protected global::System.Web.UI.WebControls.Label lblAddProd;
        protected global::System.Web.UI.WebControls.Panel pnlNewProd;
        protected global::System.Web.UI.UpdatePanel pnlUpdateGroupName;
        protected global::System.Web.UI.WebControls.TextBox txtCatName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.TextBox txtCatCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDesc;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::System.Web.UI.WebControls.Label lblId;
        protected global::System.Web.UI.UpdatePanel pnlUpdateBottomCtrls;
        protected global::System.Web.UI.WebControls.Button btnAddCat;
        protected global::System.Web.UI.WebControls.Button btnClearCat;
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveGroups;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.Panel pnlGroup;
        protected global::System.Web.UI.WebControls.GridView grvProdCategories;
    }
}
