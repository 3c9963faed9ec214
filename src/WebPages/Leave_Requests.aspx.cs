/*
 * Lets a user who passes the group-manager check review the leave requests in one grid, open one
 * request, record a decision and e-mail the applicant. Picking a row fills the read-only details,
 * checks the remaining balance to decide whether the decision list can be changed, and lists the
 * files attached to that request. A second grid downloads an attachment by handing its id through
 * the session to the download page. Both grids share the sort, page and command handlers, which
 * tell them apart by control ID and use separate session caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Products.BusinessLogic;
using Products.BusinessObjects;
using System.Globalization;
using System.Text;

namespace Products.WebPages
{
    public partial class Leave_Requests : System.Web.UI.Page
    {
        /// <summary>
        /// Session keys for the two cached grid sources. The primary key string is also used by the
        /// leave-type page.
        /// </summary>
        String primaryDataTable = "Primary_DGT"; String storedFilesDataTable = "StoredFiles_DGT";
        csLeaveApplication _la = new csLeaveApplication();
        csUtilities _util = new csUtilities();

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    if (!Page.IsPostBack)
                    {
                        // Users who fail the group-manager check are sent back to the referring
                        // page, or to the dashboard when there is no referrer.
                        if (_la.UserIsGroupManager(((String[])Session["CurrentUser"])[1]))
                        {
                            LoadAllLeaveApps(0, ((String[])Session["CurrentUser"])[1].Trim());
                            _la.CurrentUser = ((String[])Session["CurrentUser"])[1].Trim();
                            divRequesrDtls.Visible = true;
                        }
                        else
                        {
                            Response.Redirect(Request.UrlReferrer != null ? Request.UrlReferrer.ToString() : "~/WebPages/DashBoard.aspx", false);
                        }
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
        private void ExceptionRedirect(Exception ex)
        {
            Response.Redirect("~/WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }
        /// <summary>
        /// The id argument is not read here; the list is fetched for userName only, cached in the
        /// session and bound to the requests grid.
        /// </summary>
        private void LoadAllLeaveApps(int id, String userName)
        {
            _la.CurrentUser = userName;
            Session[primaryDataTable] = _la.GetAllLeavApp(0, "", "", DateTime.Now, userName, false, "G");
            grvLeaveRequests.DataSource = Session[primaryDataTable];
            grvLeaveRequests.DataBind();
        }
        /// <summary>
        /// Fills the detail panel for the selected request. The page relies on elements 0 and 1 of
        /// the session's CurrentUser array here and in later handlers.
        /// </summary>
        private void loadLeaveAppDetails(int id)
        {
            _la.InitializeById(id);
            if (_la.Id > 0)
            {
                UserClass _u = new UserClass(); _u.UserId = _la.EmployeeId;
                _u.GetUserFromDb();
                txtEmployee.Text = _u.FirstName + " " + _u.LastName;
                txtDays.Text = _la.TotalDays.ToString();
                // The dates are shown in the "YMD" format and parsed back further down with '-'
                // turned into '/', so FormatDate has to produce year, month and day in that order.
                txtDateFrom.Text = _util.FormatDate(_la.StartDate, "YMD");
                txtDateTo.Text = _util.FormatDate(_la.EndDate, "YMD");
                txtComment.Text = _la.Comment.ToString().Trim();
                lblEmployeeId.Text = _la.EmployeeId.ToString();
                lblDateCreated.Text = _la.CreatedDate.ToString();
                csLeaveType _lt = new csLeaveType();
                _lt.InitializeById(_la.LeaveTypeId);
                txtLeaveType.Text = _lt.Name;
                lblId.Text = _la.Id.ToString().Trim();
                _la.CurrentUser = ((String[])Session["CurrentUser"])[1].Trim();
                txtReferenceCode.Text = _la.ReferenceCode.Trim();
                DataTable dT = new csLeaveApplication().GetDaysRemaining(_u.UserId, _la.LeaveTypeId, DateTime.ParseExact(txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault), DateTime.ParseExact(txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault));
                // The decision list stays editable when column 1 of the first row returned by
                // GetDaysRemaining is positive, or when the request has unpaid days.
                if (Convert.ToInt32(dT.Rows[0].ItemArray[1]) > 0 || _la.UnpaidDays > 0)
                {
                    ddlDecision.SelectedIndex = 0; ddlDecision.Enabled = true;
                }
                else
                {
                    // Otherwise the choice is fixed at index 2 and locked.
                    ddlDecision.SelectedIndex = 2; ddlDecision.Enabled = false;
                }
                btnUpdate.Enabled = true;
                // Drops the previous request's file list before the new one is loaded into the
                // same session slot.
                Session.Remove(storedFilesDataTable);
                PopulateStoredFilesGridView();
            }
        }
        #region FILE MANAGEMENT  
        private void PopulateStoredFilesGridView()
        {
            try
            {
                csUploadFiles _uf = new csUploadFiles();
                _uf.ParentTable = "tbl_TALDAREN_LeaveApplication";
                // The parent id is read from lblId, so lblId has to be filled, as
                // loadLeaveAppDetails does, before this method runs.
                _uf.ParentId = Convert.ToInt32(lblId.Text); _uf.Flag = 'A';
                Session[storedFilesDataTable] = _uf.SelectRecords();
                grvStoredFiles.DataSource = Session[storedFilesDataTable];
                grvStoredFiles.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion
        #endregion
        #region GRIDVIEW RELATED
        /// <summary>
        /// One handler serves both grids, and the sender's ID decides the branch. In each case the
        /// command argument is a row index that is turned into a record id through DataKeys.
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
                            if (((GridView)sender).ID.Equals("grvLeaveRequests"))
                            {
                                if (e.CommandName.Equals("SelectRow"))
                                {
                                    loadLeaveAppDetails(Convert.ToInt32(grvLeaveRequests.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString()));
                                }
                            }
                            else if (((GridView)sender).ID.Equals("grvStoredFiles"))
                            {
                                if (e.CommandName.Equals("DownloadRecord"))
                                {
                                    // The download page reads this key and removes it, so the id
                                    // is used for only one download.
                                    Session["FileId"] = grvStoredFiles.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString();
                                    Response.Redirect("~/WebPages/FileUploadPages/DownloadFile.aspx?", false);
                                }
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
        /// Acts only when a request is loaded (lblId is not empty) and a decision beyond index 0 is
        /// chosen.
        /// </summary>
        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    if (lblId.Text.Length > 0)
                    {
                        if (ddlDecision.SelectedIndex > 0)
                        {
                            // Element 0 of the CurrentUser array is parsed as the supervisor id,
                            // and element 1 is passed to the update call.
                            _la.SupervisorId = Convert.ToInt32(((String[])Session["CurrentUser"])[0]);
                            _la.UpdateLeaveRequest((lblId.Text.Trim().Length > 0) ? Convert.ToInt32(lblId.Text.Trim()) : 0, ddlDecision.SelectedValue, txtSupervisorCom.Text, DateTime.Now, ((String[])Session["CurrentUser"])[1].Trim(), false, "I");
                            // The e-mail is built from the detail fields, so it has to be sent
                            // before the list reload, and SendEmail itself clears those fields.
                            SendEmail();
                            LoadAllLeaveApps(0, ((String[])Session["CurrentUser"])[1].Trim());
                            // Stays disabled until another request is selected from the grid.
                            btnUpdate.Enabled = false;
                        }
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
        /// Adds a sort arrow to the header of whichever grid raised the event. Both grids read the
        /// same ViewState entries, so a sort saved by one grid also marks a column with the same
        /// expression in the other.
        /// </summary>
        protected void grvData_RowCreated(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.Header)
                {
                    int columnIndex = GetSortColumnIndex((GridView)sender);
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
        /// Returns the index of the column in the given grid whose SortExpression matches the saved
        /// one, or -1 when none matches.
        /// </summary>
        private int GetSortColumnIndex(GridView sender)
        {
            try
            {
                if (ViewState["SortExpression"] != null)
                {
                    foreach (DataControlField field in sender.Columns)
                    {
                        if (field.SortExpression == (String)ViewState["SortExpression"])
                        {
                            return sender.Columns.IndexOf(field);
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
        /// A single direction is stored for both grids. It defaults to Ascending on the first read
        /// and persists in ViewState across postbacks.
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
        /// Toggles the shared direction and re-sorts the grid that was clicked, but only when it
        /// shows more than one row.
        /// </summary>
        protected void grvData_Sorting(object sender, GridViewSortEventArgs e)
        {
            try
            {
                if (((GridView)sender).Rows.Count > 1)
                {
                    ((GridView)sender).EditIndex = -1;
                    ViewState["SortExpression"] = e.SortExpression;
                    if (GridViewSortDirection == SortDirection.Ascending)
                    {
                        GridViewSortDirection = SortDirection.Descending;
                        SortGridView(((GridView)sender), e.SortExpression, "DESC");
                    }
                    else
                    {
                        GridViewSortDirection = SortDirection.Ascending;
                        SortGridView(((GridView)sender), e.SortExpression, "ASC");
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        private void SortGridView(GridView sender, String sortExpression, String sortDirection)
        {
            try
            {
                // Any grid other than grvLeaveRequests is sorted from the stored-files cache.
                DataTable dt = (sender.ID.Equals("grvLeaveRequests")) ? Session[primaryDataTable] as DataTable : Session[storedFilesDataTable] as DataTable;
                dt.DefaultView.Sort = sortExpression + " " + sortDirection;
                sender.DataSource = dt.DefaultView;
                sender.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Rebinds the grid that raised the event from its own cached table at the new page index.
        /// </summary>
        protected void grvData_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                ((GridView)sender).PageIndex = e.NewPageIndex;
                ((GridView)sender).DataSource = (((GridView)sender).ID.Equals("grvLeaveRequests")) ? Session[primaryDataTable] : Session[storedFilesDataTable];
                ((GridView)sender).DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion
        #region EMAIL RELATED
        /// <summary>
        /// Builds the notification to the applicant, clears the detail form, and then sends the
        /// message.
        /// </summary>
        private void SendEmail()
        {
            csEmail _email = new csEmail();
            _email.UserId = Convert.ToInt32(((string[])Session["CurrentUser"])[0]);
            // RetrieveEmailAddress reads lblEmployeeId, and the body reads the text boxes, so both
            // calls have to come before the fields are cleared below.
            _email.To.Add(RetrieveEmailAddress());
            _email.Subject = txtEmployee.Text + " Requested " + txtLeaveType.Text;
            string[] supervisorDetails = RetrieveSupervisorDetails();
            _email.Body = GenerateEmailBody(supervisorDetails[0], supervisorDetails[1]);
            lblId.Text = null;
            lblEmployeeId.Text = null;
            txtEmployee.Text = null;
            txtDays.Text = null;
            txtDateFrom.Text = null;
            txtDateTo.Text = null;
            txtLeaveType.Text = null;
            txtComment.Text = null;
            txtSupervisorCom.Text = null;
            ddlDecision.SelectedIndex = 0;
            // The message has been fully built by now, so clearing the form beforehand does not
            // affect its contents.
            _email.SendEmail();
        }
        /// <summary>
        /// Looks up the applicant by the id in lblEmployeeId and returns that user's trimmed e-mail
        /// address.
        /// </summary>
        private String RetrieveEmailAddress()
        {
            UserClass user = new UserClass();
            user.UserId = Convert.ToInt32(lblEmployeeId.Text);
            user.GetUserFromDb();
            return user.Email.Trim();
        }
        /// <summary>
        /// Returns a two-element array for the signed-in user: index 0 is the trimmed e-mail
        /// address and index 1 is the trimmed telephone number.
        /// </summary>
        private String[] RetrieveSupervisorDetails()
        {
            UserClass user = new UserClass();
            user.UserId = Convert.ToInt32(((string[])Session["CurrentUser"])[0]);
            user.GetUserFromDb();
            return new string[] { user.Email.Trim(), user.Telephone.Trim() };
        }
        /// <summary>
        /// Composes the plain-text body from the detail fields still on the form, with the
        /// supervisor's contact details at the end. Element 2 of the CurrentUser array is used as
        /// the name of the person deciding.
        /// </summary>
        private String GenerateEmailBody(String supervisorEmailAddress, String supervisorContactNo)
        {
            StringBuilder emailBody = new StringBuilder();
            emailBody.Append(txtEmployee.Text + " has requested to take time off from ");
            // The displayed date is parsed as yyyy/MM/dd and reformatted as "dd MMM yyyy", so the
            // text has to be in year-month-day order or the parse throws.
            emailBody.Append(DateTime.ParseExact(txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd",
                        CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault).ToString("dd MMM yyyy"));
            emailBody.Append(" to " + DateTime.ParseExact(txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd",
                        CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault).ToString("dd MMM yyyy"));
            emailBody.Append(" using their " + txtLeaveType.Text + ".\nThe total days amount to ");
            emailBody.Append(Convert.ToDouble(txtDays.Text) + ".\n\n");
            emailBody.Append("Applicant's comments: " + txtComment.Text);
            // "yyy" pads the year to at least three digits, so four-digit years print in full.
            emailBody.Append("\n\nDate of Application: " + Convert.ToDateTime(lblDateCreated.Text).ToString("dd MMM yyy") + ".\n\n");
            emailBody.Append("----------------------------------------------------------------------------");
            // The decision wording is the visible text of the selected drop-down item, not its
            // value.
            emailBody.Append("\n\n" + ((string[])Session["CurrentUser"])[2] + " has commited to " + ddlDecision.SelectedItem.Text);
            emailBody.Append(" your leave request.\n\nSupervisor's comments: " + txtSupervisorCom.Text);
            emailBody.Append("\n\nDate of Response: " + DateTime.Today.ToString("dd MMM yyy") + ".\n\n");
            emailBody.Append("Supervisor's Contact Number: " + supervisorContactNo);
            emailBody.Append("\nSupervisor's Email Address: " + supervisorEmailAddress);
            return emailBody.ToString().Trim();
        }
        #endregion
        /// <summary>
        /// Toggles the attachments panel. It acts only when the panel's visibility and the button
        /// text agree; if they disagree, nothing changes.
        /// </summary>
        protected void btnShowAttachments_Click(object sender, EventArgs e)
        {
            try
            {
                if (pnlLinkedAttachments.Visible && btnShowAttachments.Text.Equals("Hide Attachments"))
                {
                    pnlLinkedAttachments.Visible = false;
                    btnShowAttachments.Text = "Show Attachments";
                }
                else if (!pnlLinkedAttachments.Visible && btnShowAttachments.Text.Equals("Show Attachments"))
                {
                    pnlLinkedAttachments.Visible = true;
                    btnShowAttachments.Text = "Hide Attachments";
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
    }
}
