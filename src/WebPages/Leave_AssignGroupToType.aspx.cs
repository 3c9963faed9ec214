/*
 * Lets a signed-in user link a leave group to a leave type with a number of days, a description
 * and an active flag, and edit or list those links. On the first request it fills the group and
 * type dropdowns, each with a placeholder row at index 0, binds the grid from the relation object
 * and clears the form. Selecting a grid row loads that relation into the form, and the save button
 * validates it and calls InsertOrUpdate. The record id travels between postbacks in lblId, the
 * grid's table is cached in Session["Primary_DGT"], and ViewState holds the sort column and
 * direction used for sorting and the header arrow.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using BusinessLogic = Products.BusinessLogic;
using BusinessObjects= Products.BusinessObjects;

namespace Products.WebPages
{
    public partial class Leave_AssignGroupToType : System.Web.UI.Page
    {
        /// <summary>
        /// A new instance is made with each page object, so it keeps no values between requests;
        /// handlers set its properties before each call.
        /// </summary>
        BusinessObjects.csLeaveGroupLeaveTypeRelation _cgtr = new BusinessObjects.csLeaveGroupLeaveTypeRelation();

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The user check runs on every request here, postbacks included. The redirect
                // below does not end the request, so the button and grid handlers check
                // Session["CurrentUser"] again.
                if (Session["CurrentUser"] != null)
                {
                    if (!this.Page.IsPostBack)
                    {
                        LoadGroups();

                        LoadTypes();

                        LoadAllLeaveGroupsLeaveTypes();

                        // Must run after LoadGroups and LoadTypes, because it selects index 0 of
                        // both dropdowns, the placeholder rows those methods insert.
                        btnClear_Click(null, null);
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

        private void ExceptionRedirect(Exception ex)
        {
            // Passing false lets the request finish after the redirect. Newlines in the message
            // become spaces before it goes into the query string.
            Response.Redirect("~/WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

        private void LoadGroups()
        {
            // Group options come from a new csLeaveGroup's GetRecords. The returned table needs ID
            // and Name columns for the placeholder row and the bindings.
            BusinessObjects.csLeaveGroup lg = new BusinessObjects.csLeaveGroup();
            DataTable dt = lg.GetRecords();

            // The placeholder gets ID -1, so index 0 means no group chosen.
            DataRow drNew = dt.NewRow();
            drNew["ID"] = "-1";
            drNew["Name"] = "Please Select";
            dt.Rows.InsertAt(drNew, 0);

            ddlGroup.DataTextField = "Name";
            ddlGroup.DataValueField = "ID";
            ddlGroup.DataSource = dt;
            ddlGroup.DataBind();
        }

        private void LoadTypes()
        {
            BusinessObjects.csLeaveType lt = new BusinessObjects.csLeaveType();
            // Type options come from GetStandardRecords and get the same ID -1 placeholder at
            // index 0.
            DataTable dt = lt.GetStandardRecords();

            DataRow drNew = dt.NewRow();
            drNew["ID"] = "-1";
            drNew["Name"] = "Please Select";
            dt.Rows.InsertAt(drNew, 0);

            ddlType.DataTextField = "Name";
            ddlType.DataValueField = "ID";
            ddlType.DataSource = dt;
            ddlType.DataBind();
        }

        private void LoadAllLeaveGroupsLeaveTypes()
        {
            // Element 1 of the string array in Session["CurrentUser"], trimmed, is given to the
            // relation object before the fetch.
            _cgtr.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
            // Leave_AddGroup writes the same session key, so the cache holds the table of
            // whichever of the two pages loaded it last.
            Session["Primary_DGT"] = _cgtr.GetRecords();
            grvLeaveDays.DataSource = Session["Primary_DGT"];
            grvLeaveDays.DataBind();
        }

        private void loadLeaveGroupTypeRelationDetails(int id)
        {
            // The form changes only when InitializeById leaves a positive Id, so an id that yields
            // no record leaves the form untouched.
            _cgtr.InitializeById(id);

            if (_cgtr.Id > 0)
            {
                // Setting SelectedValue to a value that is not among the items throws, and the
                // exception ends in the RowCommand catch and the error page.
                ddlGroup.SelectedValue = _cgtr.LeaveGroupId.ToString();
                ddlType.SelectedValue = _cgtr.LeaveTypeId.ToString();
                txtNoDays.Text = _cgtr.NumberOfDays.ToString().Trim();
                txtDesc.Text = _cgtr.Description.Trim();
                chkIsActive.Checked = _cgtr.IsActive;
                lblId.Text = _cgtr.Id.ToString().Trim();
                btnAdd.Text = "Update";

                _cgtr.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
            }
        }

        #region Button(s)
        /// <summary>
        /// Every check runs, and each failure sets isValid to false and overwrites lblMessage, so
        /// when several fail the message of the last one shows. For example, no group chosen and an
        /// empty day count shows "Please enter Number of days."
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null && ddlGroup.SelectedValue != null)
                {
                    bool isValid = true;

                    //Leave group is mandatory
                    if (ddlGroup.SelectedIndex <= 0) // Index = 0 is a header
                    {
                        // Index 0 is the placeholder row and -1 means nothing is selected; both
                        // fail this check.
                        isValid = false;
                        lblMessage.Text = "Please select a Group.";
                    }

                    //Leave Type is mandatory
                    if (ddlType.SelectedIndex <= 0)
                    {
                        isValid = false;
                        lblMessage.Text = "Please select leave type.";
                    }

                    //Number of days
                    if (txtNoDays.Text.Trim().Length > 0)
                    {
                        // The text must parse as a double and be nonzero. The parsed value is
                        // stored on _cgtr at once, even when another check fails.
                        if (double.TryParse(txtNoDays.Text.Trim(), out double noDays) && noDays != 0)
                            _cgtr.NumberOfDays = Convert.ToDouble(txtNoDays.Text.Trim());
                        else
                        {
                            isValid = false;
                            lblMessage.Text = "Please enter numeric data on Number Of Days.";
                        }
                    }
                    else
                    {
                        // An empty or all-space day count lands here.
                        isValid = false;
                        lblMessage.Text = "Please enter Number of days.";
                    }
                    

                    // Group, type and other fields are copied to the object only after every check
                    // has passed.
                    if (isValid)
                    {
                        _cgtr.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
                        _cgtr.LeaveGroupId = Convert.ToInt32(ddlGroup.SelectedValue.ToString().Trim());
                        _cgtr.LeaveTypeId = Convert.ToInt32(ddlType.SelectedValue.ToString().Trim());
                        
                        _cgtr.Description = txtDesc.Text.Trim();
                        _cgtr.IsActive = chkIsActive.Checked;
                        // lblId holds the id of the record loaded from the grid; empty means a new
                        // record. For example, "5" gives Id 5, and "" gives 0.
                        _cgtr.Id = lblId.Text.Trim().Length > 0 ? Convert.ToInt32(lblId.Text.Trim()) : 0;

                        // The save runs only for a day count above zero; for example, 2.5 saves
                        // and -1 does not.
                        if (_cgtr.NumberOfDays > 0)
                        {
                            // Any result other than SUCCESS is shown as the message, and SUCCESS
                            // clears it.
                            string result = _cgtr.InsertOrUpdate();
                            lblMessage.Text = result != "SUCCESS" ? result : "";
                            // Writes back whatever Id the object holds after the save, and the
                            // next click sends this value as the record id.
                            lblId.Text = _cgtr.Id.ToString();
                            // Refetches so the grid and the session cache show the change.
                            LoadAllLeaveGroupsLeaveTypes();
                        }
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

        /// <summary>
        /// Resets both dropdowns to their placeholders, clears the texts and lblId, checks Active
        /// and labels the button Save.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    ddlGroup.SelectedIndex = 0;
                    ddlType.SelectedIndex = 0;
                    txtNoDays.Text = "";
                    txtDesc.Text = "";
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
        protected void grvData_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // Only SelectRow is handled. CommandArgument is the row's index on the current
                    // grid page, which selects its DataKeys entry, and the key value is the
                    // relation id that is loaded into the form.
                    if (e.CommandName == "SelectRow")
                    {
                        string index = e.CommandArgument.ToString();
                        string id = grvLeaveDays.DataKeys[Convert.ToInt32(index)].Value.ToString();
                        loadLeaveGroupTypeRelationDetails(Convert.ToInt32(id));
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
                // Only the header row gets the sort arrow, in the column whose SortExpression
                // matches the one saved by grvData_Sorting.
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
                    foreach (DataControlField field in grvLeaveDays.Columns)
                    {
                        // The first column whose SortExpression equals the saved one gives the
                        // index.
                        if (field.SortExpression == (string)ViewState["SortExpression"])
                        {
                            return grvLeaveDays.Columns.IndexOf(field);
                        }
                    }
                }
                // -1 means no sort yet or no matching column, and the header is left without an
                // image.
                return -1;
            }
            catch (Exception ex)
            {
                // The redirect does not stop execution, so -1 is still returned.
                ExceptionRedirect(ex);
                return -1;
            }
        }

        /// <summary>
        /// Stored in ViewState so the direction survives postbacks. The first read stores Ascending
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
            // The arrow follows the last stored direction: the ascending image for Ascending, and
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
        /// The direction flips on each request, whichever column is clicked. For example, the first
        /// click reads the default Ascending, stores Descending and sorts DESC, and the next click
        /// sorts ASC.
        /// </summary>
        protected void grvData_Sorting(object sender, GridViewSortEventArgs e)
        {
            try
            {
                // Rows.Count covers only the current grid page. With one row or none shown,
                // nothing is sorted and the saved state is kept.
                if (grvLeaveDays.Rows.Count > 1)// If number of records not greter than 1 then need to stop sorting.
                {
                    // Takes any row out of edit mode before the grid is rebound.
                    grvLeaveDays.EditIndex = -1;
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
                // Uses the cached table instead of fetching again. A missing or non-DataTable
                // entry gives null, and the next line throws into the catch.
                DataTable dtRed = Session["Primary_DGT"] as DataTable;

                // The sort string has the form "column direction", for example "Name ASC". The
                // expression must name a column of the cached table.
                dtRed.DefaultView.Sort = sortExpression + " " + sortDirection;

                grvLeaveDays.DataSource = dtRed.DefaultView;
                grvLeaveDays.DataBind();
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
                grvLeaveDays.PageIndex = e.NewPageIndex;
                grvLeaveDays.DataSource = Session["Primary_DGT"];
                grvLeaveDays.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion Grid End
    }
}
