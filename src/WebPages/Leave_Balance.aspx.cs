/*
 * Maintains leave-balance records for employees. The save handler validates the employee, days and
 * leave-type selections, copies the form into the shared csLeaveBalance object and calls
 * InsertOrUpdate; choosing a row in the balances grid loads that record back into the form through
 * the same object. Both grids share one set of row-command, sorting and paging handlers that tell
 * them apart by control ID and rebind from DataTables kept in Session, with the sort column and
 * direction in ViewState. Session["CurrentUser"] holds a string array: element 0 is matched
 * against employee IDs and element 1 is passed as CurrentUser; exceptions go to the error page.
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
using System.Web.UI.WebControls.WebParts;
using Products.BusinessLogic;
using System.Text;
using System.Globalization;

namespace Products.WebPages
{
    public partial class Leave_Balance : System.Web.UI.Page
    {   
        //  ***************      //       ************   //    
        //  Declaration Section  //       Global Methods //
        //  ***************      //       ************   //
        private csLeaveBalance _lb = new csLeaveBalance();
        /// <summary>
        /// Page fields live for one request only, so every handler sets the _lb properties it needs
        /// again before calling into it.
        /// </summary>
        private csUtilities _util = new csUtilities();

        // ...................... //    ............................. //    ........... //    
        //    Ui and Pages Control Methods (buttons, controls etc.)  //    Handlers  //
        // ...................... //    ............................. //    ........... //

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Nothing runs for client callbacks; on a normal request without a CurrentUser
                // entry the user is sent to the login page.
                if (!Page.IsCallback)
                {
                    if (Session["CurrentUser"] != null)
                    {
                        if (!Page.IsPostBack)
                        {
                            // LoadEmployees must run before LoadAllLeaveBalance because it
                            // preselects the session user, and the grid is filled only when a real
                            // employee (index above 0) is selected; passing 0 makes
                            // LoadAllLeaveBalance fall back to the session user's ID.
                            LoadTypes();
                            LoadEmployees();
                            LoadAllLeaveBalance(0);
                            
                            _lb.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
                            // Calling the clear handler directly, with null arguments, resets the
                            // form to a blank entry for the session user.
                            btnClear_Click(null, null);
                        }
                    }
                    else
                        GoToLogIn();
                }
            }
            catch (Exception except)
            {
                ExceptionRedirect(except);
            }
        }

        private void GoToLogIn()
        {
            Response.Redirect("~/WebPages/LoginPage.aspx", false);
        }

        private void ExceptionRedirect(Exception ex)
        {
            // Newlines are replaced with spaces so the exception message travels as one line in
            // the ErrorMessage query value that ErrorPage reads.
            Response.Redirect("~/WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

        private void LoadEmployees()
        {
            DataTable employees = _lb.GetEmployees();
            // A placeholder row with ID -1 is inserted at index 0, so every later check of
            // SelectedIndex > 0 means a real employee has been chosen.
            DataRow defaultEmp = employees.NewRow();
            defaultEmp["ID"] = "-1";
            defaultEmp["Name"] = "Please Select";
            employees.Rows.InsertAt(defaultEmp, 0);
            ddlEmployee.DataTextField = "Name";
            ddlEmployee.DataValueField = "ID";
            ddlEmployee.DataSource = employees;
            ddlEmployee.DataBind();
            // Preselects the session user; DropDownList throws if that value is not among the
            // bound items, and the caller's catch then sends the exception to the error page.
            ddlEmployee.SelectedValue = ((string[])Session["CurrentUser"])[0];
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // The checks run in order: a real employee, then a day count or half-day tick,
                    // then a real leave type; the first failure sets lblMessage and nothing is
                    // saved.
                    if (ddlEmployee.SelectedIndex > 0)
                    {
                        if (txtDays.Text.Trim().Length > 0 || chbHalfDay.Checked)
                        {
                            // An empty day count with half day ticked becomes "0", so it is saved
                            // as 0.5 days.
                            txtDays.Text = txtDays.Text.Length > 0 ? txtDays.Text : "0"; ;

                            if (ddlType.SelectedIndex > 0)
                            {
                                _lb.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
                                _lb.UserId = Convert.ToInt32(ddlEmployee.SelectedValue.ToString().Trim());
                                // Half a day is added only when half day is ticked and the entry
                                // does not already end in .5: "2" ticked gives 2.5, "2.5" ticked
                                // stays 2.5, and "2" unticked stays 2.
                                _lb.StartingBalance = chbHalfDay.Checked!=true || txtDays.Text.Trim().EndsWith(".5")?Convert.ToDouble(txtDays.Text.Length > 0 ? txtDays.Text : "0"):Convert.ToDouble(txtDays.Text.Length > 0 ? txtDays.Text : "0") + 0.5;
                                // Dashes become slashes so an entry in yyyy-MM-dd form matches the
                                // yyyy/MM/dd pattern; with the invariant culture the slash is a
                                // literal separator, and any other shape throws FormatException
                                // and ends on the error page.
                                _lb.StartDate = DateTime.ParseExact(txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault);
                                _lb.EndDate = DateTime.ParseExact(txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault);
                                _lb.LeaveTypeId = Convert.ToInt32(ddlType.SelectedValue.ToString().Trim());
                                _lb.Description = txtComment.Text.Trim();

                                if (!chkIsActive.Checked)
                                    _lb.IsActive = false;
                                else
                                    _lb.IsActive = true;

                                // An empty lblId gives Id 0; a record loaded from the grid carries
                                // its own ID into the call below.
                                _lb.Id = lblId.Text.Trim().Length > 0 ? Convert.ToInt32(lblId.Text.Trim()) : 0;

                                string result = _lb.InsertOrUpdate();

                                // Only a result other than "SUCCESS" is shown; success leaves the
                                // message blank.
                                lblMessage.Text = result != "SUCCESS" ? result : "";

                                // Reads back whatever Id _lb holds after InsertOrUpdate has run.
                                lblId.Text = _lb.Id.ToString();

                                // Refreshes the balances grid for the employee still selected in
                                // the list.
                                ddlEmployee_SelectedIndexChanged(null, null);
                                btnAdd.Text = "Update";
                                pnlUnpaid.Visible = false;
                                Clear();
                            }
                            else
                                lblMessage.Text = "Please select a valid leave type.";
                        }
                        else
                            lblMessage.Text = "Please select a leave period.";
                    }
                    else
                        lblMessage.Text = "Please select a valid employee.";
                }
                else
                    Response.Redirect("../WebPages/LoginPage.aspx", false);
            }
            catch (Exception except)
            {
                ExceptionRedirect(except);
            }
        }

        /// <summary>
        /// Same placeholder pattern as LoadEmployees: ID -1 at index 0, so ddlType.SelectedIndex
        /// &gt; 0 means a real leave type.
        /// </summary>
        private void LoadTypes()
        {
            csLeaveType obj = new csLeaveType();
            DataTable records = obj.GetRecords();
            DataRow defaultType = records.NewRow();
            defaultType["ID"] = "-1";
            defaultType["Name"] = "Please Select";
            records.Rows.InsertAt(defaultType, 0);
            ddlType.DataTextField = "Name";
            ddlType.DataValueField = "ID";
            ddlType.DataSource = records;
            ddlType.DataBind();
        }

        private void LoadAllLeaveBalance(int id)
        {
            // With the placeholder selected the grid is bound to null, which empties it.
            if (ddlEmployee.SelectedIndex > 0)
            {
                _lb.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
                // An id of 0 falls back to the session user's ID. The table is kept in Session so
                // sorting and paging can rebind it without querying again.
                Session["Primary_DGT"] = _lb.GetRecords(id != 0 ? id : Convert.ToInt32(((string[])Session["CurrentUser"])[0]));
                grvLeaveApplications.DataSource = Session["Primary_DGT"];
                grvLeaveApplications.DataBind();
                ColourCodedCells();
            }
            else
            {
                grvLeaveApplications.DataSource = null;
                grvLeaveApplications.DataBind();
            }
        }

        private void loadLeaveDetails(int id)
        {
            // InitializeById fills _lb; an Id above 0 afterwards is taken as a found record,
            // otherwise the form is left as it was.
            _lb.InitializeById(id);

            if (_lb.Id > 0)
            {
                btnAdd.Visible = true;
                // The form is reset first so parts not set below, such as the supervisor section
                // and upload state, do not keep values from an earlier record.
                btnClear_Click(null, null);

                ddlEmployee.SelectedValue = _lb.UserId.ToString().Trim();
                txtDays.Text = _lb.StartingBalance.ToString();
                txtDateFrom.Text = _util.FormatDate(_lb.StartDate, "YMD");
                txtDateTo.Text = _util.FormatDate(_lb.EndDate, "YMD");
                // The half-day box is ticked when the balance has a fraction: 2.5 minus its
                // integer part 2 is 0.5, above 0, so ticked; on save, "2.5" ends in .5 and is not
                // raised again.
                chbHalfDay.Checked = ((_lb.StartingBalance - (int)_lb.StartingBalance) > 0) ? true : false;
                ddlType.SelectedValue = _lb.LeaveTypeId.ToString();
                txtComment.Text = (_lb.Description).ToString().Trim();
                chkIsActive.Checked = _lb.IsActive;
                lblId.Text = _lb.Id.ToString().Trim();
                _lb.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
            }
        }

        /// <summary>
        /// Resets only the entry fields and button captions; unlike btnClear_Click it leaves
        /// Session entries, upload state and the enabled or read-only settings of controls
        /// untouched.
        /// </summary>
        protected void Clear()
        {
            txtDays.Text = "";
            txtDateFrom.Text = _util.FormatDate(DateTime.Today, "YMD");
            txtDateTo.Text = _util.FormatDate(DateTime.Today, "YMD");
            chbHalfDay.Checked = false;
            ddlType.SelectedIndex = 0;
            txtComment.Text = "";
            lblDaysCalculation.Text = "...Days Remaining / ...Days Pending Decision";
            chkIsActive.Checked = true;
            lblId.Text = "";
            txtReferenceCode.Text = "";
            btnAdd.Text = "Save";
            btnClear.Text = "Clear";
            ckCancel.Checked = false;
        }

        protected void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // Besides resetting values, this re-enables the entry controls, hides the
                    // supervisor section and drops the Session tables, day figures and upload
                    // entries tied to the previous record, so nothing from it carries into the
                    // next entry.
                    txtReferenceCode.Text = null;
                    // The employee list returns to the session user, using element 0 of the
                    // CurrentUser array.
                    ddlEmployee.SelectedValue = ((string[])Session["CurrentUser"])[0].Trim(); ;
                    txtDays.Text = null;
                    txtDateFrom.Text = _util.FormatDate(DateTime.Today, "YMD"); 
                    txtDateTo.Text = _util.FormatDate(DateTime.Today, "YMD"); 
                    ddlType.SelectedIndex = 0;
                    lblDaysCalculation.Text = "...Days Remaining / ...Days Pending Decision";
                    txtComment.Text = null;
                    chkIsActive.Checked = true;
                    lblId.Text = "";
                    btnAdd.Text = "Save";
                    btnAdd.Visible = true;
                    btnClear.Text = "Clear";

                    // ...................... //   //  From Adding  
                    ddlEmployee.Enabled = true;
                    txtDays.ReadOnly = false;
                    txtDateFrom.ReadOnly = false;
                    ceDateFrom.Enabled = true;
                    txtDateTo.ReadOnly = false;
                    ceDateTo.Enabled = true;
                    chbHalfDay.Checked = false;
                    ddlType.Enabled = true;
                    lblDaysCalculation.Visible = true;
                    txtComment.ReadOnly = false;
                    chkIsActive.Visible = true;

                    // ...................... //   // From Approval 
                    txtSupervisorName.Text = null;
                    txtSupervisorComment.Text = null;
                    txtStatus.Text = null;
                    pnlSupervisorSection.Visible = false;

                    // ...................... //   // For Resetting the Document Linking Section and Uploading Section

                    Session.Remove("StoredFiles_DGT");
                    grvStoredFiles.DataSource = null;
                    grvStoredFiles.DataBind();
                    grvStoredFiles.Columns[4].Visible = true;

                    // ...................... //   // To Remove any Session variables specific to the calculation of the remaining days and days pending decision
                    Session.Remove("DaysRemaining");
                    Session.Remove("DaysPending");

                    FileUploadPages.UploadProgressBar.DeInitializeTemporaryFolder();
                    Session.Remove("UploadedFiles");
                    Session.Remove("UploadedFiles_DGT");

                    pnlUnpaid.Visible = false;
                    lblMessage.Text = "";
                }
                else
                    GoToLogIn();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void grvData_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // Sort and Page commands end here with no action; the Sorting and
                    // PageIndexChanging handlers do that work.
                    switch (e.CommandName)
                    {
                        case "Sort":
                            break;
                        case "Page":
                            break;
                        default:
                            // One handler serves both grids, so the sender's ID decides which set
                            // of commands applies.
                            if (((GridView)sender).ID.Equals("grvLeaveApplications"))
                            {
                                if (e.CommandName.Equals("SelectRow"))
                                {
                                    // CommandArgument carries the row index, which picks the row's
                                    // data key, the record ID passed to loadLeaveDetails.
                                    loadLeaveDetails(Convert.ToInt32(grvLeaveApplications.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString()));
                                }
                            }

                            else if (((GridView)sender).ID.Equals("grvStoredFiles"))
                            {
                                if (e.CommandName.Equals("DownloadRecord"))
                                {
                                    // The file ID is handed to the download page through Session
                                    // rather than through the query string.
                                    Session["FileId"] = grvStoredFiles.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString();

                                    Response.Redirect("~/WebPages/FileUploadPages/DownloadFile.aspx?", false);
                                }
                                else if (e.CommandName.Equals("DeleteRecord"))
                                {
                                    // The ID from the clicked row's data key and the Flag value
                                    // are set on the object before InsertDeleteRecord is called.
                                    csUploadFiles obj = new csUploadFiles();
                                    obj.Id = Convert.ToInt32(grvStoredFiles.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value);
                                    obj.Flag = 'R';
                                    obj.InsertDeleteRecord();
                                }
                            }
                            break;
                    }
                }
                else
                    GoToLogIn();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // Selecting the placeholder passes -1, but LoadAllLeaveBalance checks
                    // SelectedIndex first and just empties the grid.
                    LoadAllLeaveBalance(Convert.ToInt32(ddlEmployee.SelectedValue.ToString().Trim()));
                }
                else
                    GoToLogIn();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void LeavePeriod_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                }
            }
            catch (Exception ex) 
            {
                ExceptionRedirect(ex);
            }
        }

        protected void ddlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // Days are looked up only for a real leave type; the placeholder restores the
                    // default label text.
                    if (ddlType.SelectedIndex > 0)
                    {
                        CalculateDaysRemaining();
                    }
                    else
                    {
                        lblDaysCalculation.Text = "...Days Remaining / ...Days Pending Decision";
                    }
                }
                else
                    GoToLogIn();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void CalculateDaysRemaining()
        {
            try
            {
                csLeaveApplication obj = new csLeaveApplication();
                // The employee, leave type and both dates come from the form, with the dates
                // parsed the same way as on save; an unparsable date throws and the catch below
                // redirects.
                DataTable results = obj.GetDaysRemaining(Convert.ToInt32(ddlEmployee.SelectedValue), Convert.ToInt32(ddlType.SelectedValue), DateTime.ParseExact(txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault), DateTime.ParseExact(txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault));

                // Each row overwrites the label and the DaysRemaining and DaysPending Session
                // entries, so the last row wins; an empty result leaves their earlier values in
                // place.
                foreach (DataRow row in results.Rows)
                {
                    lblDaysCalculation.Text = row["LeaveDays"].ToString().Trim();
                    Session["DaysRemaining"] = row["DaysRemaining"].ToString();
                    Session["DaysPending"] = row["DaysPending"].ToString();
                }

            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }






        // ...................... //     Handlers   //     Other Methods    //     Handlers   //
        protected void grvData_RowCreated(object sender, GridViewRowEventArgs e)
        {
            try
            {
                // Only the header row gets the sort arrow, placed in the cell of the column last
                // sorted.
                if (e.Row.RowType == DataControlRowType.Header)
                {
                    int columnIndex = GetSortColumnIndex((GridView)sender);

                    // -1 means no sort has happened yet or no column has that sort expression, so
                    // no image is added.
                    if (columnIndex == -1)
                        return;

                    AddSortImage(columnIndex, e.Row);
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private int GetSortColumnIndex(GridView sender)
        {
            try
            {
                // Each column's SortExpression is compared with the one stored by grvData_Sorting;
                // ViewState holds a single expression for the page, not one per grid.
                if (ViewState["SortExpression"] != null)
                {
                    // Iterate through the Columns collection to determine the index
                    // of the column being sorted.
                    foreach (DataControlField objField in sender.Columns)
                    {
                        if (objField.SortExpression == ViewState["SortExpression"].ToString())
                        {
                            return sender.Columns.IndexOf(objField);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
            return -1;
        }

        private SortDirection GridViewSortDirection
        {
            get
            {
                // The direction is created lazily as Ascending, so the first read on a page
                // returns Ascending.
                if (ViewState["sortDirection"] == null)
                    ViewState["sortDirection"] = SortDirection.Ascending;

                return (SortDirection)ViewState["sortDirection"];
            }
            set { ViewState["sortDirection"] = value; }
        }


        // ...................... //     Handlers   //     Other Methods    //     Handlers   //
        private void AddSortImage(int columnIndex, GridViewRow headerRow)
        {
            Image sortImage = new Image();

            // Check the sort direction and add an image accordingly.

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
            // The image is appended after whatever the header cell already contains.
            headerRow.Cells[columnIndex].Controls.Add(sortImage);

        }

        // ...................... //     Handlers   //     Other Methods    //     Handlers   //
        protected void grvData_Sorting(object sender, GridViewSortEventArgs e)
        {
            try
            {

                // Sorting is skipped when the grid's current page shows fewer than two rows.
                if (((GridView)sender).Rows.Count > 1)
                {
                    //resets the edit index when new sorting happens, 
                    //you dont want to have a row in edit mode after you sort the data
                    ((GridView)sender).EditIndex = -1;
                    //this keeps track of the last sorted column
                    ViewState["SortExpression"] = e.SortExpression;

                    //first click on column will be asc order, second click will be desc order
                    if (GridViewSortDirection == SortDirection.Ascending)
                    {
                        // Direction toggles from the stored value: with the default Ascending, the
                        // first sort applies DESC and the next ASC. One stored direction is shared
                        // by every column and both grids, so switching columns continues the
                        // alternation.
                        GridViewSortDirection = SortDirection.Descending;
                        SortGridView((GridView)sender, e.SortExpression, "DESC");
                    }
                    else
                    {
                        GridViewSortDirection = SortDirection.Ascending;
                        SortGridView((GridView)sender, e.SortExpression, "ASC");
                    }

                    if (((GridView)sender).ID.Equals("grvLeaveApplications"))
                    { //call ColorCodedCells function to update changes
                        ColourCodedCells();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        // ...................... //     Handlers   //     Other Methods    //     Handlers   //
        private void SortGridView(GridView sender, string sortExpression, string sortDirection)
        {
            try
            {
                // The grid's ID picks which Session table to sort: the balances table stored by
                // LoadAllLeaveBalance or the stored-files table.
                DataTable dataTable = (sender.ID.Equals("grvLeaveApplications")) ? Session["Primary_DGT"] as DataTable : Session["StoredFiles_DGT"] as DataTable;

                // Builds a sort string such as "Name DESC" on the table's DefaultView and binds
                // the view, not the table.
                dataTable.DefaultView.Sort = sortExpression + " " + sortDirection;
                sender.DataSource = dataTable.DefaultView;
                sender.DataBind();

            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        // ...................... //     Handlers   //     Other Methods    //     Handlers   //
        protected void grvData_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                // Paging rebinds from the Session table that matches the grid, so no new query
                // runs.
                if (Session["CurrentUser"] != null)
                {
                    ((GridView)sender).PageIndex = e.NewPageIndex;

                    ((GridView)sender).DataSource = ((GridView)sender).ID.Equals("grvLeaveApplications") ? Session["Primary_DGT"] : Session["StoredFiles_DGT"];
                    ((GridView)sender).DataBind();

                    if (((GridView)sender).ID.Equals("grvLeaveApplications"))
                    { //call ColorCodedCells function to update changes
                        ColourCodedCells();
                    }
                }
                else
                    GoToLogIn();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        // ...................... //     Handlers   //     Other Methods    //     Handlers   //
        private void ColourCodedCells()
        {
            try
            {
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        // ...................... //     Handlers   //     Other Methods    //     Handlers   //
        private int StatusFieldIndex()
        {
            // Scans the first data row from the second cell onward for a status text and returns
            // that cell's index, or -1; it needs at least one data row, since Rows[0] is read.
            for (int i = 1;i <grvLeaveApplications.HeaderRow.Cells.Count; i++)
            {
                if ((grvLeaveApplications.Rows[0].Cells[i].Text.Trim().Equals("Rejected") || (grvLeaveApplications.Rows[0].Cells[i].Text.Trim().Equals("Accepted")) || (grvLeaveApplications.Rows[0].Cells[i].Text.Trim().Equals("Pending"))))                          
                        return i;
            }

            return -1;
        }

        //notify supervisor of new leave applications
        private void SendEmail()
        {
            //instantiate class
            csEmail email = new csEmail();
            //id - userid of client sending email
            email.UserId = Convert.ToInt32(((string[])Session["CurrentUser"])[0]);
            //add email address to whom you will be sending to
            email.To.Add(RetrieveSupervisorEmail());
            //populate email subject
            email.Subject = ddlType.SelectedItem.Text + " Application of " + ddlEmployee.SelectedItem.Text;
            //retrieve user details for email address and tel no
            string[] details = RetrieveContactDetails();
            //populate email body
            email.Body = GenerateEmailBody(details[0],details[1]);
            //send email
            email.SendEmail();            
        }

        //retrieve supervisor's email address
        private string RetrieveSupervisorEmail()
        {
            //instantiate user object
            UserClass user = new UserClass();
            //populate user id
            user.UserId = Convert.ToInt32(ddlEmployee.SelectedValue);
            //retrieve supervisors email address
            return user.GetSupervisorsEmailAddress();  
        }

        private string[] RetrieveContactDetails()
        {
            //instantiate user object
            UserClass user = new UserClass();
            //populate user id
            user.UserId = Convert.ToInt32(ddlEmployee.SelectedValue);
            //retrieve userclass
            user.GetUserFromDb();
            //return contact details in a string array
            string[] contactDetails = new string[2];
            // The array order, email then telephone, is the order SendEmail passes to
            // GenerateEmailBody.
            contactDetails[0] = user.Email.Trim();
            contactDetails[1] = user.Telephone.Trim();
            //send back
            return contactDetails;
        }

        //generate email body information
        private string GenerateEmailBody(string applicantEmailAddress, string applicantContactNo)
        {
            //instantiate a StringBuilder object
            StringBuilder sb = new StringBuilder();
            //populate start with employee name
            sb.Append(ddlEmployee.SelectedItem.Text + " has requested to take time off from ");
            //add dates
            sb.Append(DateTime.ParseExact(txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault).ToString("dd MMM yyyy"));
            sb.Append(" to " + DateTime.ParseExact(txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault).ToString("dd MMM yyyy"));
            //add which leave
            sb.Append(" using their " + ddlType.SelectedItem.Text + ".\nThe total days amounts to ");
            //add how many days
            sb.Append(Convert.ToDouble(txtDays.Text) + ".\n\n");
            //add applicants comment
            sb.Append("Applicant's comments: " + txtComment.Text);
            //add date application was made
            sb.Append("\n\nDate of Application: " + DateTime.Today.ToString("dd MMM yyy") + ".\n\n");
            //telephone number
            sb.Append("Applicant's Contact Number: " + applicantContactNo);
            //email
            sb.Append("\nApplicant's Email Address: " + applicantEmailAddress);
            
            
            return sb.ToString().Trim();
        }

        protected void btnShowAttachments_Click(object sender, EventArgs e)
        {
            try
            {
                // The toggle acts only when the panel's visibility and the button caption agree; a
                // mismatched pair leaves both unchanged.
                if (pnlLinkedAttachments.Visible && btnShowAttachments.Text.Equals("Hide Attachments"))
                {
                    pnlLinkedAttachments.Visible = false;
                    btnShowAttachments.Text = "Show Attachments";
                }
                else if(!pnlLinkedAttachments.Visible && btnShowAttachments.Text.Equals("Show Attachments"))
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

        protected void btnGenerateRequest_Click(object sender, EventArgs e)
        {
            try
            {
                // A report opens only while lblId holds an ID; registering the script through
                // ScriptManager lets the window.open call run after a partial-page update as well
                // as a full postback.
                if (lblId.Text.Length > 0)
                {
                    //build the URL of the report page
                    string newWin = ResolveUrl("~/WebPages/CrystalReportViewer.aspx?LeaveRequestId=" + lblId.Text.Trim());
                    //now to open it
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "newpage", "window.open('" + newWin + "');", true);
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
    }
}
