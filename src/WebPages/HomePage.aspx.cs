/*
 * Lets a signed-in user list the products of one hierarchy and add or edit them. The hierarchy
 * comes from the HierarchyId query string, and nearly every handler rebinds lvProducts through
 * LoadAllProducts with it. The top form serves both adding and editing. The caption of btnAddCat
 * ("Add" or "Save Update") is the mode that btnSave_Click branches on, and hidden labels (mainId,
 * lblHierachyId, lblSupplierId) carry ids from a list click to the save. Rows can also be edited
 * inline in the ListView and saved through lvProducts_ItemUpdating. Most handlers send errors to
 * ErrorPage.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;
using Products.BusinessObjects;
using Products.BusinessLogic;
using Products.DataLayer;

namespace Products.WebPages
{
    public partial class HomePage : System.Web.UI.Page
    {
        #region Variables
        /// <summary>
        /// A new page object, and so a new Product, is created on every request. Values loaded into
        /// it on one postback are gone by the next, so btnSave_Click copies every field from the
        /// form again.
        /// </summary>
        Product _prod = new Product();
        CalendarClass _cal = new CalendarClass();
        csForum _cf = new csForum();
        csDashBoard _cdb = new csDashBoard();
        Products.DataLayer.csUtilities _util = new Products.DataLayer.csUtilities();
        /// <summary>
        /// _spec and _his are used only to fill the specification and location lists.
        /// </summary>
        Specification _spec = new Specification();
        History _his = new History();
        #endregion Variables

        #region ProductTaldaren
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Lists, placeholders and the product list are built only on the first request.
                // View state keeps them across postbacks, and rebuilding here would duplicate the
                // items added by Populate_ProductType.
                if (!this.Page.IsPostBack)
                {
                    if (Session["User"] == null)
                    {
                        // Redirect with false does not end the response, so this return is what
                        // stops the page from loading data for a visitor with no session user.
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                        return;
                    }
                    PopulateDropdownLists();
                    // Without a HierarchyId the list stays unbound on first load.
                    if (this.Request.QueryString["HierarchyId"] != null)
                    {
                        LoadAllProducts(this.Request.QueryString["HierarchyId"].ToString().Trim());
                    }
                    Populate_ProductType();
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
        /// Fills the add form's type list. The placeholder is inserted at index 0 after the two
        /// real items, giving the order Please select.., Product, Component. ValidateFields rejects
        /// that placeholder by its index.
        /// </summary>
        private void Populate_ProductType()
        {
            try
            {
                ddlType.Items.Add(new ListItem("Product", "P"));
                ddlType.Items.Add(new ListItem("Component", "C"));
                ddlType.Items.Insert(0, new ListItem("Please select..", "-1"));
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        private void Populate_ProductTypeItem()
        {
            try
            {
                // EditItem exists only after the ListView is bound with an EditIndex set, so this
                // must run after LoadAllProducts in lvProducts_ItemEditing. The list is cleared
                // first so that repeated calls do not stack duplicate entries.
                DropDownList ddlProdType = (DropDownList)lvProducts.EditItem.FindControl("ddlType");
                ddlProdType.Items.Clear();
                ddlProdType.Items.Add(new ListItem("Product", "P"));
                ddlProdType.Items.Add(new ListItem("Component", "C"));
                ddlProdType.Items.Insert(0, new ListItem("Please select..", "-1"));
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            try
            {
               
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        private void LoadAllProducts(string hierarchyId)
        {
            try
            {
                System.Data.DataTable dtResult = _prod.GetProductsPerHierarchy(hierarchyId);
                lvProducts.DataSource = dtResult;
                lvProducts.DataBind();
            }
            catch (Exception ex)
            {
                // Exceptions are rethrown here, so the handler that called this method decides
                // whether the user goes to the error page.
                throw ex;
            }
        }
       
        protected void lvProducts_Click(object sender, ListViewCommandEventArgs e)
        {
            try
            {
                // CommandArgument is taken as the product id; a non-numeric value throws and ends
                // in ExceptionRedirect.
                int productId = Convert.ToInt32(e.CommandArgument.ToString());
                // Supplier and hierarchy ids are looked up for every command and kept in hidden
                // labels. LoadProductDetails later selects cmbSupplier and cmbHierchy from these
                // labels rather than from the loaded product.
                lblSupplierId.Text = Convert.ToString(_prod.GetSupplierId(productId));
                lblHierachyId.Text = Convert.ToString(_prod.GetHierarchyId(productId));
                if (e.CommandName.Equals("Edit"))
                {
                    // The caption puts the shared form into update mode for btnSave_Click.
                    // ClearFields must run before loading, because it blanks mainId, which
                    // LoadProductDetails then sets.
                    btnAddCat.Text = "Save Update";
                    ClearFields();
                    LoadProductDetails(productId);
                }
                else if (e.CommandName.Equals("View"))
                {
                   Response.Redirect("../WebPages/Prod_history.aspx?Id=" + productId +"", false);
                }
                else if (e.CommandName.Equals("Complete"))
                {
                    if (Session["User"] == null)
                    {
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                    }
                    else
                    {
                        _cf.CompleteForum(productId);
                        // After the forum is completed, the list is rebound from the data layer
                        // with the current query-string hierarchy.
                        LoadAllProducts(Request.QueryString["HierarchyId"]);
                    }
                }
                                 
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        protected void lvProducts_ItemEditing(object sender, ListViewEditEventArgs e)
        {
            try
            {
                // Setting EditIndex alone does not switch the row. The rebind renders the edit
                // template, and only after it can Populate_ProductTypeItem find ddlType inside it.
                lvProducts.EditIndex = e.NewEditIndex;
                LoadAllProducts(Request.QueryString["HierarchyId"]);
                Populate_ProductTypeItem();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        protected void lvProducts_ItemUpdating(object sender, ListViewUpdateEventArgs e)
        {
            try
            {
                // e.ItemIndex indexes the items currently bound, so this is the row that is in
                // edit mode.
                ListViewItem item = this.lvProducts.Items[e.ItemIndex];
                Label lblID = (Label)item.FindControl("lblID");
                _prod.Id = Convert.ToInt32(lblID.Text);

                TextBox sku = (TextBox)item.FindControl("txtSKU");
                // Convert.ToInt32 throws on empty or non-numeric SKU or quantity text, and the
                // rethrow at the end passes that on.
                _prod.UniqueId = Convert.ToInt32(sku.Text);

                TextBox name = (TextBox)item.FindControl("txtName");
                _prod.Name = name.Text;

                TextBox desc = (TextBox)item.FindControl("txtDESC");
                _prod.Description = desc.Text;
                              
                TextBox code = (TextBox)item.FindControl("txtCODE");
                _prod.Code = code.Text;

                TextBox quantity = (TextBox)item.FindControl("txtQuantity");
                _prod.Quantity = Convert.ToInt32(quantity.Text);

                // This local ddlType is the one in the edit template, and it hides the page's
                // ddlType field for the rest of the method.
                DropDownList ddlType = (DropDownList)item.FindControl("ddlType");
                // Returning on the placeholder leaves EditIndex unchanged, so the row stays in
                // edit mode and nothing is saved.
                if (ddlType.SelectedIndex == 0)
                {
                    return;
                }
                _prod.Type = Convert.ToChar(ddlType.SelectedValue);

                // 'U' is the flag passed for an update, as 'I' is for an insert in btnSave_Click.
                // Only id, SKU, name, description, code, quantity and type are set here; all other
                // properties keep whatever a new Product holds.
                _prod.Flag = 'U';
                // EditIndex is cleared before the session check, so the row leaves edit mode even
                // when the user is sent to the login page.
                lvProducts.EditIndex = -1;
                if (Session["User"] == null)
                {
                    Response.Redirect("../WebPages/LoginPage.aspx", false);
                }
                else
                {
                    _prod.UpdateInsertRetrieveRecord(_prod.Flag);
                    LoadAllProducts(Request.QueryString["HierarchyId"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private void ExceptionRedirect(Exception ex)
        {
            // Newlines are replaced so the message stays on one line in the query string. With
            // false the response is not ended, and the catching handler returns normally.
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '),false);
        }
        protected void lvProducts_ItemCanceling(object sender, ListViewCancelEventArgs e)
        {
            // Leaving edit mode takes effect only with the rebind below.
            lvProducts.EditIndex = -1;
            if (Session["User"] == null)
            {
                Response.Redirect("../WebPages/LoginPage.aspx", false);
            }
            else
            LoadAllProducts(Request.QueryString["HierarchyId"]);
        }
        protected void OnPagePropertiesChanging(object sender, PagePropertiesChangingEventArgs e)
        {
            //set the new startrowindex and maximumrow for the current DataPager
            DataPager pager = lvProducts.FindControl("lvCalDataPager") as DataPager;
            // The pager sits inside the ListView template, so it is found by id. Its new start row
            // and page size must be set before the rebind, or the old page would be shown again.
            pager.SetPageProperties(e.StartRowIndex, e.MaximumRows, false);
            if (Session["User"] == null)
            {
                Response.Redirect("../WebPages/LoginPage.aspx", false);
            }
            else
            LoadAllProducts(Request.QueryString["HierarchyId"]);
        }
        protected void lvProducts_PagePropertiesChanged(object sender, EventArgs e)
        {
            // After the pager's properties change, the list is rebound with the same session check
            // as the other handlers.
            if (Session["User"] == null)
            {
                Response.Redirect("../WebPages/LoginPage.aspx", false);
            }
            else
            LoadAllProducts(Request.QueryString["HierarchyId"]);
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The button caption decides the branch. Add inserts a new record, and Save Update
                // rewrites the record whose id is held in mainId.
                if (btnAddCat.Text == "Add")
                {
                    if (ValidateFields())
                    {
                        // ValidateFields checks only that fields are filled or chosen, so a
                        // non-numeric SKU or quantity still throws here and reaches the error
                        // page.
                        _prod.UniqueId = Convert.ToInt32(txtSku.Text);
                        _prod.Name = txtProductName.Text;
                        _prod.Description = txtProductDesc.Text;
                        _prod.Code = txtProductCode.Text;
                        _prod.Quantity = Convert.ToInt32(txtQuantity.Text.ToString().Trim());
                        // Type values are single letters, so Convert.ToChar("P") gives 'P'. The -1
                        // placeholder cannot reach this line because ValidateFields rejects index
                        // 0.
                        _prod.Type = Convert.ToChar(ddlType.SelectedValue);
                        _prod.LocationId = Convert.ToInt32(cmbLocation.SelectedValue);
                        _prod.DefinitionId = Convert.ToInt32(cmbDefinition.SelectedValue);
                        _prod.SpecificationId = Convert.ToInt32(cmbSpec.SelectedValue);
                        _prod.HierarchyId = Convert.ToInt32(cmbHierchy.SelectedValue);
                        _prod.SupplierId = Convert.ToInt32(cmbSupplier.SelectedValue);
                        _prod.User = Session["User"].ToString().Trim();
                        _prod.Flag = 'I';
                        _prod.UpdateInsertRetrieveRecord(_prod.Flag);
                        ClearFields();
                    }
                }
                else if (btnAddCat.Text == "Save Update")
                {
                    if (ValidateFields())
                    {
                        // mainId was set by LoadProductDetails when Edit was clicked. It survives
                        // postbacks in view state until ClearFields blanks it.
                        _prod.Id = Convert.ToInt32(mainId.Text);
                        _prod.UniqueId = Convert.ToInt32(txtSku.Text);
                        _prod.Name = txtProductName.Text;
                        _prod.Description = txtProductDesc.Text;
                        _prod.Code = txtProductCode.Text;
                        _prod.Quantity = Convert.ToInt32(txtQuantity.Text.ToString().Trim());
                        _prod.Type = Convert.ToChar(ddlType.SelectedValue);
                        _prod.LocationId = Convert.ToInt32(cmbLocation.SelectedValue);
                        _prod.DefinitionId = Convert.ToInt32(cmbDefinition.SelectedValue);
                        _prod.SpecificationId = Convert.ToInt32(cmbSpec.SelectedValue);
                        _prod.HierarchyId = Convert.ToInt32(cmbHierchy.SelectedValue);
                        _prod.SupplierId = Convert.ToInt32(cmbSupplier.SelectedValue);
                        _prod.User = Session["User"].ToString().Trim();
                        _prod.Flag = 'U';  
                        _prod.UpdateInsertRetrieveRecord(_prod.Flag);
                        ClearFields();
                        // Restoring the Add caption ends update mode.
                        btnAddCat.Text = "Add";
                    }
                }
                // This runs whether or not validation passed, so the inline list always leaves
                // edit mode and is refreshed.
                lvProducts.EditIndex = -1;
                LoadAllProducts(Request.QueryString["HierarchyId"]);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so each attempt shows at most
        /// one error label. Index 0 is the placeholder in every list. Labels are only made visible
        /// here and are never hidden.
        /// </summary>
        protected bool ValidateFields()
        {
            if (cmbLocation.SelectedIndex == 0)
            {
                lblLoc.Visible = true;
                return false;
            }
            else if (cmbHierchy.SelectedIndex == 0)
            {
                lblHier.Visible = true;
                return false;
            }
            else if (cmbDefinition.SelectedIndex == 0)
            {
                lblDef.Visible = true;
                return false;
            }
            else if (cmbSpec.SelectedIndex == 0)
            {
                lblSpec.Visible = true;
                return false;
            }
            else if (cmbSupplier.SelectedIndex == 0)
            {
                lblSup.Visible = true;
                return false;
            }
            else if (txtSku.Text == "")
            {
                lblSku.Visible = true;
                return false;
            }
            else if (txtProductName.Text == "")
            {
                lblName.Visible = true;
                return false;
            }
            else if (txtProductCode.Text == "")
            {
                lblCode.Visible = true;
                return false;
            }
            else if (txtQuantity.Text == "")
            {
                lblQua.Visible = true;
                return false;
            }
            else if (ddlType.SelectedIndex == 0)
            {
                lblType.Visible = true;
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// Resets every list to its placeholder and blanks the inputs, mainId and the error labels'
        /// text. The labels' Visible flags are left as they are.
        /// </summary>
        protected void ClearFields()
        {
            cmbLocation.SelectedIndex = 0;
            cmbHierchy.SelectedIndex = 0;
            cmbDefinition.SelectedIndex = 0;
            cmbSpec.SelectedIndex = 0;
            cmbSupplier.SelectedIndex = 0;
            txtSku.Text = "";
            txtProductName.Text = "";
            txtProductCode.Text = "";
            txtProductDesc.Text = "";
            txtQuantity.Text = "";
            mainId.Text = "";
            ddlType.SelectedIndex = 0;
            lblCode.Text = "";
            lblDef.Text = "";
            lblLoc.Text = "";
            lblHier.Text = "";
            lblSpec.Text = "";
            lblSup.Text = "";
            lblSku.Text = "";
            lblName.Text = "";
            lblQua.Text = "";
        }
        /// <summary>
        /// Each Populate method binds a list and then inserts the -1 placeholder. The insert must
        /// come after DataBind because binding replaces the items. The text and value fields name
        /// columns of the loader's result, here "Definition" and "ID".
        /// </summary>
        private void PopulateDefinition()
        {
            cmbDefinition.DataSource = _prod.LoadDefinition();
            cmbDefinition.DataTextField = "Definition";
            cmbDefinition.DataValueField = "ID";
            cmbDefinition.DataBind();
            cmbDefinition.Items.Insert(0, new ListItem("Please select...", "-1"));
        }
        private void PopulateHierarchies()
        {
            cmbHierchy.DataSource = _prod.LoadHierarchies();
            cmbHierchy.DataTextField = "Hierarchy Name";
            cmbHierchy.DataValueField = "ID";
            cmbHierchy.DataBind();
            cmbHierchy.Items.Insert(0, new ListItem("Please select...", "-1"));
        }
        private void PopulateLocation()
        {
            cmbLocation.DataSource = _his.LoadAllLocations();
            cmbLocation.DataTextField = "Location Name";
            cmbLocation.DataValueField = "ID";
            cmbLocation.DataBind();
            cmbLocation.Items.Insert(0, new ListItem("Please select...", "-1"));
        }
        private void PopulateSpecification()
        {
            cmbSpec.DataSource = _spec.LoadSpec();
            cmbSpec.DataTextField = "Product Name";
            cmbSpec.DataValueField = "ID";
            cmbSpec.DataBind();
            cmbSpec.Items.Insert(0, new ListItem("Please select...", "-1"));
        }
        private void PopulateSupplier()
        {
            cmbSupplier.DataSource = _prod.LoadSuppliers();
            cmbSupplier.DataTextField = "Supplier Name";
            cmbSupplier.DataValueField = "ID";
            cmbSupplier.DataBind();
            cmbSupplier.Items.Insert(0, new ListItem("Please select...", "-1"));
        }
        /// <summary>
        /// This must run before any call to LoadProductDetails, which sets SelectedValue on these
        /// lists. Setting a value that is not in a list throws ArgumentOutOfRangeException.
        /// </summary>
        private void PopulateDropdownLists()
        {
            PopulateSpecification();
            PopulateDefinition();
            PopulateLocation();
            PopulateHierarchies();
            PopulateSupplier();
        }
        private void LoadProductDetails(int id)
        {
            mainId.Text = id.ToString();
            _prod.InitializeById(id);
            
            // The form is filled only when InitializeById leaves a positive Id; otherwise only
            // mainId is set. Hierarchy and supplier come from the labels filled in
            // lvProducts_Click, and every other field comes from the loaded product.
            if (_prod.Id > 0)
            {
                cmbLocation.SelectedValue = _prod.LocationId.ToString().Trim();
                cmbDefinition.SelectedValue = _prod.DefinitionId.ToString().Trim();
                cmbSpec.SelectedValue = _prod.SpecificationId.ToString().Trim();
                cmbHierchy.SelectedValue = lblHierachyId.Text;
                cmbSupplier.SelectedValue = lblSupplierId.Text;
                txtSku.Text = _prod.UniqueId.ToString().Trim();
                txtProductName.Text = _prod.Name.ToString().Trim();
                txtProductCode.Text = _prod.Code.ToString().Trim();
                txtProductDesc.Text = _prod.Description.ToString().Trim();
                txtQuantity.Text = _prod.Quantity.ToString().Trim();
                ddlType.SelectedValue = _prod.Type.ToString().Trim();
            }
        }
        #endregion ProductTaldaren
       
        #region Button Events
        protected void btnClearCat_Click(object sender, EventArgs e)
        {
            try
            {
                // Clearing also leaves update mode by restoring the Add caption.
                btnAddCat.Text = "Add";
                ClearFields();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion Button Events
    }
}
