/*
 * Lets a signed-in user create, edit and list leave groups, each with a name, description, manager
 * and active flag. On the first request it fills the manager dropdown, binds the grid from the
 * leave group object and resets the form. A grid row's select command loads that record into the
 * form, and the save button validates the inputs and sends them through InsertOrUpdate. The record
 * id travels between postbacks in lblId, and the grid's table is cached in Session["Primary_DGT"]
 * so sorting and paging rebind without another fetch. The sort column and direction live in
 * ViewState and drive both the sort and the header arrow image.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using BusinessLogic = Products.BusinessLogic;
using BusinessObjects= Products.BusinessObjects;

namespace Products.WebPages
{
    public partial class Leave_AddGroup : System.Web.UI.Page
    {
        /// <summary>
        /// A new instance is made with each page object, so it keeps no values between requests;
        /// each handler sets the properties it needs before calling it.
        /// </summary>
        BusinessObjects.csLeaveGroup _clg = new BusinessObjects.csLeaveGroup();

        /// <summary>
        /// The user check sits inside the first-request branch, so postbacks skip it here and rely
        /// on each handler checking Session["CurrentUser"] itself.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                    if (Session["CurrentUser"] != null)
                    {
                        LoadManagersList();

                        LoadAllLeaveGroups();

                        // Called directly with null arguments to put the form into its new-record
                        // state. It must run after LoadManagersList, because it selects index 0,
                        // the placeholder row inserted there.
                        btnClear_Click(null, null);
                    }
                    else
                        Response.Redirect("~/WebPages/LoginPage.aspx", false);
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void ExceptionRedirect(Exception ex)
        {
            // Passing false lets the current request finish instead of ending it at once, so code
            // after a call to this method still runs. Newlines in the message become spaces before
            // it goes into the query string.
            Response.Redirect("~/WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

        #region Fill Combo(s)
        private void LoadManagersList()
        {
            try
            {
                // The returned table must have ID and Name columns, because the placeholder row
                // and the dropdown bindings below use them by name.
                DataTable dt = _clg.GetManagers();

                // The placeholder row goes to index 0 with ID -1, so the save handler reads
                // SelectedIndex 0 as no manager chosen and btnClear can reset by selecting it.
                DataRow drNew = dt.NewRow();
                drNew["ID"] = "-1";
                drNew["Name"] = "Please Select";
                dt.Rows.InsertAt(drNew, 0);

                ddlManagers.DataTextField = "Name";
                ddlManagers.DataValueField = "ID";
                ddlManagers.DataSource = dt;
                ddlManagers.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion

        //Load all
        private void LoadAllLeaveGroups()
        {
            // Element 1 of the string array in Session["CurrentUser"], trimmed, is given to the
            // business object before the records are fetched.
            _clg.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
            // The fetched table is cached for the sort and paging handlers.
            // Leave_AssignGroupToType writes the same session key, so the cache holds the table of
            // whichever of the two pages loaded it last.
            Session["Primary_DGT"] = _clg.GetRecords();
            grvLeaveGroups.DataSource = Session["Primary_DGT"];
            grvLeaveGroups.DataBind();
        }

        //Load details by Id
        private void loadLeaveGroupDetails(int id)
        {
            // InitializeById fills _clg from the given id. The form is changed only when the
            // loaded Id is positive, so an id that yields no record leaves the form as it was.
            _clg.InitializeById(id);

            if (_clg.Id > 0)
            {
                txtGroupName.Text = _clg.Name.Trim();
                txtDesc.Text = _clg.Description.Trim();
                // Setting SelectedValue to an id that is not among the dropdown items throws, and
                // the exception reaches the RowCommand catch and the error page.
                ddlManagers.SelectedValue = _clg.ManagerId.ToString();
                chkIsActive.Checked = _clg.IsActive;
                lblId.Text = _clg.Id.ToString().Trim();
                // The button is relabelled while an existing record is loaded; btnClear sets it
                // back to Save.
                btnAdd.Text = "Update";

                _clg.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
            }
        }

        #region Button(s)
        /// <summary>
        /// Checks run in order: user in session, a non-empty trimmed name, then a manager other
        /// than the placeholder. The first check that fails sets lblMessage and nothing is saved.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    if (txtGroupName.Text.Trim().Length > 0)
                    {
                        //Leave group Manager is mandatory
                        if (ddlManagers.SelectedIndex > 0) // Index = 0 is a header
                        {
                            _clg.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
                            _clg.Name = txtGroupName.Text.Trim();
                            _clg.Description = txtDesc.Text.Trim();
                            _clg.IsActive = chkIsActive.Checked;

                            // SelectedValue is the ID column of the chosen row, so it parses as an
                            // integer here.
                            _clg.ManagerId = Convert.ToInt32(ddlManagers.SelectedValue);

                            // lblId holds the id of the record loaded from the grid; empty means a
                            // new record. For example, lblId "12" gives Id 12, and "" gives 0.
                            _clg.Id = lblId.Text.Trim().Length > 0 ? Convert.ToInt32(lblId.Text.Trim()) : 0;

                            // InsertOrUpdate returns the text SUCCESS when the save works. Any
                            // other text is shown to the user as the message, and SUCCESS clears
                            // the label.
                            string result = _clg.InsertOrUpdate();
                            lblMessage.Text = result != "SUCCESS" ? result : "";
                            // Writes back whatever Id the object holds after the save, and the
                            // next click sends this value as the record id.
                            lblId.Text = _clg.Id.ToString();
                            // Refetches the records so the grid and the session cache show the
                            // saved change.
                            LoadAllLeaveGroups();
                        }
                        else
                            lblMessage.Text = "Please select a valid Group Manager.";
                    }
                    else
                        lblMessage.Text = "Please enter Leave Group Name.";
                }
                else
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Clears both text boxes, selects the placeholder manager, checks Active, empties lblId
        /// and labels the button Save.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    txtGroupName.Text = "";
                    txtDesc.Text = "";
                    ddlManagers.SelectedIndex = 0;
                    chkIsActive.Checked = true;
                    lblId.Text = "";
                    btnAdd.Text = "Save";
                    lblMessage.Text = "";
                }
                else
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion

        #region Grid
        /// <summary>
        /// Only the SelectRow command is handled. CommandArgument carries the row's index within
        /// the current grid page, which picks that row's DataKeys entry, and the key value is the
        /// leave group id that is loaded into the form.
        /// </summary>
        protected void grvData_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    if (e.CommandName == "SelectRow")
                    {
                        string index = e.CommandArgument.ToString();
                        string id = grvLeaveGroups.DataKeys[Convert.ToInt32(index)].Value.ToString();
                        loadLeaveGroupDetails(Convert.ToInt32(id));
                    }
                }
                else
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /****Please do not change anything in this event****/
        protected void grvData_RowCreated(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            try
            {
                // Runs for every row the grid creates, but only the header row gets the sort
                // arrow. The arrow goes in the column whose SortExpression matches the one saved
                // by grvData_Sorting.
                if (e.Row.RowType == DataControlRowType.Header)
                {
                    int index = GetSortColumnIndex();
                    if (index != -1)
                    {
                        AddSortImage(index, e.Row);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }


        /// <summary>
        /// Method that retrieves the index of the SortExpression column
        /// </summary>
        /// <returns></returns>
        //--Please do not change anything in this method--//
        private int GetSortColumnIndex()
        {
            try
            {
                // Iterate through the Columns collection to determine the index
                // of the column being sorted.
                if (this.ViewState["SortExpression"] != null)
                {
                    foreach (DataControlField field in grvLeaveGroups.Columns)
                    {
                        // The first column whose SortExpression equals the saved one gives the
                        // index.
                        if (field.SortExpression == (string)ViewState["SortExpression"])
                        {
                            return grvLeaveGroups.Columns.IndexOf(field);
                        }
                    }
                }
                // -1 means nothing has been sorted yet or no column matches, and the header is
                // then left without an image.
                return -1;
            }
            catch (Exception ex)
            {
                // The redirect does not end the request, so the method still returns -1
                // afterwards.
                ExceptionRedirect(ex);
                return -1;
            }
        }

        /// <summary>
        /// Kept in ViewState so the direction survives postbacks. The first read stores Ascending
        /// when nothing has been saved yet.
        /// </summary>
        private SortDirection GridViewSortDirection
        {
            get
            {
                if (ViewState["sortDirection"] == null)
                    ViewState["sortDirection"] = SortDirection.Ascending;
                return (SortDirection)ViewState["sortDirection"];
            }
            set { ViewState["sortDirection"] = value; }
        }

        /// <summary>
        /// Adds a sorting image to the gridview header
        /// </summary>
        /// <param name="columnIndex"> Index of column to add the sorting image</param>
        /// <param name="headerRow">Gridview header</param>
        //--Please do not change anything in this method--//
        private void AddSortImage(int columnIndex, System.Web.UI.WebControls.GridViewRow headerRow)
        {
            // Create the sorting image based on the sort direction.
            System.Web.UI.WebControls.Image sortImage = new System.Web.UI.WebControls.Image();
            // The arrow shows the last stored direction: the ascending image for Ascending, and
            // the descending image otherwise.
            if (GridViewSortDirection == SortDirection.Ascending)
            {
                sortImage.ImageUrl = "../StyleSheet/images/Sort-Ascending-AZ.png";
                sortImage.ImageAlign = System.Web.UI.WebControls.ImageAlign.AbsMiddle;
            }
            else
            {
                sortImage.ImageUrl = "../StyleSheet/images/Sort-Descending-ZA.png";
                sortImage.ImageAlign = System.Web.UI.WebControls.ImageAlign.AbsMiddle;
            }

            // Add the image to the appropriate header cell.
            headerRow.Cells[columnIndex].Controls.Add(sortImage);
        }

        /// <summary>
        /// The direction flips on every sort request, whichever column is clicked. For example,
        /// with nothing stored the getter gives Ascending, so the first click stores Descending and
        /// sorts DESC, and a second click stores Ascending and sorts ASC.
        /// </summary>
        protected void grvData_Sorting(object sender, GridViewSortEventArgs e)
        {
            try
            {
                // Rows.Count counts only the rows shown on the current grid page. A page with one
                // row or none is not sorted, and the saved column and direction stay as they were.
                if (grvLeaveGroups.Rows.Count > 1)// If number of records not greter than 1 then need to stop sorting.
                {
                    // Takes any row out of edit mode before the grid is rebound.
                    grvLeaveGroups.EditIndex = -1;
                    ViewState["SortExpression"] = e.SortExpression;
                    if (GridViewSortDirection == SortDirection.Ascending)
                    {
                        GridViewSortDirection = SortDirection.Descending;
                        SortGridView(e.SortExpression, "DESC");
                    }
                    else
                    {
                        GridViewSortDirection = SortDirection.Ascending;
                        SortGridView(e.SortExpression, "ASC");
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void SortGridView(string sortExpression, string sortDirection)
        {
            try
            {
                // Sorts the cached table instead of fetching again. If the session entry is
                // missing or is not a DataTable, the as cast yields null and the next line throws
                // into the catch.
                DataTable dtRed = Session["Primary_DGT"] as DataTable;

                // DataView.Sort takes the form "column direction", for example "Name DESC". The
                // sort expression must name a column of the cached table.
                dtRed.DefaultView.Sort = sortExpression + " " + sortDirection;

                grvLeaveGroups.DataSource = dtRed.DefaultView;
                grvLeaveGroups.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        //Make the control to go to the said page
        protected void grvData_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                // Rebinds from the cached session table at the new page index, without fetching
                // again.
                grvLeaveGroups.PageIndex = e.NewPageIndex;
                grvLeaveGroups.DataSource = Session["Primary_DGT"];
                grvLeaveGroups.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion Grid End
    }
}
