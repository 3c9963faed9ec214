/*
 * Records product history entries (description, responsible user, comment, status, location,
 * category and product) through one History business object. A first request checks the session
 * user, binds all history to a grid and fills five dropdown lists. Clicking a row loads that entry
 * into the form and switches the button to "Save Update", and the button text decides whether a
 * save inserts ('I') or updates ('U'). A feedback command, or the feedback button, redirects to
 * the feedback page, and a search box filters the grid by Description.
 */
using Products.BusinessObjects;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Products.WebPages
{
    public partial class Prod_history : System.Web.UI.Page
    {
        /// <summary>
        /// A fresh instance serves each request, so handlers set every property they need before
        /// saving.
        /// </summary>
        History _his = new History();

        protected void Page_Load(object sender, EventArgs e)
        {

            try
            {
                if (!Page.IsPostBack)
                {

                    // Postbacks skip this block, so the dropdown items are added only once.
                    if (Session["User"] == null)
                    {
                        // false keeps the request running, so the return is what prevents loading
                        // for a visitor with no session user.
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                        return;
                    }
                    LoadProductHistory(Session["User"].ToString().Trim());
                    PopulateDropDownLists();
                    
                }
                else
                {
                    // Do nothing when page is a refresh
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Each helper catches its own exceptions and redirects with false, so one failing list
        /// does not stop the remaining helpers from running.
        /// </summary>
        private void PopulateDropDownLists()
        {
            try
            {
                PopulateAssignedToList();
                PopulateStatus();
                PopulateLocation();
                PopulateProducts();
                PopulateCategory();

            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }

        }

        private void LoadProductHistory(string user)
        {
            DataTable dt;
            dt = _his.GetHistory();
            grvProdHistory.DataSource = dt;
            grvProdHistory.DataBind();
        }

        /// <summary>
        /// The letter codes are the values that get saved. Choosing Resolved stores "R", and
        /// LoadHistoryDetails selects the item again by that code. The prompt's value is "*".
        /// </summary>
        private void PopulateStatus()
        {
            try
            {
                cmbStatus.Items.Add(new ListItem("Please select...", "*"));
                cmbStatus.Items.Add(new ListItem("Pending", "P"));
                cmbStatus.Items.Add(new ListItem("Started", "S"));
                cmbStatus.Items.Add(new ListItem("Resolved", "R"));
                cmbStatus.Items.Add(new ListItem("Closed", "C"));
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void PopulateLocation()
        {
            try
            {
                cmbLocation.DataSource = _his.LoadAllLocations();
                // These text field names contain spaces and must match the column names of the
                // table that LoadAllLocations returns.
                cmbLocation.DataTextField = "Location Name";
                cmbLocation.DataValueField = "ID";
                cmbLocation.DataBind();
                // The prompt is inserted after binding so it sits at index 0. Its "-1" value
                // converts to the ID -1 when saved.
                cmbLocation.Items.Insert(0, new ListItem("Please select a location...", "-1"));
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void PopulateCategory()
        {
            try
            {
                // Category lists are bound the same way, with the "Category Name" column shown and
                // "ID" as the value.
                cmbCategory.DataSource = _his.LoadAllCategory();
                cmbCategory.DataTextField = "Category Name";
                cmbCategory.DataValueField = "ID";
                cmbCategory.DataBind();
                cmbCategory.Items.Insert(0, new ListItem("Please select a category...", "-1"));
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void PopulateProducts()
        {
            try
            {
                // Products bind "Product Name" as the text and "ID" as the value. This list is
                // locked while an entry is being edited.
                cmbProduct.DataSource = _his.LoadProducts();
                cmbProduct.DataTextField = "Product Name";
                cmbProduct.DataValueField = "ID";
                cmbProduct.DataBind();
                cmbProduct.Items.Insert(0, new ListItem("Please select a product...", "-1"));
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void PopulateAssignedToList()
        {
            try
            {
                // Users are shown by their "Full Name" column, with "ID" as the value saved as
                // Responsible.
                cmbAssignedTo.DataSource =_his.LoadUsers(true);
                cmbAssignedTo.DataTextField = "Full Name";
                cmbAssignedTo.DataValueField = "ID";
                cmbAssignedTo.DataBind();
                cmbAssignedTo.Items.Insert(0, new ListItem("Please select...", "-1"));
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void ExceptionRedirect(Exception ex)
        {
            // Newlines become spaces so the message fits on one query-string line.
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

       
        /// <summary>
        /// The button text is the mode flag, set to "Save Update" by a row click and to "Add" by
        /// the clear button or after an update.
        /// </summary>
        protected void btnAddLoc_Click(object sender, EventArgs e)
        {

            try
            {
                if (btnAddLoc.Text == "Add")
                {
                    _his.Description = txtDesc.Text.Trim();
                    // Each list's selected value is converted to an integer, so a prompt left
                    // selected is saved as -1.
                    _his.Responsible = Convert.ToInt32(cmbAssignedTo.SelectedValue);
                    _his.Comment = txtComment.Text.Trim();
                    _his.Status = cmbStatus.SelectedValue;
                   _his.LocationId = Convert.ToInt32(cmbLocation.SelectedValue);
                   _his.CategoryId = Convert.ToInt32(cmbCategory.SelectedValue);
                   _his.ProductId = Convert.ToInt32(cmbProduct.SelectedValue);
                    _his.User = Session["User"].ToString().Trim();
                    _his.Flag = 'I';
                    _his.UpdateInsertRetrieveRecord();
                    ClearFields();
                    LoadProductHistory(Session["User"].ToString().Trim());
                    cpxNewCatPanel.Collapsed = false;
                    cpxNewCatPanel.ClientState = "true";
                }
                else if (btnAddLoc.Text == "Save Update")
                {
                    // The update branch reads Id from lblId and does not set ProductId. The
                    // product list stays disabled from a row click until this branch or the clear
                    // button enables it again.
                    _his.Id = Convert.ToInt32(lblId.Text);
                    _his.Description = txtDesc.Text.Trim();
                    _his.Responsible = Convert.ToInt32(cmbAssignedTo.SelectedValue);
                    _his.Comment = txtComment.Text.Trim();
                    _his.Status = cmbStatus.SelectedValue;
                    _his.CategoryId = Convert.ToInt32(cmbCategory.SelectedValue);
                    _his.LocationId = Convert.ToInt32(cmbLocation.SelectedValue);
                    _his.User = Session["User"].ToString().Trim();
                    _his.Flag = 'U';
                    _his.UpdateInsertRetrieveRecord();
                    ClearFields();
                    LoadProductHistory(Session["User"].ToString().Trim());
                    btnAddLoc.Text = "Add";
                    cmbProduct.Enabled = true;
                    cpxNewCatPanel.Collapsed = false;
                    cpxNewCatPanel.ClientState = "true";
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }

        }

        /// <summary>
        /// Also expands the panel. LoadHistoryDetails calls this first so any field the record does
        /// not set starts out blank.
        /// </summary>
        protected void ClearFields()
        {
            txtDesc.Text = "";
            cmbAssignedTo.SelectedIndex = -1;
            txtComment.Text = "";
            cmbStatus.SelectedIndex = -1;
            cmbLocation.SelectedIndex = -1;
            cmbCategory.SelectedIndex = -1;
            cmbProduct.SelectedIndex = -1;
            cpxNewCatPanel.Collapsed = false;
            cpxNewCatPanel.ClientState = "true";
        }

        protected void btnFeedback_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("../WebPages/Prod_Feedback.aspx?", false);

            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }

        }


        protected void grvProdHistoey_SelectedIndexChanged(object sender, EventArgs e)
        {
            Response.Redirect("", false);
        }

        


        /// <summary>
        /// The product list is disabled for every command before either branch runs, including
        /// "feedback".
        /// </summary>
        protected void grvProdHistoey_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                cmbProduct.Enabled = false;
                if (e.CommandName.Equals("feedback"))
                {
                    // The entry ID is read from the text of the row's third cell, so this depends
                    // on the grid's column order.
                    string id = grvProdHistory.Rows[int.Parse(e.CommandArgument.ToString())].Cells[2].Text;
                    Response.Redirect("../WebPages/Prod_Feedback.aspx?ID=" + id, false);
                }
                
                if (e.CommandName.Equals("SelectRow"))
                {
                    btnAddLoc.Text = "Save Update";
                    cpxNewCatPanel.Collapsed = true;
                    cpxNewCatPanel.ClientState = "false";
                    // The "SelectRow$index" argument from OnRowDataBound picks the data key, so
                    // row 2 loads DataKeys[2].
                    LoadHistoryDetails(Convert.ToInt32(grvProdHistory.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString()));
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Each SelectedValue must match an item already in its list, for example Status "S"
        /// selects Started. A value that is not in its list throws, and the row command's catch
        /// turns that into the error-page redirect.
        /// </summary>
        private void LoadHistoryDetails(int id)
        {
            lblId.Text = Convert.ToString(id);
            _his.InitializeById(id);
            if (_his.Id > 0)
            {
                ClearFields();
                txtDesc.Text = _his.Description.ToString().Trim();
                cmbAssignedTo.SelectedValue = Convert.ToString(_his.Responsible);
                txtComment.Text = _his.Comment.ToString().Trim();
                cmbStatus.SelectedValue = _his.Status.ToString().Trim();
                cmbLocation.SelectedValue = _his.LocationId.ToString().Trim();
                cmbCategory.SelectedValue = _his.CategoryId.ToString().Trim();
                cmbProduct.SelectedValue = _his.ProductId.ToString().Trim();
                cpxNewCatPanel.Collapsed = true;
                cpxNewCatPanel.ClientState = "false";
            }
        }

        /// <summary>
        /// Makes each data row post back "SelectRow$&lt;index&gt;" to the grid, which arrives as a
        /// RowCommand.
        /// </summary>
        protected void OnRowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                e.Row.Attributes["onclick"] =
                    Page.ClientScript.GetPostBackClientHyperlink(grvProdHistory, "SelectRow$" + e.Row.RowIndex);
                e.Row.ToolTip = "Click to select this row.";
            }
        }

        /// <summary>
        /// Leaves edit mode and enables the product list again after a row click disabled it.
        /// </summary>
        protected void btnClearLoc_Click(object sender, EventArgs e)
        {
            ClearFields();
            btnAddLoc.Text = "Add";
            cmbProduct.Enabled = true;
            cpxNewCatPanel.Collapsed = false;
            cpxNewCatPanel.ClientState = "true";
        }


        /// <summary>
        /// The CommandName attribute from markup chooses which column SearchText filters.
        /// </summary>
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            TextBox txtData = (TextBox)sender;
            string commandName = txtData.Attributes["CommandName"].ToString();
            SearchText(commandName);
        }


        /// <summary>
        /// Re-reads all history rows and binds a DataView filtered on Description. Empty search
        /// text leaves the view unfiltered.
        /// </summary>
        private void SearchText(string commandName)
        {
            if (commandName == "Name")
            {
                DataTable dt;
                dt = _his.GetHistory();
                DataView dv = new DataView(dt);
                string expression = null;
                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    // With an empty SortExpression, searching ab'c builds the filter
                    // "[Description] like '%ab''c%'".
                    expression = string.Format("{0} '%{1}%'", grvProdHistory.SortExpression, EscapeLikeValue(txtSearch.Text));
                    dv.RowFilter = "[Description] like" + expression;
                }

                grvProdHistory.DataSource = dv;
                grvProdHistory.DataBind();
            }

        }

        /// <summary>
        /// Doubles single quotes to keep the value inside the literal, and brackets [ ] * % so they
        /// match literally, so "5*" becomes "5[*]".
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '\'')
                    sb.Append("''");
                else if (c == '[' || c == ']' || c == '*' || c == '%')
                    sb.Append('[').Append(c).Append(']');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
