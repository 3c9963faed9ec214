/*
 * Maintains leave types: it lists every type in a grid, lets the user pick a row to edit, and
 * saves new or changed types. The radio list chooses one of four expiry modes, and it decides
 * which duration fields are shown, validated and saved. The last fetched records are kept in the
 * session so that sorting and paging can rebind the grid without querying again. Sort column and
 * direction live in ViewState and are read back when the header row is rebuilt. Every handler
 * funnels exceptions into a redirect to the error page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Products.BusinessLogic;
using Products.BusinessObjects;

namespace Products.WebPages
{
    public partial class Leave_AddLeaveType : System.Web.UI.Page
    {
        /// <summary>
        /// A new page instance is built for each request, so this object carries no state between
        /// postbacks; the record being edited is tracked only through lblId.
        /// </summary>
        csLeaveType _clt = new csLeaveType();
        /// <summary>
        /// Session key for the cached leave-type table. The same key string is used by the
        /// leave-requests page, so the slot holds whichever table was loaded last.
        /// </summary>
        String primaryDataTable = "Primary_DGT";
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    if (!Page.IsPostBack)
                    {
                        LoadAllLeaveTypes();
                        btnClear_Click(null, null);
                    }
                }
                else Response.Redirect("~/WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #region PRIVATE FUNCTIONS
        /// <summary>
        /// Fills the form from the record with the given id and switches the button to "Update".
        /// Nothing changes if the record does not load with a positive Id.
        /// </summary>
        private void loadLeaveTypeDetails(int id)
        {
            _clt.InitializeById(id);
            if (_clt.Id > 0)
            {
                txtLeaveType.Text = _clt.Name.Trim();
                txtDescription.Text = _clt.Description.Trim();
                // Maps the stored flags to a radio index, checked in priority order: NeverExpires
                // gives 0, Expires gives 1, HasCyclePeriod gives 2, and anything else gives 3.
                radlstleaveParameters.SelectedIndex = (_clt.NeverExpires) ? 0 : ((_clt.Expires) ? 1: ((_clt.HasCyclePeriod)?2:3));
                // The change handler clears the duration boxes of whatever panel it shows, so it
                // has to run before the stored durations are written into them below.
                radlstLeaveParameters_SelectedIndexChanged(null, null);
                txtAfterDuration.Text = _clt.ExpiresAfterDuration.ToString();
                txtCycleDuration.Text = _clt.CycleDuration.ToString();
                txtAllocatedDays.Text = _clt.AllocatedDays.ToString();
                chkIsActive.Checked = _clt.IsActive;
                lblId.Text = _clt.Id.ToString().Trim();
                btnAdd.Text = "Update";
                _clt.CurrentUser = ((String[])Session["CurrentUser"])[1].Trim();
            }
        }
        /// <summary>
        /// Loads all leave types into the session cache and binds the grid to that cached table,
        /// which is also the source for later sorts and page changes.
        /// </summary>
        private void LoadAllLeaveTypes()
        {
            _clt.CurrentUser = ((String[])Session["CurrentUser"])[1].Trim();
            Session[primaryDataTable] = _clt.GetRecords();
            grvLeaveTypes.DataSource = Session[primaryDataTable];
            grvLeaveTypes.DataBind();
        }
        /// <summary>
        /// endResponse is false so that the redirect does not abort the thread. Newlines in the
        /// message are replaced with spaces so that it stays on a single query-string line.
        /// </summary>
        private void ExceptionRedirect(Exception ex)
        {
            Response.Redirect("~/WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }
        #endregion
        #region CONTROLS
        /// <summary>
        /// Validates only the fields that the chosen mode uses, copies the form into the leave-type
        /// object and saves it. The record is inserted or updated depending on whether lblId holds
        /// an id.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    bool success = true; string message = null;
                    // Index 0 ("never expires") uses no numeric fields, so it skips validation
                    // entirely.
                    if (radlstleaveParameters.SelectedIndex > 0)
                    {
                        int x;
                        switch (radlstleaveParameters.SelectedIndex)
                        {
                            // Mode 1 needs a whole number in the after-duration box. For example,
                            // "6" passes, while "6.5" or an empty box fails.
                            case 1: if (!int.TryParse(txtAfterDuration.Text, out x)) { success = false; message = "Please enter a valid number of months in the 'After Duration' Field"; }
                            break;
                            case 2:
                                if (!int.TryParse(txtCycleDuration.Text, out x)) { success = false; message = "Please enter a valid number of months in the 'Cycle Duration' Field"; }
                                // Allocated days are checked only when the cycle duration parsed,
                                // so just the first error message is shown.
                                if (success) { if (!int.TryParse(txtAllocatedDays.Text, out x)) { success = false; message = "Please enter a valid number of days in the 'Allocated Days' Field"; } }
                                break;
                            case 3: if (!int.TryParse(txtAllocatedDays.Text, out x)) { success = false; message = "Please enter a valid number of days in the 'Allocated Days' Field"; }
                                break;
                        }
                    }
                    if (success)
                    {
                        _clt.CurrentUser = ((String[])Session["CurrentUser"])[1].Trim();
                        _clt.Name = txtLeaveType.Text.Trim();
                        _clt.Description = txtDescription.Text.Trim();
                        // Exactly one of the four flags ends up true. Every duration that does not
                        // belong to the chosen mode is stored as 0, so values left over in hidden
                        // boxes are ignored.
                        _clt.NeverExpires = (radlstleaveParameters.SelectedIndex == 0) ? true : false;
                        _clt.Expires = (radlstleaveParameters.SelectedIndex == 1) ? true : false;
                        _clt.ExpiresAfterDuration = (_clt.Expires) ? Convert.ToInt32(txtAfterDuration.Text) : 0;
                        _clt.HasCyclePeriod = (radlstleaveParameters.SelectedIndex == 2) ? true : false;
                        _clt.CycleDuration = (_clt.HasCyclePeriod) ? Convert.ToInt32(txtCycleDuration.Text) : 0;
                        _clt.SpecialLeave = (radlstleaveParameters.SelectedIndex == 3) ? true : false;
                        // Allocated days apply to both mode 2 and mode 3. For example, with index
                        // 2, a cycle of "12" and allocated days of "21", the object gets
                        // CycleDuration 12, AllocatedDays 21 and ExpiresAfterDuration 0.
                        _clt.AllocatedDays = (_clt.HasCyclePeriod || _clt.SpecialLeave) ? Convert.ToInt32(txtAllocatedDays.Text) : 0;
                        _clt.IsActive = chkIsActive.Checked;
                        // An empty label means no row was loaded, and 0 is sent as the Id.
                        _clt.Id = (lblId.Text.Trim().Length > 0) ? Convert.ToInt32(lblId.Text.Trim()) : 0;
                        // The name check comes after the numeric checks, so a blank name is
                        // reported only once the durations are valid.
                        if (txtLeaveType.Text.Trim().Length > 0)
                        {
                            String result = _clt.InsertOrUpdate();
                            // Only the exact string "SUCCESS" clears the message label; any other
                            // returned text is shown to the user as it is.
                            lblMessage.Text = (result == "SUCCESS") ? "" : result;
                            // Writes back whatever Id the object holds after the save, so a later
                            // click posts that Id. The grid is then reloaded to show the change.
                            lblId.Text = _clt.Id.ToString();
                            LoadAllLeaveTypes();
                        }
                        else lblMessage.Text = "Please enter alternative Leave Name.";
                    }
                    else
                    {
                        lblMessage.Text = message.Trim();
                    }
                }
                else Response.Redirect("~/WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Resets the form to a new, active, never-expiring type. It is also called from Page_Load
        /// with null arguments.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    txtLeaveType.Text = ""; txtDescription.Text = ""; radlstleaveParameters.SelectedIndex = 0;
                    radlstLeaveParameters_SelectedIndexChanged(null, null); chkIsActive.Checked = true; lblId.Text = "";
                    btnAdd.Text = "Save"; lblMessage.Text = "";
                }
                else Response.Redirect("~/WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion
        #region GRIDVIEW RELATED
        /// <summary>
        /// Built-in sort and page commands are ignored here because the Sorting and
        /// PageIndexChanging handlers deal with them. A custom "SelectRow" command carries the row
        /// index, which is used to look up the record id through DataKeys.
        /// </summary>
        protected void grvData_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    switch (e.CommandName)
                    {
                        case "Sort":
                            break;
                        case "Page":
                            break;
                        default:
                            if (e.CommandName == "SelectRow")
                            {
                                String selectedIndex = e.CommandArgument.ToString();
                                String id = grvLeaveTypes.DataKeys[Convert.ToInt32(selectedIndex)].Value.ToString();
                                loadLeaveTypeDetails(Convert.ToInt32(id));
                            }
                            break;
                    }
                }
                else Response.Redirect("~/WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// On the header row only, adds an arrow to the column that is currently sorted, if there
        /// is one.
        /// </summary>
        protected void grvData_RowCreated(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.Header)
                {
                    int columnIndex = GetSortColumnIndex();
                    if (columnIndex != -1)
                    {
                        AddSortImage(columnIndex, e.Row);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Returns the index of the grid column whose SortExpression matches the one saved in
        /// ViewState. It returns -1 when no sort has been saved or no column matches.
        /// </summary>
        private int GetSortColumnIndex()
        {
            try
            {
                if (ViewState["SortExpression"] != null)
                {
                    foreach (DataControlField field in grvLeaveTypes.Columns)
                    {
                        if (field.SortExpression == (String)ViewState["SortExpression"])
                        {
                            return grvLeaveTypes.Columns.IndexOf(field);
                        }
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
                return -1;
            }
        }
        /// <summary>
        /// Kept in ViewState so that it survives postbacks. The first read stores and returns
        /// Ascending.
        /// </summary>
        private SortDirection GridViewSortDirection
        {
            get
            {
                if (ViewState["sortDirection"] == null)
                {
                    ViewState["sortDirection"] = SortDirection.Ascending;
                }

                return (SortDirection)ViewState["sortDirection"];
            }
            set { ViewState["sortDirection"] = value; }
        }
        private void AddSortImage(int columnIndex, GridViewRow headerRow)
        {
            Image sortImage = new Image();

            if (GridViewSortDirection == SortDirection.Ascending)
            {
                sortImage.ImageUrl = "../StyleSheet/images/Sort-Ascending-AZ.png";
                sortImage.ImageAlign = ImageAlign.AbsMiddle;
            }
            else
            {
                sortImage.ImageUrl = "../StyleSheet/images/Sort-Descending-ZA.png";
                sortImage.ImageAlign = ImageAlign.AbsMiddle;
            }
            headerRow.Cells[columnIndex].Controls.Add(sortImage);
        }
        /// <summary>
        /// Flips the single stored direction and re-sorts the cached table. Because the direction
        /// is shared by all columns, the first click on any column sorts descending, and a click on
        /// another column continues the toggle.
        /// </summary>
        protected void grvData_Sorting(object sender, GridViewSortEventArgs e)
        {
            try
            {
                // Sorting happens only when the grid shows more than one row.
                if (grvLeaveTypes.Rows.Count > 1)
                {
                    grvLeaveTypes.EditIndex = -1;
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
        /// <summary>
        /// Sorts the default view of the cached table, for example "Name DESC", and rebinds the
        /// grid to it. If the session has lost the table, dt is null, and the resulting exception
        /// is caught and redirected.
        /// </summary>
        private void SortGridView(String sortExpression, String sortDirection)
        {
            try
            {
                DataTable dt = Session[primaryDataTable] as DataTable;
                dt.DefaultView.Sort = sortExpression + " " + sortDirection;
                grvLeaveTypes.DataSource = dt.DefaultView;
                grvLeaveTypes.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Rebinds the grid from the cached table at the requested page, without querying the
        /// records again.
        /// </summary>
        protected void grvData_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                grvLeaveTypes.PageIndex = e.NewPageIndex;
                grvLeaveTypes.DataSource = Session[primaryDataTable];
                grvLeaveTypes.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Hides all three panels, then shows and empties only the panels that the selected mode
        /// uses: 1 shows the expiry duration, 2 shows the cycle and allocated days, and 3 shows
        /// allocated days. Index 0 leaves them all hidden.
        /// </summary>
        protected void radlstLeaveParameters_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                pnlExpires.Visible = false; pnlCycle.Visible = false; pnlAllocatedDays.Visible = false;
                if (radlstleaveParameters.SelectedIndex > 0)
                {
                    switch (radlstleaveParameters.SelectedIndex)
                    {
                        case 1:txtAfterDuration.Text = null; pnlExpires.Visible = true;
                            break;
                        case 2:txtCycleDuration.Text = null; pnlCycle.Visible = true; txtAllocatedDays.Text = null; pnlAllocatedDays.Visible = true;
                            break;
                        case 3:txtAllocatedDays.Text = null; pnlAllocatedDays.Visible = true;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion
    }
}
