/*
 * Runs a web form for entering and editing sample item records and for linking analysis test
 * groups to them. On the first request it checks for a logged-in user, fills the drop-downs and
 * binds the grid; on postback it relies on view state to keep those contents. Saving copies the
 * form into the shared `_itemDetail` object and calls `UpdateInsertRetrieveRecord` with flag 'I'
 * or 'U', depending on the save button's caption. Picking a grid row switches that caption to
 * update mode, loads the record into the form, stores its id in `lblId` and view state, and builds
 * two tree views of available and selected tests. The add, remove and save-test buttons pass
 * checked nodes between the trees and write links through `_iR`, and every handler sends
 * exceptions to the error page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Products.BusinessObjects;

namespace Products.WebPages
{
    /// <summary>
    /// Holds no state between requests except what sits in view state, session or the controls
    /// themselves, because ASP.NET creates a new page instance, with new business objects, for each
    /// request.
    /// </summary>
    public class ItemDetail : System.Web.UI.Page
    {
        /// <summary>
        /// Each protected control field is wired to the markup by matching ID, so renaming one here
        /// or in the .aspx breaks that binding.
        /// </summary>
        protected UpdatePanel UpdatePanel19;
        protected GridView grvTests;
        protected UpdatePanel UpdatePanel5;
        protected TextBox txtProdDesc;
        protected UpdatePanel UpdatePanel4;
        protected TextBox txtClientSampID;
        protected UpdatePanel UpdatePanel7;
        protected TextBox txtSamplingMethod;
        protected UpdatePanel UpdatePanel8;
        protected TextBox txtSampleNo;
        protected UpdatePanel UpdatePanel9;
        protected TextBox txtBatchCode;
        protected Label label;
        protected TextBox txtBarcode;
        protected UpdatePanel UpdatePanel10;
        protected DropDownList cmbSampCondition;
        protected UpdatePanel UpdatePanel11;
        protected TextBox txtTemp;
        protected UpdatePanel UpdatePanel12;
        protected TextBox txtTestDate;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected UpdatePanel UpdatePanel13;
        protected TextBox txtProdDate;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender2;
        protected UpdatePanel UpdatePanel14;
        protected TextBox txtSellByDate;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender3;
        protected UpdatePanel UpdatePanel15;
        protected TextBox txtBestBefore;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender4;
        protected UpdatePanel UpdatePanel24;
        protected TextBox txtUseByDate;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender5;
        protected UpdatePanel UpdatePanel2;
        protected TextBox txtDateRecieved;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender6;
        protected UpdatePanel UpdatePanel6;
        protected TextBox txtSamplingDate;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender7;
        protected UpdatePanel UpdatePanel23;
        protected DropDownList cmbSpec;
        protected UpdatePanel UpdatePanel16;
        protected DropDownList cmbTypeOfSample;
        protected UpdatePanel UpdatePanel20;
        protected DropDownList cmbPriority;
        protected UpdatePanel UpdatePanel21;
        protected DropDownList cmbType;
        protected UpdatePanel UpdatePanel17;
        protected LinkButton lbtnProduct;
        protected UpdatePanel UpdatePanel18;
        protected CheckBox chbActive;
        protected CheckBox CheckBox1;
        protected UpdatePanel UpdatePanel1;
        protected Label lblId;
        protected UpdatePanel pnlUpdateBottomCtrls;
        protected Button btnSave;
        protected Button btnClear;
        protected Button btnRemove;
        protected DropDownList ddlLaboratory;
        protected TreeView trvAnalysis;
        protected CheckBox chkIncludeSubCategory;
        protected Button btnAddSelected;
        protected Button btnRemoveSeleceted;
        protected TreeView trvSelectedAnalysis;
        protected Button btnSaveTest;

        /// <summary>
        /// Kept in ViewState so the selected row's id survives postbacks; Convert.ToInt32 turns a
        /// missing entry into 0, so it reads 0 until grvTests_RowCommand sets it.
        /// </summary>
        private int itemid { get { return Convert.ToInt32(ViewState["itemid"]); } set { ViewState["itemid"] = value; } }

        /// <summary>
        /// Fully qualified because the page class shares the simple name ItemDetail; one instance
        /// serves as both the lookup source for lists and the record being saved.
        /// </summary>
        Products.BusinessObjects.ItemDetail _itemDetail = new Products.BusinessObjects.ItemDetail();
        /// <summary>
        /// Reused across loop iterations in the remove and save-test handlers, which reset its Id
        /// to 0 before each use.
        /// </summary>
        Item_AnalysisGroup_Relation _iR = new Item_AnalysisGroup_Relation();
        /// <summary>
        /// Setup runs only on the first GET; on postbacks the grid and drop-downs keep their items
        /// from view state, so rebinding them here would lose the user's selection.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!Page.IsPostBack)
                {
                    if (Session["User"] == null)
                    {
                        // Passing false skips Response.End, so no ThreadAbortException is raised,
                        // but the page keeps running, which is why the return follows.
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                        return;
                    }

                    PopulateDropDowns();
                    LoadTests();
                }
                else
                {

                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Newlines become spaces so the message stays on one line in the query string; false lets
        /// the calling catch block finish normally instead of aborting the thread.
        /// </summary>
        void ExceptionRedirect(Exception ex)
        {
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

        /// <summary>
        /// Called on first load and again after each save, so newly inserted or updated rows show
        /// up in the grid.
        /// </summary>
        private void LoadTests()
        {
            try
            {
                DataTable dt = _itemDetail.GetAllTests();
                grvTests.DataSource = dt;
                grvTests.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Binds the same grid to GetItemDetails instead of GetAllTests, replacing whatever
        /// LoadTests bound.
        /// </summary>
        private void LoadDetails()
        {
            DataTable dt = _itemDetail.GetItemDetails();
            grvTests.DataSource = dt;
            grvTests.DataBind();
        }
        /// <summary>
        /// These lists must be bound before LoadTestDetails sets SelectedValue on them, since a
        /// bound DropDownList throws when given a value that is not among its items.
        /// </summary>
        private void PopulateDropDowns()
        {
            PopulateCondition();
            PopulatePriority();
            PopulateSampleType();
            PopulateType();
            PopulateSpecification();
            PopulateSpecification();
            PopulateLab();
        }

        /// <summary>
        /// With only DataTextField set, each ListItem's Value falls back to its Text, so
        /// SelectedValue and the Text property both give the Name column.
        /// </summary>
        private void PopulateType()
        {
            cmbType.DataSource = _itemDetail.LoadType();
            cmbType.DataTextField = "Name";
            cmbType.DataTextField = "Name";
            cmbType.DataBind();
        }

        /// <summary>
        /// Unlike the other lists, values come from the ID column, so cmbSampCondition.Text in
        /// btnSave_Click yields an ID, and LoadTestDetails needs SampleCondition to hold an ID for
        /// SelectedValue to match.
        /// </summary>
        private void PopulateCondition()
        {
            cmbSampCondition.DataSource = _itemDetail.LoadCondition();
            cmbSampCondition.DataTextField = "Name";
            cmbSampCondition.DataValueField = "ID";
            cmbSampCondition.DataBind();
        }
        /// <summary>
        /// Value falls back to Name, so cmbPriority.Text saves the name and LoadTestDetails matches
        /// SamplePriority by name.
        /// </summary>
        private void PopulatePriority()
        {
            cmbPriority.DataSource = _itemDetail.LoadPriority();
            cmbPriority.DataTextField = "Name";
            cmbPriority.DataTextField = "Name";
            cmbPriority.DataBind();
        }
        /// <summary>
        /// Value falls back to Name, so the sample type is saved and reselected by its name.
        /// </summary>
        private void PopulateSampleType()
        {
            cmbTypeOfSample.DataSource = _itemDetail.LoadSampleType();
            cmbTypeOfSample.DataTextField = "Name";
            cmbTypeOfSample.DataTextField = "Name";
            cmbTypeOfSample.DataBind();
        }
        /// <summary>
        /// Value falls back to Name, so SpecRule is saved and reselected by its name.
        /// </summary>
        private void PopulateSpecification()
        {
            cmbSpec.DataSource = _itemDetail.LoadSpec();
            cmbSpec.DataTextField = "Name";
            cmbSpec.DataTextField = "Name";
            cmbSpec.DataBind();
        }
        /// <summary>
        /// LoadSelectedTests converts SelectedValue to an int lab id; after the first bind the
        /// first lab is selected by default.
        /// </summary>
        private void PopulateLab()
        {
            ddlLaboratory.DataSource = _itemDetail.LoadLab();
            ddlLaboratory.DataTextField = "Lab";
            ddlLaboratory.DataValueField = "ID";
            ddlLaboratory.DataBind();
        }
        /// <summary>
        /// The button caption picks the mode: "Save" inserts with a generated code, and "Save
        /// Update" updates the row in lblId. Every date box goes through ParseExact with
        /// "dd/MM/yyyy" and the invariant culture, so an empty or differently shaped entry throws a
        /// FormatException and the handler redirects to the error page before
        /// UpdateInsertRetrieveRecord is reached.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (btnSave.Text == "Save")
                {
                    // The generated code is built from the test-date text and stored as both LabNo
                    // and SampleId.
                    string code = _itemDetail.CreateSampleCode(txtTestDate.Text.Trim());
                    _itemDetail.RequestId = 0;
                    _itemDetail.LabNo = code;
                    _itemDetail.Status = 0;
                    int ItemId = _itemDetail.GetLastItemId();
                    _itemDetail.SampleId = code;
                    _itemDetail.BatchCode = txtBatchCode.Text.Trim();
                    _itemDetail.NoSamples = txtSampleNo.Text.ToString();
                    _itemDetail.TestDate = DateTime.ParseExact(txtTestDate.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.SellByDate = DateTime.ParseExact(txtSellByDate.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.ProductionDate = DateTime.ParseExact(txtProdDate.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.UseByDate = DateTime.ParseExact(txtUseByDate.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    // DropDownList.Text returns SelectedValue, so this stores the condition's ID,
                    // not its name.
                    _itemDetail.SampleCondition = cmbSampCondition.Text;
                    _itemDetail.DateRecieved = DateTime.ParseExact(txtDateRecieved.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    // If the session has expired, ToString on the null entry throws and the error
                    // page is shown.
                    _itemDetail.RecievedBy = Session["User"].ToString().Trim();
                    _itemDetail.Modifier = _itemDetail.GetUser(Session["User"].ToString().Trim());
                    _itemDetail.Desc = txtProdDesc.Text.Trim();
                    _itemDetail.ScheduledBy = Session["User"].ToString().Trim();
                    _itemDetail.ClientsampleId = txtClientSampID.Text.Trim();
                    _itemDetail.SampleType = cmbTypeOfSample.Text;
                    _itemDetail.SamplePriority = cmbPriority.Text;
                    _itemDetail.SamplingDate = DateTime.ParseExact(txtSamplingDate.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.Temperature = txtTemp.Text.Trim();
                    _itemDetail.BestBeforeDate = DateTime.ParseExact(txtBestBefore.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.Barcode = txtBarcode.Text.Trim();
                    _itemDetail.SpecRule = cmbSpec.Text;
                    _itemDetail.LoggedBy = Session["User"].ToString().Trim();
                    // Flag selects the operation in UpdateInsertRetrieveRecord: 'I' here, 'U' in
                    // the update branch.
                    _itemDetail.Flag = 'I';
                    _itemDetail.UpdateInsertRetrieveRecord();
                    // Resets the caption to "Save", so the next click inserts again.
                    ClearFields();
                }
                else if (btnSave.Text == "Save Update")
                {
                    // lblId is set only by LoadTestDetails; if it is empty, Convert.ToInt32("")
                    // throws a FormatException and the update never runs.
                    _itemDetail.ItemId = Convert.ToInt32(lblId.Text.ToString().Trim());
                    _itemDetail.RequestId = 0;
                    _itemDetail.LabNo = "";
                    _itemDetail.Status = 0;
                    // In update mode SampleId is taken from the client sample ID box and LabNo is
                    // blank, unlike the insert branch, which uses the generated code for both.
                    _itemDetail.SampleId = txtClientSampID.Text.Trim();
                    _itemDetail.BatchCode = txtBatchCode.Text.Trim();
                    _itemDetail.NoSamples = txtSampleNo.Text.ToString();
                    _itemDetail.TestDate = DateTime.ParseExact(txtTestDate.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.SellByDate = DateTime.ParseExact(txtSellByDate.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.ProductionDate = DateTime.ParseExact(txtProdDate.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.UseByDate = DateTime.ParseExact(txtUseByDate.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.SampleCondition = cmbSampCondition.Text;
                    _itemDetail.DateRecieved = DateTime.ParseExact(txtDateRecieved.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.RecievedBy = Session["User"].ToString().Trim();
                    _itemDetail.Modifier = _itemDetail.GetUser(Session["User"].ToString().Trim());
                    _itemDetail.Desc = txtProdDesc.Text.Trim();
                    _itemDetail.ScheduledBy = Session["User"].ToString().Trim();
                    _itemDetail.ClientsampleId = txtClientSampID.Text.Trim();
                    _itemDetail.SampleType = cmbTypeOfSample.Text;
                    _itemDetail.SamplePriority = cmbPriority.Text;
                    _itemDetail.SamplingDate = DateTime.ParseExact(txtSamplingDate.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.Temperature = txtTemp.Text.Trim();
                    _itemDetail.BestBeforeDate = DateTime.ParseExact(txtBestBefore.Text.Trim(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                    _itemDetail.Barcode = txtBarcode.Text.Trim();
                    _itemDetail.SpecRule = cmbSpec.Text;
                    _itemDetail.LoggedBy = Session["User"].ToString().Trim();
                    _itemDetail.Flag = 'U';
                    _itemDetail.UpdateInsertRetrieveRecord();
                    ClearFields();
                }
                // Runs after either branch, so the grid reflects the saved change.
                LoadTests();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// The caption switches to update mode before the command name is checked, so any row
        /// command arms "Save Update". CommandArgument is the row index; for the third visible row
        /// it is "2", and DataKeys[2].Value gives that row's key.
        /// </summary>
        protected void grvTests_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                btnSave.Text = "Save Update";

                if (e.CommandName.Equals("SelectRow"))
                {

                    LoadTestDetails(Convert.ToInt32(grvTests.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString()));
                    // Stored in view state as well as lblId because the remove and save-test
                    // handlers read itemid on later postbacks.
                    itemid = Convert.ToInt32(grvTests.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString());
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// lblId is set before loading so LoadSelectedTests can read it. The fields are filled only
        /// when InitializeById yields an ItemId above 0, and each string property is trimmed via
        /// ToString.
        /// </summary>
        private void LoadTestDetails(int id)
        {
            lblId.Text = id.ToString();

            _itemDetail.InitializeById(id);

            if (_itemDetail.ItemId > 0)
            {
                txtProdDesc.Text = _itemDetail.Desc.ToString().Trim();
                txtClientSampID.Text = _itemDetail.ClientsampleId.ToString().Trim();
                txtSamplingMethod.Text = _itemDetail.SamplingMethod.ToString().Trim();
                txtSampleNo.Text = _itemDetail.NoSamples.ToString().Trim();
                txtBatchCode.Text = _itemDetail.BatchCode.ToString().Trim();
                txtBarcode.Text = _itemDetail.Barcode.ToString().Trim();
                txtTemp.Text = _itemDetail.Temperature.ToString().Trim();
                // In a custom format, "/" is replaced by the current culture's date separator, so
                // a culture that uses "-" would print dashes; Replace puts slashes back so
                // btnSave_Click's invariant ParseExact accepts the text.
                txtTestDate.Text = _itemDetail.TestDate.ToString("dd/MM/yyyy").Replace('-', '/');
                txtProdDate.Text = _itemDetail.ProductionDate.ToString("dd/MM/yyyy").Replace('-', '/');
                txtSellByDate.Text = _itemDetail.SellByDate.ToString("dd/MM/yyyy").Replace('-', '/');
                txtBestBefore.Text = _itemDetail.BestBeforeDate.ToString("dd/MM/yyyy").Replace('-', '/');
                txtUseByDate.Text = _itemDetail.UseByDate.ToString("dd/MM/yyyy").Replace('-', '/');
                txtDateRecieved.Text = _itemDetail.DateRecieved.ToString("dd/MM/yyyy").Replace('-', '/');
                txtSamplingDate.Text = _itemDetail.SamplingDate.ToString("dd/MM/yyyy").Replace('-', '/');
                // These matches rely on how the lists were bound: spec, sample type and priority
                // by name, condition by ID.
                cmbSpec.SelectedValue = _itemDetail.SpecRule;
                cmbTypeOfSample.SelectedValue = _itemDetail.SampleType;
                cmbPriority.SelectedValue = _itemDetail.SamplePriority;
                cmbSampCondition.SelectedValue = _itemDetail.SampleCondition;


                // Rebuilds both trees for the item just loaded, using the lab currently chosen in
                // ddlLaboratory.
                LoadSelectedTests();
            }
        }

        /// <summary>
        /// Fills the selected tree with this item's group codes, then builds the available tree for
        /// the chosen lab from a flat table. Rows with a null ParentId become roots, rows whose
        /// ParentId equals a root's ID become its children, and rows under those become
        /// grandchildren; anything deeper is not shown.
        /// </summary>
        private void LoadSelectedTests()
        {
            try
            {
                trvAnalysis.Nodes.Clear();
                trvSelectedAnalysis.Nodes.Clear();

                int itemID = Convert.ToInt32(lblId.Text);
                DataTable dtSelected = _itemDetail.SelectedTests(itemID);

                //displays tests selected for this item in "trvSelectedAnalysis"
                foreach (DataRow dr in dtSelected.Rows)
                {
                    // The node is given only text, so its Value returns that same code, which the
                    // remove and save-test handlers compare and store.
                    trvSelectedAnalysis.Nodes.Add(new TreeNode(dr["fld_AnalysisGroup_Code"].ToString().Trim()));
                }

                // This depends on PopulateLab having bound ddlLaboratory with integer IDs.
                int labId = Convert.ToInt32(ddlLaboratory.SelectedValue);

                //Loads all available test to "trvAnalysis"
                DataTable dtTest = _itemDetail.GetAvailableTests(labId, itemID);

                // m0 and m1 hold the index of the root and child just added, so grandchildren
                // attach to the right parent through Nodes[m0].ChildNodes[m1].
                int m0 = -1; int m1 = -1;

                // The filter strings are built by concatenating the ID, so each ID must form a
                // valid DataTable expression, such as a number.
                foreach (DataRow dr in dtTest.Select("ParentId IS NULL"))
                {
                    trvAnalysis.Nodes.Add(new TreeNode(dr["GroupName"].ToString().Trim(), dr["GroupCode"].ToString().Trim()));
                    m0++;
                    // Reset per root so child indexing starts at 0 under each new root.
                    m1 = -1;
                    foreach (DataRow drLevel1 in dtTest.Select("ParentId=" + dr["ID"].ToString().Trim()))
                    {
                        trvAnalysis.Nodes[m0].ChildNodes.Add(new TreeNode(drLevel1["GroupName"].ToString().Trim(), drLevel1["GroupCode"].ToString().Trim()));
                        m1++;
                        foreach (DataRow drLevel2 in dtTest.Select("ParentId=" + drLevel1["ID"].ToString().Trim()))
                        {
                            trvAnalysis.Nodes[m0].ChildNodes[m1].ChildNodes.Add(new TreeNode(drLevel2["GroupName"].ToString().Trim(), drLevel2["GroupCode"].ToString().Trim()));
                        }
                    }
                }
            }
            catch (Exception ex) { ExceptionRedirect(ex); }
        }

        /// <summary>
        /// Builds the available tree the same three-level way as LoadSelectedTests, but from
        /// GetAllTests(labId), and leaves trvSelectedAnalysis untouched.
        /// </summary>
        private void Load_Tests(int ItemID, int labId)
        {
            try
            {
                trvAnalysis.Nodes.Clear();

                DataTable dtTest = _itemDetail.GetAllTests(labId);
                int m0 = -1; int m1 = -1;

                foreach (System.Data.DataRow dr in dtTest.Select("ParentId IS NULL"))
                {
                    trvAnalysis.Nodes.Add(new TreeNode(dr["GroupName"].ToString().Trim(), dr["GroupCode"].ToString().Trim()));
                    m0++;
                    m1 = -1;
                    foreach (System.Data.DataRow drLevel1 in dtTest.Select("ParentId=" + dr["ID"].ToString().Trim()))
                    {
                        trvAnalysis.Nodes[m0].ChildNodes.Add(new TreeNode(drLevel1["GroupName"].ToString().Trim(), drLevel1["GroupCode"].ToString().Trim()));
                        m1++;
                        foreach (System.Data.DataRow drLevel2 in dtTest.Select("ParentId=" + drLevel1["ID"].ToString().Trim()))
                        {
                            trvAnalysis.Nodes[m0].ChildNodes[m1].ChildNodes.Add(new TreeNode(drLevel2["GroupName"].ToString().Trim(), drLevel2["GroupCode"].ToString().Trim()));
                        }
                    }
                }
            }
            catch (Exception ex) { ExceptionRedirect(ex); }
        }
        /// <summary>
        /// Resets the inputs and returns the save button to insert mode. It does not touch lblId,
        /// itemid, the test trees or txtSamplingMethod. A SelectedIndex of -1 clears the selection,
        /// so the DropDownList renders its first item as selected.
        /// </summary>
        public void ClearFields()
        {
            txtProdDesc.Text = "";
            txtClientSampID.Text = "";
            txtSampleNo.Text = "";
            txtBarcode.Text = "";
            txtBatchCode.Text = "";
            cmbSampCondition.SelectedIndex = -1;
            txtTemp.Text = "";
            txtTestDate.Text = "";
            txtProdDate.Text = "";
            txtSellByDate.Text = "";
            txtBestBefore.Text = "";
            txtUseByDate.Text = "";
            txtDateRecieved.Text = "";
            txtSamplingDate.Text = "";
            cmbSpec.SelectedIndex = -1;
            cmbTypeOfSample.SelectedIndex = -1;
            cmbPriority.SelectedIndex = -1;
            cmbType.SelectedIndex = -1;
            btnSave.Text = "Save";
        }
        protected void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                ClearFields();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Checks the session on each click because Page_Load checks it only on the first request.
        /// </summary>
        protected void btnAddSelected_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["User"] == null)
                    Response.Redirect("../WebPages/LoginPage.aspx", false);
                else
                    AddSelected(true);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// The new node gets only text, so its Value is the code as well. Checked is set and then
        /// cleared, so the node ends unchecked, which is the state btnSaveTest_Click looks for when
        /// choosing nodes to save.
        /// </summary>
        protected void AddItem(string code, string Name)
        {
            try
            {
                if (trvSelectedAnalysis.Nodes.IndexOf(new TreeNode(Name, code)) < 0)
                {
                    TreeNode test = new TreeNode(code);
                    test.Checked = true;
                    trvSelectedAnalysis.Nodes.Add(test);
                    test.Checked = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Clears the selected tree and rebuilds it from the checks in the available tree. With
        /// include true, a checked root adds every child, each marked checked, plus the
        /// grandchildren of checked children, then the root. Otherwise a root is added only if
        /// checked, and only checked children are added along with all their grandchildren. For
        /// example, root R checked with unchecked child C1 and checked child C2 holding H adds C1,
        /// H, C2, R in that order.
        /// </summary>
        private void AddSelected(bool include)
        {
            int m0 = -1; int m1 = -1;
            trvSelectedAnalysis.Nodes.Clear();

            foreach (TreeNode dr in trvAnalysis.Nodes)// top level nodes
            {
                m0++;
                m1 = -1;
                if (dr.Checked && include)
                {
                    foreach (TreeNode drLevel1 in trvAnalysis.Nodes[m0].ChildNodes)//level 1
                    {
                        m1++;
                        if (drLevel1.Checked)
                        {
                            foreach (TreeNode dr2 in trvAnalysis.Nodes[m0].ChildNodes[m1].ChildNodes)//level 2
                            {
                                _iR.Id = 0;
                                AddItem(dr2.Value.ToString().Trim(), dr2.Text.Trim());
                            }
                        }
                        // Marking each child checked makes a later pass, such as the remove
                        // handler, treat it as chosen.
                        drLevel1.Checked = true;
                        AddItem(drLevel1.Value.ToString().Trim(), drLevel1.Text.Trim());
                    }
                    AddItem(dr.Value.ToString().Trim(), dr.Text.Trim());
                }
                else
                {
                    if (dr.Checked)
                        AddItem(dr.Value.ToString().Trim(), dr.Text.Trim());
                    foreach (TreeNode drLevel1 in trvAnalysis.Nodes[m0].ChildNodes)//level 1
                    {
                        m1++;
                        if (drLevel1.Checked)
                        {
                            foreach (TreeNode dr2 in trvAnalysis.Nodes[m0].ChildNodes[m1].ChildNodes)//level 2
                            {
                                AddItem(dr2.Value.ToString().Trim(), dr2.Text.Trim());
                                dr2.Checked = true;
                            }
                            AddItem(drLevel1.Value.ToString().Trim(), drLevel1.Text.Trim());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each checked node in the selected tree, it unchecks every available-tree node at any
        /// depth with the same code, then deletes the stored link between itemid and that code's
        /// group. Finally it rebuilds the selected tree from the remaining checks.
        /// </summary>
        protected void btnRemoveSelected_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["User"] == null)
                {
                    Response.Redirect("../WebPages/LoginPage.aspx", false);
                    return;
                }

                int M0, m;

                foreach (TreeNode dr in trvSelectedAnalysis.Nodes)
                {
                    if (dr.Checked == true)
                    {
                        // Both indexes restart for each selected node because the whole available
                        // tree is walked again.
                        M0 = -1; m = -1;
                        foreach (TreeNode drTop in trvAnalysis.Nodes)// top level nodes
                        {
                            M0++;
                            m = -1;

                            // Both sides are upper-cased and trimmed, so "ab " and "AB" count as
                            // the same code.
                            if (drTop.Checked == true && drTop.Value.ToString().ToUpper().Trim() == dr.Value.ToString().ToUpper().Trim())
                            { drTop.Checked = false; }// i.e a top level test is be unchecked for the sample

                            foreach (TreeNode drLevel1 in trvAnalysis.Nodes[M0].ChildNodes)//level 1
                            {
                                m++;
                                if (drLevel1.Checked == true && drLevel1.Value.ToString().ToUpper().Trim() == dr.Value.ToString().ToUpper().Trim())
                                { drLevel1.Checked = false; }

                                foreach (TreeNode drLevel2 in trvAnalysis.Nodes[M0].ChildNodes[m].ChildNodes)//level 2
                                {
                                    if (drLevel2.Checked == true && drLevel2.Value.ToString().ToUpper().Trim() == dr.Value.ToString().ToUpper().Trim())
                                    { drLevel2.Checked = false; }
                                }
                            }
                        }
                        // This inner pass runs once for every checked node in the selected tree
                        // and deletes the link for each group it finds.
                        foreach (TreeNode p in trvSelectedAnalysis.Nodes)
                        {
                            _iR.Id = 0;
                            if (p.Checked)
                            {
                                _iR.QA = dr.Value.Trim();
                                int GroupId = _iR.GetGroupId(_iR.QA);
                                _iR.GroupId = GroupId;
                                // itemid comes from view state, so it is 0 if no grid row has been
                                // selected in this page's lifetime.
                                _iR.DeleteLinkedTest(itemid, GroupId);
                            }
                        }
                    }
                }
                // Passing false means a still-checked root adds only its checked children, so
                // codes that were just unchecked do not come back.
                AddSelected(false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Runs only when the session holds a CurrentUser entry, while the names recorded come from
        /// the User entry. Each unchecked node in the selected tree is resolved to a group id,
        /// inserted with flag 'I', and then passed with its text to Insert_Test.
        /// </summary>
        protected void btnSaveTest_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    _iR.ItemID = itemid;

                    foreach (TreeNode p in trvSelectedAnalysis.Nodes)
                    {
                        // Reset on every iteration so each node starts from Id 0 rather than the
                        // value left by the previous insert.
                        _iR.Id = 0;
                        if (!p.Checked)
                        {
                            _iR.QA = p.Value.Trim();

                            _iR.CreatedBy = Session["User"].ToString().Trim();
                            _iR.BatchedBy = Session["User"].ToString().Trim();
                            int GroupId = _iR.GetGroupId(_iR.QA);
                            _iR.GroupId = GroupId;
                            _iR.Flag = 'I';
                            _iR.UpdateInsertRetrieveRecord();
                            _iR.Insert_Test(p.Text,_iR.ItemID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void lbtnProduct_Click(object sender, EventArgs e)
        {
            try
            {
                // false lets the response finish without a ThreadAbortException, so the catch
                // below is not triggered by the redirect itself.
                Response.Redirect("../WebPages/HomePage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
    }
}
