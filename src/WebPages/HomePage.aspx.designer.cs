namespace Products.WebPages
{
    public partial class HomePage
    {
        protected global::System.Web.UI.UpdatePanel CatdescPanel;
        protected global::AjaxControlToolkit.CollapsiblePanelExtender cpxNewCatPanel;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label lblNewProduct;
        protected global::System.Web.UI.WebControls.Panel pnlNewProd;
        protected global::System.Web.UI.UpdatePanel UpdatePanel5;
        protected global::System.Web.UI.WebControls.DropDownList cmbLocation;
        protected global::System.Web.UI.WebControls.Label lblLoc;
        protected global::System.Web.UI.UpdatePanel UpdatePanel8;
        protected global::System.Web.UI.WebControls.DropDownList cmbHierchy;
        protected global::System.Web.UI.WebControls.Label lblHier;
        protected global::System.Web.UI.UpdatePanel UpdatePanel6;
        protected global::System.Web.UI.WebControls.DropDownList cmbDefinition;
        protected global::System.Web.UI.WebControls.Label lblDef;
        protected global::System.Web.UI.UpdatePanel UpdatePanel7;
        protected global::System.Web.UI.WebControls.DropDownList cmbSpec;
        protected global::System.Web.UI.WebControls.Label lblSpec;
        protected global::System.Web.UI.UpdatePanel UpdatePanel10;
        protected global::System.Web.UI.WebControls.DropDownList cmbSupplier;
        protected global::System.Web.UI.WebControls.Label lblSup;
        protected global::System.Web.UI.UpdatePanel pnlUpdateGroupName;
        protected global::System.Web.UI.WebControls.TextBox txtSku;
        protected global::System.Web.UI.WebControls.Label lblSku;
        protected global::System.Web.UI.WebControls.CompareValidator CompareValidator1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel3;
        protected global::System.Web.UI.WebControls.TextBox txtProductName;
        protected global::System.Web.UI.WebControls.Label lblName;
        protected global::System.Web.UI.UpdatePanel UpdatePanel4;
        protected global::System.Web.UI.WebControls.TextBox txtProductCode;
        protected global::System.Web.UI.WebControls.Label lblCode;
        protected global::System.Web.UI.UpdatePanel pnlUpdateDesc;
        protected global::System.Web.UI.WebControls.TextBox txtProductDesc;
        protected global::System.Web.UI.UpdatePanel UpdatePanel9;
        protected global::System.Web.UI.WebControls.TextBox txtQuantity;
        protected global::System.Web.UI.WebControls.Label lblQua;
        protected global::System.Web.UI.WebControls.CompareValidator CompareValidator2;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.WebControls.DropDownList ddlType;
        protected global::System.Web.UI.WebControls.Label lblType;
        protected global::System.Web.UI.WebControls.Label mainId;
        protected global::System.Web.UI.WebControls.Label lblHierachyId;
        protected global::System.Web.UI.WebControls.Label lblSupplierId;
        protected global::System.Web.UI.UpdatePanel pnlUpdateBottomCtrls;
        protected global::System.Web.UI.WebControls.Button btnAddCat;
        protected global::System.Web.UI.WebControls.Button btnClearCat;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.ListView lvProducts;
    }
}
