namespace Products.WebPages
{
    public partial class AnalysisAdmin
    {
        protected global::System.Web.UI.UpdatePanel pnlUpdateLeaveGroups;
        protected global::System.Web.UI.WebControls.RadioButton radioActive;
        protected global::System.Web.UI.WebControls.RadioButton radioInActive;
        protected global::System.Web.UI.WebControls.RadioButton radioAll;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.UpdatePanel UpdatePanel20;
        protected global::System.Web.UI.WebControls.GridView grvGroups;
        protected global::System.Web.UI.UpdatePanel UpdatePanel19;
        protected global::System.Web.UI.UpdatePanel UpdatePanel3;
        protected global::System.Web.UI.WebControls.TextBox txtGroupName;
        protected global::System.Web.UI.UpdatePanel UpdatePanel5;
        protected global::System.Web.UI.WebControls.TextBox txtGroupCode;
        protected global::System.Web.UI.UpdatePanel UpdatePanel4;
        protected global::System.Web.UI.WebControls.TextBox txtLeadTime;
        protected global::System.Web.UI.WebControls.TextBox txtProdTime;
        protected global::System.Web.UI.UpdatePanel UpdatePanel7;
        protected global::System.Web.UI.WebControls.TextBox txtCapacity;
        protected global::System.Web.UI.UpdatePanel UpdatePanel8;
        protected global::System.Web.UI.WebControls.TextBox txtShortDesc;
        protected global::System.Web.UI.UpdatePanel UpdatePanel9;
        protected global::System.Web.UI.WebControls.TextBox txtCategory;
        protected global::System.Web.UI.UpdatePanel UpdatePanel10;
        protected global::System.Web.UI.WebControls.TextBox txtMethod;
        protected global::System.Web.UI.UpdatePanel UpdatePanel11;
        protected global::System.Web.UI.WebControls.TextBox txtSequence;
        protected global::System.Web.UI.UpdatePanel UpdatePanel12;
        protected global::System.Web.UI.WebControls.DropDownList ddlDept;
        protected global::System.Web.UI.UpdatePanel UpdatePanel13;
        protected global::System.Web.UI.WebControls.TextBox txtDesc;
        protected global::System.Web.UI.UpdatePanel UpdatePanel14;
        protected global::System.Web.UI.WebControls.TextBox txtWeight;
        protected global::System.Web.UI.UpdatePanel UpdatePanel15;
        protected global::System.Web.UI.WebControls.TextBox txtQAcode;
        protected global::System.Web.UI.UpdatePanel UpdatePanel17;
        protected global::System.Web.UI.WebControls.CheckBox chkStart;
        protected global::System.Web.UI.UpdatePanel UpdatePanel18;
        protected global::System.Web.UI.WebControls.CheckBox chbActive;
        protected global::System.Web.UI.WebControls.CheckBox CheckBox1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblId;
        protected global::System.Web.UI.UpdatePanel pnlUpdateBottomCtrls;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCustom;
        protected global::System.Web.UI.WebControls.Button btnRemove;
    }
}
