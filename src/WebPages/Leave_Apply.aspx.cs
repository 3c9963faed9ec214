/*
 * Code-behind for a leave application page: a user picks an employee, leave type and date range,
 * the page keeps the day count and the dates in step through database-backed calendar calls, and
 * saves, recalls or reviews applications listed in a grid. State that outlives a request is kept
 * in controls, ViewState and Session. Session holds the logged-in user's string array (element 0
 * the numeric id, element 1 the name), the DaysRemaining and DaysPending figures that
 * CalculateDaysRemaining writes and btnAdd_Click reads, cached grid tables for sorting and paging,
 * and staged uploads. Saving may first show an unpaid-days prompt that turns Save into Accept; the
 * next click stores the application, attaches uploads, emails the supervisor for new applications
 * and clears the form. Each event handler sends exceptions to the error page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Products.BusinessLogic;
using Products.BusinessObjects;
using Products.DataLayer;
using System.Drawing;
using System.Threading;
using System.Globalization;
using Products.WebPages.FileUploadPages;
using System.IO;
using System.Text;

namespace Products.WebPages
{
    /// <summary>
    /// This class represents the leave application page for the user.
    /// </summary>
    public partial class Leave_Apply : System.Web.UI.Page
    {
        #region Instance Variables
        /// <summary>
        /// A leave application object.
        /// </summary>
        BusinessObjects.csLeaveApplication _la = new BusinessObjects.csLeaveApplication();
        /// <summary>
        /// A utilities class object.
        /// </summary>
        BusinessLogic.csUtilities _util = new BusinessLogic.csUtilities();
        #endregion

        #region Page Load Event
        /// <summary>
        /// Loads data only on the first GET of a non-callback request with a logged-in user. Later
        /// postbacks rely on control state, ViewState and Session, so nothing here runs again on
        /// them.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (!this.Page.IsCallback)
                {
                    if (Session["CurrentUser"] != null)
                    {
                        // The order below matters. Both dropdowns must be bound before
                        // btnClear_Click sets the employee value and the type index. LoadAllLeaves
                        // also needs an employee selected, or it leaves the grid empty.
                        if (!Page.IsPostBack)
                        {
                            LoadTypes();
                            LoadEmployees();
                            // Passing 0 makes LoadAllLeaves fall back to the logged-in user's id
                            // from element 0 of the session array.
                            LoadAllLeaves(0);
                            // A page object, and so _la, is created anew on every request.
                            // CurrentUser must be set again from element 1 of the session array
                            // wherever _la is used.
                            this._la.CurrentUser = ((String[])Session["CurrentUser"])[1].Trim();
                            //CheckStaffCycleDates method checks for dates that are due within the month.
                            CheckStaffCycleDates();
                            // Called with null arguments only to reset the form, the balance
                            // session keys and any leftover upload folder to a blank Save state.
                            btnClear_Click(null, null);


                        }

                    }
                    else
                        GoToLogIn();
                }
            }
            catch (Exception ex)
            {                
                ExceptionRedirect(ex);
            }
        }
        #endregion

        #region Security | Error Handling Methods
        /// <summary>
        /// This method redirects the user to the login page.
        /// </summary>
        private void GoToLogIn()
        {
            // Passing false means the response is not ended here, so the caller keeps running
            // after the redirect is queued.
            Response.Redirect("~/WebPages/LoginPage.aspx", false);
        }
        /// <summary>
        /// This method redirects the user to the error page.
        /// </summary>
        /// <param name="ex"></param>
        private void ExceptionRedirect(Exception ex)
        {
            // Newlines in the exception message become spaces before the message is appended to
            // the error page's query string.
            Response.Redirect("~/WebPages/ErrorPage.aspx?ErrorMessage="+ex.Message.Replace('\n',' '), false);
        }
        #endregion

        #region LoadEmployees
        /// <summary>
        /// This method loads all the employees into the dropdownlist.
        /// </summary>
        private void LoadEmployees()
        {
            // Binds Name as text and ID as value, then preselects the logged-in user. Element 0 of
            // the session array must match one of the ID values, or setting SelectedValue on the
            // filled list throws.
            DataTable  dtbEmployees = _la.GetEmployees();
            ddlEmployee.DataTextField = "Name";
            ddlEmployee.DataValueField = "ID";
            ddlEmployee.DataSource = dtbEmployees;
            ddlEmployee.DataBind();
            ddlEmployee.SelectedValue = ((String[])Session["CurrentUser"])[0];
               
        }
        #endregion
        
        #region CheckStaffCycleDates
        /// <summary>
        /// This method checks for any staff who have cycle dates that are due to be changed within a calender month.
        /// Then lable with informarion will then display 
        /// </summary>
        protected void CheckStaffCycleDates()
        {
            try
            {
                // Only users for whom the LEAVE_GROUP_MANAGER lookup returns at least one row see
                // the cycle-date panel. For anyone else the panel is left untouched.
                DataLayer.csUtilities _ut = new DataLayer.csUtilities();
                //User should be have a specific security access group 
                DataTable dtUser = _ut.GetUserGroup(((String[])Session["CurrentUser"])[0], "LEAVE_GROUP_MANAGER");
                if(dtUser.Rows.Count>0)
                {
                    // The result is read through its Staff and fld_EmploymentDate columns. An
                    // empty result leaves the panel as it was.
                    DataTable dtbl = _ut.GetAllStaffWithCycleDateRange();
                   
                    //The information is displayed on the lable  
                    if (dtbl.Rows.Count > 0)
                    {
                        pnlLeavePeriod.Visible =true;
                        lblLeavePeriod.Text = "The following staff have leave cycles within this month.";
                        // Each staff member is appended after a newline as the name, "started on",
                        // and the employment date as a two-digit day, full month name and
                        // four-digit year, followed by " , ". Convert.ToDateTime reparses the
                        // trimmed text using the server's current culture.
                        foreach (DataRow dr in dtbl.Rows)
                            lblLeavePeriod.Text = lblLeavePeriod.Text + "\n" + dr["Staff"].ToString() + " started on " + string.Format("{0:dd MMMM yyyy}", Convert.ToDateTime(dr["fld_EmploymentDate"].ToString().Trim())) + " , ";
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion

        #region btnRecall Click
        /// <summary>
        /// This method recalls an application.
        /// </summary>       
        protected void btnRecall_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // lblId holds the id of an application loaded from the grid. It is empty on a
                    // blank form, and then nothing is recalled.
                    if (lblId.Text.Trim().Length > 0)
                    {
                        this._la.RecallLeave(Convert.ToInt32(lblId.Text.Trim()));
                        // Reloads the grid for the employee shown in the dropdown so the list
                        // reflects the recall.
                        LoadAllLeaves(Convert.ToInt32(ddlEmployee.SelectedValue));
                    }
                    else
                        this.lblMessage.Text = "Please select a valid employee.";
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

        #region btnAdd Click
        /// <summary>
        /// This method will be used to insert or update a record..
        /// </summary>       
        protected void btnAdd_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // SelectedIndex is -1 only when the employee list has no items.
                    if (ddlEmployee.SelectedIndex >= 0)
                    {
                        pnlLeavePeriod.Visible = false;
                        // Either a typed count or the half-day tick is enough. With an empty count
                        // and half day ticked, the next line writes "0" and the saved total
                        // becomes 0.5.
                        if (txtDays.Text.Trim().Length > 0 || chbHalfDay.Checked)
                        {
                            txtDays.Text = txtDays.Text.Length > 0 ? txtDays.Text : "0";
                            // Index 0 is the "Please Select" row that LoadTypes inserts, so a real
                            // type must be chosen.
                            if (ddlType.SelectedIndex > 0)
                            {
                                // Balance gate. Unless the button already reads Accept, the typed
                                // count must fit both the remaining balance and the balance left
                                // after pending requests. Example: remaining 5, pending 2 and
                                // count 3 pass (5 ≥ 3 and 5 ≥ 5); count 4 fails (5 < 6) and goes
                                // to the unpaid prompt. Missing session values convert to 0, so
                                // after a reset any positive count fails until
                                // CalculateDaysRemaining has run.
                                if (
                                    btnAdd.Text.Equals("Accept")
                                    ||
                                    (Convert.ToDouble(Session["DaysRemaining"]) >= (txtDays.Text.Length > 0 ? Convert.ToDouble(txtDays.Text) : 0)
                                  && (Convert.ToDouble(Session["DaysRemaining"]) >= Convert.ToDouble(Session["DaysPending"]) + Convert.ToDouble(txtDays.Text)))
                                    )
                                {
                                    //Set all the properties of a leave application.
                                    _la.CurrentUser = ((String[])Session["CurrentUser"])[1].Trim();
                                    this._la.EmployeeId = Convert.ToInt32(ddlEmployee.SelectedValue.ToString().Trim());
                                    // TotalDays adds 0.5 for a half day unless the text already
                                    // ends in ".5": "3" gives 3.5 and "3.5" stays 3.5. UnpaidDays,
                                    // set just after, is the whole total when nothing remains or
                                    // pending exceeds remaining. Otherwise it is the part beyond
                                    // remaining minus pending: remaining 5, pending 2 and total 4
                                    // give 4 - 3 = 1; remaining 10 gives 0.
                                    this._la.TotalDays = chbHalfDay.Checked && !txtDays.Text.Trim().EndsWith(".5") ?
                                        (txtDays.Text.Length > 0 ? Convert.ToDouble(txtDays.Text): 0) + 0.5: (txtDays.Text.Length > 0 ? Convert.ToDouble(txtDays.Text): 0);

                                    //Unpaid Leave
                                    _la.UnpaidDays =  (Convert.ToDouble(Session["DaysRemaining"]) == 0 || Convert.ToDouble(Session["DaysRemaining"]) < Convert.ToDouble(Session["DaysPending"]))  ? _la.TotalDays 
                                        : Convert.ToDouble(Session["DaysRemaining"]) < (_la.TotalDays + Convert.ToDouble(Session["DaysPending"])) ? _la.TotalDays - (Convert.ToDouble(Session["DaysRemaining"]) - Convert.ToDouble(Session["DaysPending"])) : 0;

                                    // Dashes are turned into slashes so year-month-day text with
                                    // either separator parses with a single invariant pattern. Any
                                    // other shape throws and ends on the error page.
                                    this._la.StartDate = System.DateTime.ParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd",System.Globalization.CultureInfo.InvariantCulture,System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                                    this._la.EndDate = System.DateTime.ParseExact(this.txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                                    // The type id comes from the dropdown value, which is the ID
                                    // column bound in LoadTypes.
                                    this._la.LeaveTypeId = Convert.ToInt32(ddlType.SelectedValue.ToString().Trim());
                                    this._la.Comment = this.txtComment.Text.Trim();
                                    if (!chkIsActive.Checked)
                                        this._la.IsActive = false;
                                    else
                                        this._la.IsActive = true;
                                    // An empty lblId means a new application with Id 0.
                                    // isNewApplication is captured before InsertOrUpdate, because
                                    // lblId is refilled from _la.Id straight after that call.
                                    this._la.Id = lblId.Text.Trim().Length > 0 ? Convert.ToInt32(lblId.Text.Trim()) : 0;
                                    bool isNewApplication = this._la.Id == 0;
                                    string message = _la.InsertOrUpdate();
                                    // Any return other than "SUCCESS" is shown as the message, yet
                                    // the rest of the save path still runs.
                                    lblMessage.Text = (message == "SUCCESS") ? "" : message;
                                    // lblId must hold the saved id before
                                    // PopulateStoredFilesGridView runs below, since that method
                                    // reads it. Clear empties it again at the end.
                                    lblId.Text=_la.Id.ToString();
                                    // Refreshes the session balance figures now that this
                                    // application has been stored, ready for the next submission.
                                    CalculateDaysRemaining();
                                    LoadAllLeaves(_la.EmployeeId);
                                    //Read the files from the temporary folder and insert them as records linked to the leave application
                                    if (Session["UploadedFiles"] != null)
                                    {
                                        // Each staged row supplies FileName, FileSize,
                                        // FileContentType and Folder. One upload object is reused
                                        // for every row, linked to this application's id and the
                                        // uploading user with flag 'I'.
                                        csUploadFiles _objUploadFile = new csUploadFiles();
                                        // The parent table name here must match the one
                                        // PopulateStoredFilesGridView queries, or saved files
                                        // would not be listed.
                                        _objUploadFile.ParentTable = "tbl_TALDAREN_LeaveApplication";
                                        _objUploadFile.ParentId = _la.Id;
                                        _objUploadFile.UploadedBy = Convert.ToInt32(((String[])Session["CurrentUser"])[0]);
                                        _objUploadFile.Flag = 'I';
                                        string strFolder = null;
                                        foreach (DataRow dr in ((DataTable)Session["UploadedFiles"]).Rows)
                                        {
                                            _objUploadFile.FileName = dr["FileName"].ToString().Trim();
                                            _objUploadFile.FileSize = dr["FileSize"].ToString().Trim();
                                            _objUploadFile.FileContentType = dr["FileContentType"].ToString().Trim();
                                            strFolder = dr["Folder"].ToString().Trim();
                                            // The whole file is read into FileData in memory
                                            // before the insert call. A file missing from the
                                            // staging folder throws and ends on the error page.
                                            FileStream fs = new FileStream(Path.Combine(strFolder, _objUploadFile.FileName.Trim()), FileMode.Open, FileAccess.Read);
                                            _objUploadFile.FileData = new byte[fs.Length];
                                            fs.Read(_objUploadFile.FileData, 0, Convert.ToInt32(fs.Length));
                                            fs.Close();
                                            // One insert call per staged row, so every file
                                            // becomes its own record.
                                            _objUploadFile.InsertDeleteRecord();
                                        }
                                        
                                        // After all files are stored, the temporary folder and
                                        // both upload session keys are cleared, so the same files
                                        // are not attached again on a later save.
                                        UploadProgressBar.DeInitializeTemporaryFolder();
                                        Session.Remove("UploadedFiles");
                                        Session.Remove("UploadedFiles_DGT");
                                        PopulateStoredFilesGridView(); 
                                        
                                    }

                                    // A notification goes out only on a first save, and only when
                                    // the selected employee has a non-empty supervisor address.
                                    // Updates to an existing application send nothing.
                                    if(isNewApplication && RetrieveSupervisorEmail().Length > 0)
                                    {
                                        // SendEmail builds its text from the form fields, so it
                                        // must run before Clear wipes them.
                                        SendEmail();
                                    }
                                    // Clear then sets the caption back to Save and empties lblId,
                                    // so after a successful save the form is ready for a new
                                    // application.
                                    btnAdd.Text = "Update";
                                    pnlUnpaid.Visible = false;
                                    Clear();

                                }
                                else //Unpaid leave
                                {
                                    // Recomputes the unpaid share in the same way as UnpaidDays,
                                    // but from the text box and always adding 0.5 for a half day.
                                    // Example: remaining 5, pending 2 and count 4 give 4 - (5 - 2)
                                    // = 1.
                                    string days = ((Convert.ToDouble(Session["DaysRemaining"]) == 0 || Convert.ToDouble(Session["DaysRemaining"]) < Convert.ToDouble(Session["DaysPending"])) ? chbHalfDay.Checked ? Convert.ToDouble(txtDays.Text.Length > 0 ? txtDays.Text : "0") + 0.5 : Convert.ToDouble(txtDays.Text.Length > 0 ? txtDays.Text : "0")
                                               : Convert.ToDouble(Session["DaysRemaining"]) < ((chbHalfDay.Checked ? Convert.ToDouble(txtDays.Text.Length > 0 ? txtDays.Text : "0") + 0.5 : Convert.ToDouble(txtDays.Text.Length > 0 ? txtDays.Text : "0")) + Convert.ToDouble(Session["DaysPending"])) ? (chbHalfDay.Checked ? Convert.ToDouble(txtDays.Text.Length > 0 ? txtDays.Text : "0") + 0.5 : Convert.ToDouble(txtDays.Text.Length > 0 ? txtDays.Text : "0")) - (Convert.ToDouble(Session["DaysRemaining"]) - Convert.ToDouble(Session["DaysPending"])) : 0).ToString();
                                      
                                    // When pending already exceeds remaining, that excess is added
                                    // on top. Remaining 1, pending 3 and count 2 give 2 plus 2,
                                    // shown as "4 Days". With remaining 5 and pending 2 the
                                    // negative difference adds nothing.
                                    double annualLeavedays =  Convert.ToDouble(Session["DaysPending"]) - Convert.ToDouble(Session["DaysRemaining"]);
                                    double unpaidDays = Convert.ToDouble(days) + (annualLeavedays > 0 ? annualLeavedays : 0);
                                    lblUnpaidDays.Text = unpaidDays.ToString() + " Days";
                                    // With Accept and No as captions, the next Save click passes
                                    // the balance gate and saves as unpaid, while No runs the full
                                    // reset. Returning here stores nothing yet.
                                    btnAdd.Text = "Accept";
                                    btnClear.Text = "No";
                                    pnlUnpaid.Visible = true;
                                    return;
                                }
                            }
                            else
                                this.lblMessage.Text = "Please select a valid leave type.";
                        }
                        else
                            this.lblMessage.Text = "Please select a leave period.";
                    }
                    else
                        this.lblMessage.Text = "Please select a valid employee.";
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
            
        #region Load Methods
        /// <summary>
        /// This method will be used to load the types.
        /// </summary>
        private void LoadTypes()
        { 
            // The types table gains a placeholder row with ID -1 at index 0. Other handlers treat
            // SelectedIndex 0 as "no type chosen".
            BusinessObjects.csLeaveType _type = new BusinessObjects.csLeaveType();
            DataTable dtType = _type.GetRecords();
            DataRow rowType = dtType.NewRow();
            rowType["ID"] = "-1";
            rowType["Name"] = "Please Select";
            dtType.Rows.InsertAt(rowType, 0);
            ddlType.DataTextField = "Name";
            ddlType.DataValueField = "ID";
            ddlType.DataSource = dtType;
            ddlType.DataBind();
        }
        /// <summary>
        /// This method will be used to load all the leaves.
        /// </summary>        
        private void LoadAllLeaves(int id)
        {
            // An empty employee list (SelectedIndex -1) just unbinds the grid.
            if (ddlEmployee.SelectedIndex>=0)
            {
                this._la.CurrentUser = ((String[])Session["CurrentUser"])[1].Trim();
                // An id of 0 falls back to the logged-in user's id. The table is cached in Session
                // as Primary_DGT so that sorting and paging can rebind without another query.
                Session["Primary_DGT"] = this._la.GetRecords(id != 0 ? id : Convert.ToInt32(((String[])Session["CurrentUser"])[0]));
                this.grvLeaveApplications.DataSource = Session["Primary_DGT"];
                this.grvLeaveApplications.DataBind();
                // Colouring is applied to the rendered rows, so it must follow every bind of this
                // grid.
                ColourCodedCells();
            }
            else
            {
                grvLeaveApplications.DataSource = null;
                grvLeaveApplications.DataBind();
            }
        }
        /// <summary>
        /// This method will be used to load all the details for a certain leave application.
        /// </summary>
        /// <param name="id"></param>
        private void loadLeaveDetails(int id)
        {
            // Fills _la from storage. Only a positive Id afterwards loads the form; otherwise
            // nothing on the page changes.
            this._la.InitializeById(id);
            if (this._la.Id > 0)
            {
                btnAdd.Visible = true;
                pnlLeavePeriod.Visible = false;
                // Resets every control, the balance session keys and staged uploads first, so
                // nothing from an earlier application lingers before the fields are filled.
                btnClear_Click(null, null);
                this.ddlEmployee.SelectedValue = this._la.EmployeeId.ToString().Trim();
                // The whole days go into the box and any fraction becomes the half-day tick. A
                // total of 3.5 shows "3" with half day checked, and btnAdd_Click rebuilds 3.5 from
                // the two.
                this.txtDays.Text = Convert.ToInt32(Math.Floor (this._la.TotalDays)).ToString();
                this.txtDateFrom.Text = this._util.FormatDate(this._la.StartDate, "YMD");
                this.txtDateTo.Text = this._util.FormatDate(this._la.EndDate, "YMD");
                chbHalfDay.Checked = (this._la.TotalDays - (int)(this._la.TotalDays)) > 0 || this._la.HalfDay ? true : false;
                this.ddlType.SelectedValue = this._la.LeaveTypeId.ToString();
                this.txtComment.Text = this._la.Comment.ToString().Trim();
                this.chkIsActive.Checked = this._la.IsActive;
                this.lblId.Text = this._la.Id.ToString().Trim();
                // The reference code is shown with a label prefix inside the text box.
                txtReferenceCode.Text = " Reference Code: " + _la.ReferenceCode.Trim();
                // Only status "P" keeps the form editable. Any other status locks the inputs,
                // fills and shows the supervisor section, and offers Recall in place of Save.
                if(this._la.Status!="P")
                {
                    ddlEmployee.Enabled =false;
                    this.txtDays.ReadOnly = true;
                    this.txtDateFrom.ReadOnly = true;
                    this.ceDateFrom.Enabled = false;
                    this.txtDateTo.ReadOnly = true;
                    this.ceDateTo.Enabled = false;
                    this.chbHalfDay.Enabled = false;
                    this.ddlType.Enabled = false;
                    this.lblDaysCalculation.Visible = false;
                    this.txtComment.ReadOnly = true;
                    this.chkIsActive.Visible = false;
                    this.txtSupervisorName.Text = this._la.SupervisorName;
                    this.txtSupervisorComment.Text = this._la.SupervisorComment;
                    // "A" maps to Accepted and "X" to Recalled; any other non-"P" code is shown as
                    // Rejected.
                    this.txtStatus.Text = this._la.Status == "A" ? "Accepted" : this._la.Status == "X"?"Recalled":"Rejected";
                    this.pnlSupervisorSection.Visible = true;
                    btnAdd.Visible = false;
                    btnRecall.Visible = true;
                    // Column index 4 of the stored-files grid is hidden while the form is locked.
                    // The editable branch and btnClear_Click show it again.
                    grvStoredFiles.Columns[4].Visible = false;
                    
                }
                else
                {
                    ddlEmployee.Enabled = true;
                    this.txtDays.ReadOnly = false;
                    this.txtDateFrom.ReadOnly = false;
                    this.ceDateFrom.Enabled = true;
                    this.txtDateTo.ReadOnly = false;
                    this.ceDateTo.Enabled = true;
                    this.chbHalfDay.Enabled = true;
                    this.ddlType.Enabled = true;
                    this.lblDaysCalculation.Visible = true;
                    this.txtComment.ReadOnly = false;
                    this.chkIsActive.Visible = true;
                    this.txtSupervisorName.Text = null;
                    this.txtSupervisorComment.Text = null;
                    this.txtStatus.Text = null;
                    this.pnlSupervisorSection.Visible = false;
                    // The reset above removed the balance keys, so a pending application gets
                    // fresh figures here. A later Update then passes the same gate as a new save.
                    CalculateDaysRemaining();
                    btnAdd.Text = "Update";
                    grvStoredFiles.Columns[4].Visible = true;
                }
                this._la.CurrentUser = ((String[])Session["CurrentUser"])[1].Trim();
                // Runs last because it reads the id just written to lblId.
                PopulateStoredFilesGridView(); //Populates the stored files grif view.
            }
        }
        /// <summary>
        /// This method will be used to populate the stored files grid view.
        /// </summary>
        private void PopulateStoredFilesGridView()
        {
            try
            {
                // Lists the files linked to the application whose id is in lblId. lblId must hold
                // an integer, otherwise Convert.ToInt32 throws and the catch redirects. The result
                // is cached as StoredFiles_DGT for sorting and paging.
                BusinessLogic.csUploadFiles _objUploadFile = new BusinessLogic.csUploadFiles();
                _objUploadFile.ParentTable = "tbl_TALDAREN_LeaveApplication";
                _objUploadFile.ParentId = Convert.ToInt32(lblId.Text);
                _objUploadFile.Flag = 'A';
                Session["StoredFiles_DGT"] = _objUploadFile.SelectRecords();
                this.grvStoredFiles.DataSource = Session["StoredFiles_DGT"];
                this.grvStoredFiles.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion

        #region txtClear Click
        /// <summary>
        /// This method clear all the fields in the form.
        /// </summary>
        protected void Clear()
        {
            // A lighter reset than btnClear_Click. It blanks the inputs, sets both dates to today
            // and restores the Save and Clear captions, but leaves the employee, the control locks
            // and all session keys as they are.
            this.txtDays.Text = "";
            this.txtDateFrom.Text = this._util.FormatDate(System.DateTime.Today, "YMD");
            this.txtDateTo.Text = this._util.FormatDate(System.DateTime.Today, "YMD");
            this.chbHalfDay.Checked = false;
            this.ddlType.SelectedIndex = 0;
            this.txtComment.Text = "";
            this.lblDaysCalculation.Text = "...Days Remaining / ...Days Pending Decision";
            this.chkIsActive.Checked = true;
            this.lblId.Text = "";
            this.txtReferenceCode.Text = "";
            this.btnAdd.Text = "Save";
            btnClear.Text = "Clear";
            ckCancel.Checked = false;
        }

        /// <summary>
        /// This method clear all the fields in the form.
        /// </summary>
        protected void btnClear_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    txtReferenceCode.Text = null;
                    // The reset always returns the dropdown to the logged-in user's own entry,
                    // whichever employee was shown before.
                    this.ddlEmployee.SelectedValue = ((String[])Session["CurrentUser"])[0].Trim();
                    this.txtDays.Text = null;
                    this.txtDateFrom.Text = this._util.FormatDate(System.DateTime.Today, "YMD");
                    this.txtDateTo.Text = this._util.FormatDate(System.DateTime.Today, "YMD");
                    this.ddlType.SelectedIndex = 0;
                    this.lblDaysCalculation.Text = "...Days Remaining / ...Days Pending Decision";
                    this.txtComment.Text = null;
                    this.chkIsActive.Checked = true;
                    this.lblId.Text = "";
                    this.btnAdd.Text = "Save";
                    // Save is shown and Recall hidden; loadLeaveDetails flips these for locked
                    // applications after calling this reset.
                    btnAdd.Visible = true;
                    btnRecall.Visible=false;
                    btnClear.Text = "Clear";
                    ddlEmployee.Enabled = true;
                    this.txtDays.ReadOnly = false;
                    this.txtDateFrom.ReadOnly = false;
                    this.ceDateFrom.Enabled = true;
                    this.txtDateTo.ReadOnly = false;
                    this.ceDateTo.Enabled = true;
                    this.chbHalfDay.Checked = false;
                    this.ddlType.Enabled = true;
                    this.lblDaysCalculation.Visible = true;
                    this.txtComment.ReadOnly = false;
                    this.chkIsActive.Visible = true;
                    this.txtSupervisorName.Text = null;
                    this.txtSupervisorComment.Text = null;
                    this.txtStatus.Text = null;
                    this.pnlSupervisorSection.Visible = false;
                    // Removes StoredFiles_DGT, DaysRemaining, DaysPending and both upload keys.
                    // With the balance keys gone, btnAdd_Click reads both figures as 0 until
                    // CalculateDaysRemaining runs again.
                    Session.Remove("StoredFiles_DGT");
                    this.grvStoredFiles.DataSource = null;
                    this.grvStoredFiles.DataBind();
                    grvStoredFiles.Columns[4].Visible = true;
                    Session.Remove("DaysRemaining");
                    Session.Remove("DaysPending");
                    // Discards any files that were staged but not yet saved with an application.
                    UploadProgressBar.DeInitializeTemporaryFolder();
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

        #endregion

        #region grvData RowCommand
        /// <summary>
        /// This method handles the row command of the grvCommandEventArgs event.
        /// </summary>
        protected void grvData_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // Sort and Page commands are left to the Sorting and PageIndexChanging
                    // handlers. This handler serves both grids and tells them apart by control ID.
                    switch (e.CommandName)
                    {
                        case "Sort":
                            break;
                        case "Page":
                            break;
                        default:
                            if (((GridView)sender).ID.Equals("grvLeaveApplications"))
                            {
                                // CommandArgument carries the row index on the current page, which
                                // selects the application id from DataKeys.
                                if (e.CommandName.Equals("SelectRow"))
                                {
                                    //Selection Row
                                    loadLeaveDetails(Convert.ToInt32(grvLeaveApplications.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString()));
                                }
                            }
                            else if (((GridView)sender).ID.Equals("grvStoredFiles"))
                            {
                                if (e.CommandName.Equals("DownloadRecord"))
                                {
                                    // The file id reaches the download page through Session rather
                                    // than the query string.
                                    Session["FileId"] = grvStoredFiles.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString();
                                    Response.Redirect("~/WebPages/FileUploadPages/DownloadFile.aspx?", false);
                                }
                                else if (e.CommandName.Equals("DeleteRecord"))
                                {

                                    csUploadFiles _objUploadFile = new csUploadFiles();
                                    // Deletes the stored file by its DataKeys id, then reloads the
                                    // list for the application held in lblId.
                                    _objUploadFile.Id = Convert.ToInt32(grvStoredFiles.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value);
                                    _objUploadFile.Flag = 'R';
                                    _objUploadFile.InsertDeleteRecord();
                                    PopulateStoredFilesGridView();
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
        #endregion

        #region ddlEmployee Event handling
        /// <summary>
        /// This method handles the event that is triggered when the selected employee changes.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                        // Shows that employee's applications only; the form fields are left as
                        // they are.
                        LoadAllLeaves(Convert.ToInt32(ddlEmployee.SelectedValue.ToString().Trim()));
                }
                else
                    GoToLogIn();
            }
            catch (Exception ex)
            {                
                ExceptionRedirect(ex);
            }
        }
        #endregion

        #region TextChanged Event Handling
        /// <summary>
        /// This method checks if the days being applied for are working days and are not weekends and are not public holidays.
        /// </summary>
        protected void LeavePeriod_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // Shared by txtDays, txtDateFrom and txtDateTo. The sender's ID picks which
                    // field is recalculated from the others, and an emptied sender does nothing.
                    pnlLeavePeriod.Visible = false;                    
                        if (((TextBox)sender).Text.Length > 0)
                        {
                            // Both dates are parsed strictly here. A malformed date in either box
                            // throws and ends on the error page before the TryParseExact checks
                            // below are reached. The span is in whole days and is negative when To
                            // is before From.
                            int days = (System.DateTime.ParseExact(this.txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault) - System.DateTime.ParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault)).Days;
                            // A backward range blocks saving only when no count and no half day
                            // are given; otherwise the start-date check decides.
                            if (days < 0 && txtDays.Text == "" && !chbHalfDay.Checked)
                            {
                                this.lblDaysVal.Visible = true;
                                this.lblMessage.Text = "Please Select Valid Number of Days";
                                btnAdd.Enabled = false;

                            }
                            else if (new DataLayer.DatabaseAccessClass(true).IsWeekend(System.DateTime.ParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault)))
                            {
                                // The start date failed the database IsWeekend check. Save stays
                                // disabled until a later change passes both checks.
                                this.lblDateFromVal.Visible = true;
                                this.lblMessage.Text = "Please Make sure Day From is not a  Weekend or Public Holidays";
                                this.lblDaysVal.Visible = false;
                                btnAdd.Enabled = false;
                            }
                            else
                            {
                                // Valid input re-enables Save and hides both validation labels
                                // before the dependent field is recalculated.
                                btnAdd.Enabled = true;
                                this.lblMessage.Text = "";
                                this.lblDateFromVal.Visible = false;
                                this.lblDaysVal.Visible = false;
                                //Do the automatic date calculation
                                switch (((TextBox)sender).ID)
                                {

                                    case "txtDays":
                                        // A numeric count moves To. GetDate receives From and the
                                        // count plus one, so a count of "3" passes 4.
                                        if (this._util.IsNumber(txtDays.Text))
                                            this.txtDateTo.Text = new DataLayer.DatabaseAccessClass(true).GetDate(System.DateTime.ParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault), Convert.ToDouble(this.txtDays.Text) + 1).ToString("yyyy/MM/dd");
                                        break;
                                    case "txtDateFrom":
                                        DateTime dateFrom;
                                        // A new From with a numeric count moves To the same way.
                                        // Without a count, the count is derived from the existing
                                        // To instead.
                                        if (DateTime.TryParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out dateFrom))
                                        {
                                            if (this._util.IsNumber(txtDays.Text))
                                                this.txtDateTo.Text = new DataLayer.DatabaseAccessClass(true).GetDate(System.DateTime.ParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault), Convert.ToDouble(this.txtDays.Text) + 1).ToString("yyyy/MM/dd");
                                            else
                                            {
                                                DateTime dateTime;
                                                if (DateTime.TryParseExact(this.txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out dateTime))
                                                    this.CalculateNumberOfDays(dateTime);
                                            }
                                        }
                                        break;
                                    case "txtDateTo":
                                        DateTime dateTimeTo;
                                        // A new To recalculates the count from the range when the
                                        // text parses.
                                        if (DateTime.TryParseExact(this.txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out dateTimeTo))
                                            this.CalculateNumberOfDays(dateTimeTo);
                                        break;
                                }
                                // Every accepted change refreshes the balance label and the
                                // session figures for the current employee, type and range.
                                this.CalculateDaysRemaining();

                            }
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
        /// <summary>
        /// This method calculates the total number of days to be used according to the date range specified.
        /// </summary>
        private void CalculateNumberOfDays(DateTime dateTime)
                {
                    // The dateTime argument is overwritten with the parsed From date. The count is
                    // rewritten only when From is strictly before To: GetNoOfDays receives From
                    // and the calendar span, so a four-day span passes 4. Equal dates leave
                    // txtDays as typed.
                    if (DateTime.TryParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out dateTime))
                        if (System.DateTime.ParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault).Date < System.DateTime.ParseExact(this.txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault).Date)
                            this.txtDays.Text = new DataLayer.DatabaseAccessClass(true).GetNoOfDays(System.DateTime.ParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault),
                                System.DateTime.ParseExact(this.txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault).Subtract(
                                System.DateTime.ParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault)).Days);
                }
        /// <summary>
        /// This method allows the selected item to be changed in the Dropdownlist.
        /// </summary>
        protected void ddlType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // The placeholder type resets the label text instead of querying balances.
                    if (ddlType.SelectedIndex > 0)
                    {
                        CalculateDaysRemaining();
                    }
                    else
                    {
                        this.lblDaysCalculation.Text = "...Days Remaining / ...Days Pending Decision";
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
        #endregion

        #region CalculateDaysRemaining
        /// <summary>
        /// This method is used to calculate the number of days remaining
        /// for the selected employee and leave type.
        /// </summary>
        private void CalculateDaysRemaining()
        {
            try
            {
                // A new csLeaveApplication looks up balances by employee, type and both dates.
                // Each returned row overwrites the label and the DaysRemaining and DaysPending
                // session strings, so the last row wins. An empty result keeps the previous
                // values.
                foreach (DataRow drow in new BusinessObjects.csLeaveApplication().GetDaysRemaining(Convert.ToInt32(ddlEmployee.SelectedValue), Convert.ToInt32(ddlType.SelectedValue),
                    System.DateTime.ParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault),
                    System.DateTime.ParseExact(this.txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault)).Rows)
                {
                    this.lblDaysCalculation.Text = drow["LeaveDays"].ToString().Trim();
                    Session["DaysRemaining"] = drow["DaysRemaining"].ToString();
                    Session["DaysPending"] = drow["DaysPending"].ToString();
                }
            }
            catch (Exception ex)
            {                
                ExceptionRedirect(ex);
            }
        }
        #endregion

        #region grvData RowCreated
        /// <summary>
        /// This method handles the RowCreated event of a grid view.
        /// </summary>        
        protected void grvData_RowCreated(object sender, GridViewRowEventArgs e)
        {
            try
            {
                //If Header has been created.
                if (e.Row.RowType == DataControlRowType.Header)
                {
                    // The arrow is added as the header row is created, so it reappears on every
                    // bind.
                    int sortColumnIndex = GetSortColumnIndex(((GridView)sender));
                    if (sortColumnIndex != -1)
                    {
                        //Call the AddSortimage() method to add the sortimage in the header.
                        this.AddSortImage(sortColumnIndex, e.Row);
                    }
                }
            }
            catch (Exception ex)
            {                
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Determines the index of the column that is being sorted.
        /// </summary>
        /// <param name="sender">The GridView control to get the column index from.</param>
        /// <returns>Index of the soted column.</returns>
        private int GetSortColumnIndex(GridView sender)
        {
            try
            {
                // Iterate through the Columns collection to determine the index
                // of the column being sorted.

                if (this.ViewState["SortExpression"] != null)
                {
                    // One SortExpression in ViewState serves both grids. The first column whose
                    // SortExpression matches gets the arrow, and -1 means no arrow.
                    foreach (DataControlField field in sender.Columns)
                    {
                        if (field.SortExpression == (string)this.ViewState["SortExpression"])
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
        /// Gets or sets the current sort direction.
        /// </summary>  
        private SortDirection GridViewSortDirection
        {
            get
            {
                // On first read the default Ascending is stored, so later reads and toggles work
                // from a stored value.
                if (this.ViewState["sortDirection"] == null)
                {
                    this.ViewState["sortDirection"] = SortDirection.Ascending;
                }
                return (SortDirection)this.ViewState["sortDirection"];
            }
            set
            {
                this.ViewState["sortDirection"] = value;
            }
        }

        /// <summary>
        /// Adds the sort image to the appropriate column's header.
        /// </summary>
        /// <param name="columnIndex">The index of the column being sorted.</param>
        /// <param name="headerRow">The header row.</param>        
        private void AddSortImage(int columnIndex, GridViewRow headerRow)
        {
            System.Web.UI.WebControls.Image sortImage = new System.Web.UI.WebControls.Image();

            // Shows the direction already stored by grvData_Sorting, because the header is rebuilt
            // during the rebind that follows the toggle.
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
        #endregion

        #region grvData Sorting
        /// <summary>
        /// This method handles the Sorting event to reload the grid view. 
        /// </summary>        
        protected void grvData_Sorting(object sender, GridViewSortEventArgs e)
        {
            try
            {
                // Sorting needs at least two rows. The edit index is cleared before the grid is
                // rebound.
                if (((GridView)sender).Rows.Count > 1)
                {
                    ((GridView)sender).EditIndex = -1;

                    this.ViewState["SortExpression"] = e.SortExpression;

                    // The stored direction flips on every sort and the new value is applied. From
                    // the default Ascending, the first click sorts DESC and the next ASC,
                    // whichever column was clicked.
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
                    if (((GridView)sender).ID.Equals("grvLeaveApplications"))
                    {
                        // Status colours are lost when rows are rebuilt, so the leave grid is
                        // recoloured after sorting.
                        ColourCodedCells();
                    }
                }
            }
            catch (Exception ex)
            {                
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Sorts the GridView.
        /// </summary>
        /// <param name="sender">A reference to the GridView control</param>
        /// <param name="sortExpression">The sort expression.</param>
        /// <param name="sortDirection">The sort direction</param>
        private void SortGridView(GridView sender, string sortExpression, string sortDirection)
        {
            try
            {
                // Sorts the session-cached table for this grid instead of querying again. The
                // DefaultView's Sort is changed in place, so later binds of the same cached table,
                // such as paging, keep this order.
                DataTable dataTable = ((sender.ID.Equals("grvLeaveApplications")) ? Session["Primary_DGT"] : Session["StoredFiles_DGT"]) as DataTable;
                // Apply the dataview's Sort property.
                DataView dataView = dataTable.DefaultView;
                dataView.Sort = sortExpression + " " + sortDirection;
                sender.DataSource = dataView;
                sender.DataBind();
            }
            catch (Exception ex)
            {                
                ExceptionRedirect(ex);
            }
        }
        #endregion

        #region grvData PageIndexChanging
        /// <summary>
        /// This method handles the PageIndeChanging event of any grid view in this page.
        /// </summary>
        protected void grvData_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    ((GridView)sender).PageIndex = e.NewPageIndex;
                    ((GridView)sender).DataSource = ((GridView)sender).ID.Equals("grvLeaveApplications") ? Session["Primary_DGT"] : Session["StoredFiles_DGT"];
                    ((GridView)sender).DataBind();
                    // Paging rebinds from the cached session table, then recolours the leave grid
                    // because its rows were rebuilt.
                    if (((GridView)sender).ID.Equals("grvLeaveApplications"))
                    {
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
        #endregion

        #region ColourCodedStatus
        /// <summary>
        /// This method colour codes the cell of the status field of leave applications.
        /// </summary>
        private void ColourCodedCells()
        {
            try
            {
                if (grvLeaveApplications.Rows.Count > 0)
                {
                    // The status column is found from the cell text of the first row rather than
                    // from a fixed index.
                    int index = StatusFieldIndex();
                    foreach (GridViewRow row in grvLeaveApplications.Rows)
                    {
                        // Every status cell first gets bold white text. Pending and Recalled
                        // switch to black on their fills, and any other text keeps white text with
                        // no fill set here.
                        row.Cells[index].ForeColor = System.Drawing.Color.White;
                        row.Cells[index].Font.Bold = true;
                        switch (row.Cells[index].Text.Trim())
                        {
                            case "Rejected":
                                row.Cells[index].BackColor = System.Drawing.Color.Red;
                                break;
                            case "Accepted":
                                row.Cells[index].BackColor = System.Drawing.Color.Green;
                                break;
                            case "Pending":
                                row.Cells[index].ForeColor = System.Drawing.Color.Black;
                                row.Cells[index].BackColor = System.Drawing.Color.Yellow;
                                break;
                            case "Recalled":
                                row.Cells[index].ForeColor = System.Drawing.Color.Black;
                                row.Cells[index].BackColor = System.Drawing.Color.BlueViolet;
                                break;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// This method looks for the index of the column with the leave statuses
        /// then uses it to colour code the status cells.
        /// </summary>
        private int StatusFieldIndex()
        {
            // Scans from column 1 and returns the first cell in the first row on the current page
            // whose text is one of the four statuses that ColourCodedCells handles; -1 when none
            // matches.
            for (int i = 1; i < grvLeaveApplications.HeaderRow.Cells.Count; i++)
            {
                if (grvLeaveApplications.Rows[0].Cells[i].Text.Trim().Equals("Rejected") || grvLeaveApplications.Rows[0].Cells[i].Text.Trim().Equals("Accepted") || grvLeaveApplications.Rows[0].Cells[i].Text.Trim().Equals("Pending") || grvLeaveApplications.Rows[0].Cells[i].Text.Trim().Equals("Recalled"))
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion

        #region SendEmail
        /// <summary>
        /// This method sends an email to relevant parties.
        /// </summary>
        private void SendEmail()
        {
            // The sender id is the logged-in user. The only recipient is the selected employee's
            // supervisor, and the subject joins the type and employee names.
            csEmail email = new csEmail();
            email.UserId = Convert.ToInt32(((String[])Session["CurrentUser"])[0]);
            email.To.Add(RetrieveSupervisorEmail());
            email.Subject = ddlType.SelectedItem.Text + " Application of " + ddlEmployee.SelectedItem.Text;
            string[] details = RetrieveContactDetails();
            // RetrieveContactDetails returns email then telephone, matching the order of
            // GenerateEmailBody's parameters.
            email.Body = GenerateEmailBody(details[0], details[1]);
            email.SendEmail();
        }
        /// <summary>
        /// This method retrieves the supervisors email address.
        /// </summary>
        /// <returns></returns>
        private string RetrieveSupervisorEmail()
        {
            // Looks up the supervisor of the employee chosen in the dropdown, not of the logged-in
            // user.
            UserClass _user = new UserClass();
            _user.UserId = Convert.ToInt32(ddlEmployee.SelectedValue);
            return _user.GetSupervisorsEmailAddress();
        }
        /// <summary>
        /// This method generates a string array containing the email address and contact details of the employee.
        /// </summary>
        /// <returns></returns>
        private string[] RetrieveContactDetails()
        {
            UserClass _user = new UserClass();
            _user.UserId = Convert.ToInt32(ddlEmployee.SelectedValue);
            // Loads the selected employee's record, then packs the trimmed email and telephone
            // into a two-element array in that order.
            _user.GetUserFromDb();
            string[] details ={ _user.Email.Trim(), _user.Telephone.Trim() };
            return details;
        }
        /// <summary>
        /// This method generates the email body.
        /// </summary>
        /// <param name="applicantEmailAddress"></param>
        /// <param name="applicantContactNo"></param>
        /// <returns></returns>
        private string GenerateEmailBody(string applicantEmailAddress,string applicantContactNo)
        {
            StringBuilder str = new StringBuilder();
            str.Append(ddlEmployee.SelectedItem.Text + " has requested to take time off from ");
            // Dates are reparsed from the text boxes and written as two-digit day, short month
            // name and year. The total is the count box converted to a number, followed by the
            // comment, today's date and the applicant's contact details.
            str.Append(System.DateTime.ParseExact(this.txtDateFrom.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault).ToString("dd MMM yyyy"));
            str.Append(" to " + System.DateTime.ParseExact(this.txtDateTo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture,System.Globalization.DateTimeStyles.NoCurrentDateDefault).ToString("dd MMM yyyy"));
            str.Append(" using their " + ddlType.SelectedItem.Text + ".\nThe total days amounts to ");
            str.Append(Convert.ToDouble(txtDays.Text) + ".\n\n");
            str.Append("Applicant's comments: " + txtComment.Text);
            str.Append("\n\nDate of Application: " + DateTime.Today.ToString ("dd MMM yyy") + ".\n\n");
            str.Append("Applicant's Contact Number: " + applicantContactNo);
            str.Append("\nApplicant's Email Address: " + applicantEmailAddress);
            return str.ToString().Trim();
        }
        #endregion

        #region btnShowAttachments_Click
        protected void btnShowAttachments_Click(object sender, EventArgs e)
        {
            try
            {
                // Toggles only when panel visibility and button caption agree; if they disagree,
                // the click changes nothing.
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
        #endregion

        #region Generate reports
        /// <summary>
        /// This method opens the Report page based on the paramater passed
        /// and generates reports in the format specified by the user.
        /// </summary>
        protected void btnGenerateRequest_Click(object sender, EventArgs e)
        {
            try
            {
                // A report is offered only when lblId holds an application id. The report page
                // opens in a new browser window through a script block registered with the
                // ScriptManager, with the id in the query string.
                if (lblId.Text.Length > 0)
                {
                    string url = "~/WebPages/CrystalReportViewer.aspx?LeaveRequestId=" + lblId.Text.Trim();
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "newpage", "window.open('" + ResolveUrl(url) + "');", true);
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
