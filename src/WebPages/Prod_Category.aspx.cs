/*
 * Maintains product categories. A grid lists every category; clicking a row loads it into the form
 * and switches the main button to "Save Update". The button's text then decides whether a click
 * inserts (Flag 'I') or updates (Flag 'U') through _cat. Between postbacks the chosen ID is kept
 * in lblId, not in _cat. The search box filters the grid by name through a DataView, and the
 * collapsible form panel is set by pairing Collapsed with ClientState.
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
using AjaxControlToolkit;

namespace Products.WebPages
{
    public partial class Prod_Category : System.Web.UI.Page
    {
        /// <summary>
        /// A new instance is made for every request, so nothing loaded into it lasts past one
        /// postback.
        /// </summary>
        Categories _cat = new Categories();

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                    // The session is checked only on the first load. A postback after the session
                    // ends throws at Session["User"].ToString(), which the catch sends to the
                    // error page.
                    if (Session["User"] == null)
                    {
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                        return;
                    }

                    loadCategories(Session["User"].ToString().Trim());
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

        private void loadCategories(string user)
        {
            DataTable dt = _cat.GetCategories();

            grvProdCategories.DataSource = dt;
            grvProdCategories.DataBind();
        }

        //system
        private void ExceptionRedirect(Exception ex)
        {
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + (ex.Message.Replace('\n', ' ')), false);
        }

        protected void btnAddCat_Click(object sender, EventArgs e)
        {
            try
            {
                // The button text acts as the mode switch. Any other text skips both branches and
                // only reloads the grid.
                if (btnAddCat.Text == "Add")
                {
                    _cat.Name = txtCatName.Text.Trim();
                    _cat.Code = txtCatCode.Text.Trim();
                    _cat.Description = txtDesc.Text.Trim();
                    _cat.User = Session["User"].ToString().Trim();
                    _cat.Flag = 'I';
                    _cat.UpdateInsertRetrieveRecord();
                    ClearFields();
                    loadCategories(Session["User"].ToString().Trim());
                    cpxNewCatPanel.Collapsed = false;
                    cpxNewCatPanel.ClientState = "true";
                }
                else if (btnAddCat.Text == "Save Update")
                {
                    // lblId holds the ID set by LoadCategoryDetails; if it is empty,
                    // Convert.ToInt32 throws and the catch redirects to the error page.
                    _cat.Id = Convert.ToInt32(lblId.Text);
                    _cat.Name = txtCatName.Text.Trim();
                    _cat.Code = txtCatCode.Text.Trim();
                    _cat.Description = txtDesc.Text.Trim();
                    _cat.User = Session["User"].ToString().Trim();
                    _cat.Flag = 'U';
                    _cat.UpdateInsertRetrieveRecord();
                    ClearFields();
                    btnAddCat.Text = "Add";
                    loadCategories(Session["User"].ToString().Trim());
                    cpxNewCatPanel.Collapsed = false;
                    cpxNewCatPanel.ClientState = "true";
                }

                // The grid is reloaded here whichever branch ran, or if neither did.
                loadCategories(Session["User"].ToString().Trim());

            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void ClearFields()
        {
            txtCatName.Text = "";
            txtCatCode.Text = "";
            txtDesc.Text = "";
            lblId.Text = "";
        }

        protected void grvProdCategories_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName.Equals("SelectRow"))
                {
                    // Retrieve the row index stored in the 
                    // CommandArgument property.		    
                    btnAddCat.Text = "Save Update";
                    // CommandArgument is the row index set in OnRowDataBound. For example,
                    // clicking the third row posts "SelectRow$2", so DataKeys[2] gives that row's
                    // category ID.
                    LoadCategoryDetails(Convert.ToInt32(this.grvProdCategories.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString()));
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void LoadCategoryDetails(int id)
        {
            _cat.InitializeById(id);

            // The form is filled only when _cat has a positive Id after initialization; otherwise
            // the form is left as it was.
            if (_cat.Id > 0)
            {
                ClearFields();
                lblId.Text = id.ToString();

                txtCatName.Text = _cat.Name.ToString().Trim();
                txtCatCode.Text = _cat.Code.ToString().Trim();
                txtDesc.Text = _cat.Description.ToString().Trim();

                // This pair of settings is the reverse of the pair used after Add, Save Update and
                // Clear.
                cpxNewCatPanel.Collapsed = true;
                cpxNewCatPanel.ClientState = "false";
            }
        }

        protected void OnRowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Clicking the row posts back a SelectRow command.
                e.Row.Attributes["onclick"] = this.Page.ClientScript.GetPostBackClientHyperlink(this.grvProdCategories, "SelectRow$" + e.Row.RowIndex);

                e.Row.ToolTip = "Click to select this row.";
            }
        }

        protected void btnClearCat_Click(object sender, EventArgs e)
        {
            ClearFields();
            btnAddCat.Text = "Add";
            cpxNewCatPanel.Collapsed = false;
            cpxNewCatPanel.ClientState = "true";
        }

        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            TextBox tBox = (TextBox)sender;
            // The CommandName attribute must be set on the text box in markup; if it is missing,
            // ToString throws here, outside any catch.
            string cmd = tBox.Attributes["CommandName"].ToString();

            SearchText(cmd);
        }

        private void SearchText(string commandName)
        {
            // Only the "Definition" command filters; any other command does nothing.
            if (commandName == "Definition")
            {
                DataTable dt = _cat.GetCategories();
                DataView dtv = new DataView(dt);
                string nameFilter = null;

                // With empty search text, no filter is set and every category shows. Quotes are
                // doubled to escape them. For example, with an empty SortExpression the text ab'c
                // gives the filter [NAME] like '%ab''c%'.
                if (!String.IsNullOrEmpty(txtSearch.Text))
                {
                    //create search condition
                    nameFilter = string.Format("{0} '%{1}%'", this.grvProdCategories.SortExpression, this.txtSearch.Text.Replace("'", "''"));

                    //filter categories by search condition
                    dtv.RowFilter = "[" + "NAME" + "]" + " like" + nameFilter;
                }

                //rebind filtered categories
                grvProdCategories.DataSource = dtv;
                // Categories are fetched again on each search and the filtered view is bound, so
                // the grid shows only the matching rows.
                grvProdCategories.DataBind();
            }
        }

        //end code
    }
}
