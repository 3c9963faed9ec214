/*
 * Maintains analysis groups from one page. A grid lists active, inactive, all or searched groups,
 * selecting a row loads that group into the form, and Save inserts or updates it through
 * AnalysisGroup. The Save button's text acts as the mode switch: ClearFields sets "Save" for
 * insert, and selecting a row sets "Save Update", with the record ID carried across postbacks in
 * lblId. The last search term is kept in ViewState so paging can rebuild the same list, and
 * exceptions send the user to the error page with the message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Products.DataLayer;
using Products.BusinessObjects;

namespace Products.WebPages
{
    public partial class AnalysisAdmin : System.Web.UI.Page
    {
        #region MemberVariables
        /// <summary>
        /// A new page object is created for each request, so this instance holds nothing between
        /// postbacks. Anything needed later lives in controls or ViewState.
        /// </summary>
        private Products.BusinessObjects.AnalysisGroup _ag = new Products.BusinessObjects.AnalysisGroup();


        #endregion


        #region PageMember Functions
        protected void Page_Load(object sender, EventArgs e)
        {

            try
            {
                // The login check and initial binding run only on the first request; postbacks
                // rely on the controls' preserved state.
                if (!this.Page.IsPostBack)
                {
                    if (Session["User"] == null)
                    {
                        // Redirect with false does not end the request, so this return is what
                        // skips the database loads for a visitor with no session user.
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                        return;
                    }



                    loadGroups();
                    LoadLabs();
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        public void LoadDetails()
        {
            loadGroups();
            LoadLabs();
        }

        private void loadGroups()
        {

            // Binds the active groups. After a save this runs again, so the grid goes back to the
            // active list whichever radio button is selected.
            DataTable dt = _ag.GetActiveGroups();
            grvGroups.DataSource = dt;
            grvGroups.DataBind();

        }

        public void LoadLabs()
        {
            // The dropdown shows the Name column and posts back the ID column, which btnSave_Click
            // reads as LabId.
            ddlDept.DataSource = _ag.LoadDept();
            ddlDept.DataTextField = "Name";
            ddlDept.DataValueField = "ID";
            ddlDept.DataBind();

        }

        #endregion
        private void ExceptionRedirect(Exception ex)
        {
            // Line breaks in the message become spaces before it goes into the query string, and
            // Redirect with false lets the current handler finish.
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }
        #region Control member functions

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The mode comes from the button text. "Save" inserts with flag 'I' and always
                // marks the group not deleted. "Save Update" updates the lblId record with flag
                // 'U' and takes the deleted state from chbActive. Any other text saves nothing and
                // only rebinds the grid.
                if (btnSave.Text == "Save")
                {

                    _ag.GroupName = txtGroupName.Text.ToString().Trim();
                    _ag.GroupCode = txtGroupCode.Text.ToString().Trim();
                    _ag.IsDeleted = 'N';
                    // Convert.ToInt32 throws FormatException on blank or non-numeric text, such as
                    // an empty lead time. The catch turns this into an error-page redirect before
                    // anything is saved.
                    _ag.QAgroup = Convert.ToInt32(txtQAcode.Text);
                    _ag.LeadTime = Convert.ToInt32(txtLeadTime.Text);
                    _ag.ProdTime = Convert.ToInt32(txtProdTime.Text);
                    _ag.Capacity = Convert.ToInt32(txtCapacity.Text);
                    _ag.ShortDesc = txtShortDesc.Text.ToString().Trim();
                    _ag.Category = txtCategory.Text.ToString().Trim();
                    _ag.Sequence = txtSequence.Text.ToString().Trim();
                    _ag.LabId = Convert.ToInt32(ddlDept.SelectedValue);
                    _ag.Method = txtMethod.Text.ToString().Trim();
                    _ag.Description = txtDesc.Text.ToString().Trim();
                    _ag.Weight = Convert.ToInt32(txtWeight.Text);
                    _ag.Flag = 'I';
                    _ag.UpdateInsertRetrieveRecord();
                    ClearFields();
                }
                else if (btnSave.Text == "Save Update")
                {
                    // LoadGroupDetails filled lblId when the row was selected; _ag is new on this
                    // request, so the ID has to be restored before the update.
                    _ag.Id = Convert.ToInt32(lblId.Text);
                    _ag.GroupName = txtGroupName.Text.ToString().Trim();
                    _ag.GroupCode = txtGroupCode.Text.ToString().Trim();
                    // Checked means active and is stored as IsDeleted 'N'; unchecked stores 'Y'.
                    if (chbActive.Checked)
                        _ag.IsDeleted = 'N';
                    else
                        _ag.IsDeleted = 'Y';

                    _ag.QAgroup = Convert.ToInt32(txtQAcode.Text);
                    _ag.LeadTime = Convert.ToInt32(txtLeadTime.Text);
                    _ag.ProdTime = Convert.ToInt32(txtProdTime.Text);
                    _ag.Capacity = Convert.ToInt32(txtCapacity.Text);
                    _ag.ShortDesc = txtShortDesc.Text.ToString().Trim();
                    _ag.Category = txtCategory.Text.ToString().Trim();
                    _ag.Sequence = txtSequence.Text.ToString().Trim();
                    _ag.LabId = Convert.ToInt32(ddlDept.SelectedValue);
                    _ag.Method = txtMethod.Text.ToString().Trim();
                    _ag.Description = txtDesc.Text.ToString().Trim();
                    _ag.Weight = Convert.ToInt32(txtWeight.Text);
                    _ag.Flag = 'U';
                    _ag.UpdateInsertRetrieveRecord();
                    ClearFields();
                }
                loadGroups();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }


        protected void grvGroups_SelectedIndexChanged1(object sender, EventArgs e)
        {
        }

        protected void grvGroups_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                // CommandArgument holds the row's index on the current grid page, which picks the
                // DataKeys entry and so the group ID. The button switches to update mode before
                // the form is filled.
                if (e.CommandName.Equals("SelectRow"))
                {
                    btnSave.Text = "Save Update";
                    // use Rowindex to get index of selecetd row
                    LoadGroupDetails(Convert.ToInt32(grvGroups.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString()));

                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }

        }

        /// <summary>
        /// Stores the ID for the later update, then fills the form only when the loaded object
        /// reports a positive Id; otherwise the fields keep their previous text.
        /// </summary>
        private void LoadGroupDetails(int id)
        {
            lblId.Text = id.ToString();
            _ag.InitializeById(id);
            if (_ag.Id > 0)
            {

                txtGroupName.Text = _ag.GroupName.ToString().Trim();
                txtGroupCode.Text = _ag.GroupCode.ToString().Trim();
                txtLeadTime.Text = _ag.LeadTime.ToString().Trim();
                txtProdTime.Text = _ag.ProdTime.ToString().Trim();
                txtCapacity.Text = _ag.Capacity.ToString().Trim();
                txtShortDesc.Text = _ag.ShortDesc.ToString().Trim();
                txtCategory.Text = _ag.Category.ToString().Trim();
                txtMethod.Text = _ag.Method.ToString().Trim();
                txtSequence.Text = _ag.Sequence.ToString().Trim();
                ddlDept.SelectedValue = _ag.LabId.ToString().Trim();
                txtDesc.Text = _ag.Description.ToString().Trim();
                txtWeight.Text = _ag.Weight.ToString().Trim();
                txtQAcode.Text = _ag.QAgroup.ToString().Trim();
                // The active checkbox is the inverse of IsDeleted: 'N' checks it, and any other
                // value clears it.
                char isDeleted = _ag.IsDeleted;
                if (isDeleted == 'N')
                    chbActive.Checked = true;
                else
                    chbActive.Checked = false;
            }



        }

        

        protected void radioActive_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Each filter change clears the form and the saved search term, so later paging
                // follows the radio selection instead of the old search.
                ClearFields();
                DataTable dt = _ag.GetActiveGroups();
                grvGroups.DataSource = dt;
                grvGroups.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void radioInActive_CheckedChanged(object sender, EventArgs e)
        {

            try
            {
                ClearFields();
                DataTable dt = _ag.GetInActiveGroups();
                grvGroups.DataSource = dt;
                grvGroups.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void radioAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                ClearFields();
                DataTable dt = _ag.GetAllGroups();
                grvGroups.DataSource = dt;
                grvGroups.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Resets the text boxes, returns the button to insert mode and forgets the search term.
        /// lblId, chbActive and the dropdown keep their values, and the insert path reads neither
        /// lblId nor chbActive.
        /// </summary>
        public void ClearFields()
        {
            txtGroupName.Text = "";
            txtGroupCode.Text = "";
            txtLeadTime.Text = "";
            txtProdTime.Text = "";
            txtCapacity.Text = "";
            txtShortDesc.Text = "";
            txtCategory.Text = "";
            txtMethod.Text = "";
            txtSequence.Text = "";
            txtDesc.Text = "";
            txtWeight.Text = "";
            txtQAcode.Text = "";
            btnSave.Text = "Save";
            ViewState["Search"] = null;
        }
        protected void btnRemove_Click(object sender, EventArgs e)
        {

        }
        #endregion

        protected void btnSearch_Click(object sender, EventArgs e)
        {

            // A blank search box does nothing, leaving the grid and any earlier saved term as they
            // were.
            if (txtSearch.Text.Trim().Length > 0)
            {

                ViewState["Search"] = txtSearch.Text.Trim();
              DataTable  dt = _ag.Search(txtSearch.Text.Trim());
                grvGroups.DataSource = dt;
                grvGroups.DataBind();

            }


        }
        protected void grvGroups_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {

            try
            {
                grvGroups.PageIndex = e.NewPageIndex;
                // Rebinds the list the user was viewing, in priority order: a saved search term,
                // then the All button, then Inactive, otherwise active groups. For example, after
                // searching "lab", paging reruns that search even with All checked.
                grvGroups.DataSource = ViewState["Search"] != null ? _ag.Search(ViewState["Search"].ToString()) : radioAll.Checked ? _ag.GetAllGroups() : radioInActive.Checked ? _ag.GetInActiveGroups() : _ag.GetActiveGroups();
                grvGroups.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }

        }
    }
}
