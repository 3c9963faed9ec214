using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Products.BusinessLogic;
using Products.DataLayer;
using Products.BusinessObjects;

namespace Products.WebPages
{
    public partial class Leave_Manage : System.Web.UI.Page
    {
        /// <summary>
        /// Page fields are built fresh on every request. Anything set on _em in one postback is
        /// gone in the next, so btnAdd_Click sets each field it saves.
        /// </summary>
        csLeaveBalance _lb = new csLeaveBalance();
        csLeaveManage _em = new csLeaveManage();
        /// <summary>
        /// The csUtilities class object is instantitaed
        /// </summary>
        private Products.BusinessLogic.csUtilities _util = new Products.BusinessLogic.csUtilities();

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Callbacks skip all of this, including the session check.
                if (!this.Page.IsCallback)
                {             
                    if (Session["CurrentUser"] != null)
                    {  
                        if(!this.Page.IsPostBack)
                        {
                            // Employees must be bound before btnClear_Click runs. It sets
                            // SelectedValue to the user's ID, and that throws if the value is not
                            // among the bound items. Session["CurrentUser"] is a string array:
                            // index 0 is matched against the list's ID values and index 1 is
                            // passed on as CurrentUser.
                            LoadEmployees();                                                                                         
                            //Provides the leave balance object with the current user
                            _lb.CurrentUser = ((String[])Session["CurrentUser"])[1].Trim();
                            
                            //Ensures the current form is in a cleared state ready for selection or creation of a new record
                            //by mimmicing the click of the clear button.
                            btnClear_Click(null, null);
                            // btnClear_Click got a null sender, so it did not load details itself.
                            // They are loaded once here instead.
                            ddlEmployee_SelectedIndexChanged(null, null);
                            //Applies the access rights granted to the current user.
                            LoadAccessRights();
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

        /// <summary>
        /// Gets all the access rights that have been granted to this user to use the component(s).
        /// </summary>
        private void LoadAccessRights()
        {
            try
            {
                Security _security = new Security();
                // This reads Session["User"], a different key from the one checked in Page_Load. A
                // missing key throws and ends on the error page. The date-employed box can only be
                // edited with WRITE on the employee-details module.
                DataTable dtAccessRights = _security.ModuleRightsList(Session["User"].ToString().Trim(), "MODIFY_DISCOUNT_ON_TALDAREN,TALDAREN_MODIFY_EMPLOYEE_DETAILS");
                //========================================================================================================
                //LEAVE_MANAGE
                //=========================================================================================================
                //Basic Details, Contact details and other details
                txtDateEmployed.Enabled = (dtAccessRights.Select("Code='WRITE' AND Module='TALDAREN_MODIFY_EMPLOYEE_DETAILS'").Length > 0);

            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Redirects to the landing page if the user has not been logged in. 
        /// </summary>
        private void GoToLogIn()
        {
            // Passing false does not end the request. Each caller returns straight after, so
            // nothing else runs.
            Response.Redirect("~/WebPages/LoginPage.aspx", false);
        }               

        private void ExceptionRedirect(Exception ex)
        {
            Response.Redirect("~/WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n',' '), false);
        }

        private void LoadEmployees()
        {
            DataTable dt = _lb.GetEmployees();

            DataRow emptyRow = dt.NewRow();
            emptyRow["ID"] = "-1";
            emptyRow["Name"] = "Please Select";

            dt.Rows.InsertAt(emptyRow, 0);

            ddlEmployee.DataTextField = "Name";
            ddlEmployee.DataValueField = "ID";
            ddlEmployee.DataSource = dt;
            ddlEmployee.DataBind();
            // Defaults the list to the signed-in user's own entry. If that ID is not among the
            // loaded employees this throws, and the catch in Page_Load reports it.
            ddlEmployee.SelectedValue = ((String[])Session["CurrentUser"])[0];
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // Index 0 is the "Please Select" row with ID -1.
                    if (ddlEmployee.SelectedIndex > 0)
                    {
                        _em.CurrentUser = ((String[])Session["CurrentUser"])[1].Trim();
                        _em.Id = System.Convert.ToInt32(ddlEmployee.SelectedValue.ToString().Trim());
                        // Dashes become slashes, so year-month-day text separated either way
                        // parses. Any other layout throws FormatException, which goes to the error
                        // page.
                        _em.EmploymentDate =
                            DateTime.ParseExact(txtDateEmployed.Text.Trim().Replace('-', '/'), "yyyy/MM/dd",
                                                System.Globalization.CultureInfo.InvariantCulture,
                                                System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                        _em.EmployeeLeft = chbResigned.Checked;
                        // The resignation date is parsed only when the box is ticked and the text
                        // is not blank. Otherwise _em.ResignationDate is left untouched.
                        if (_em.EmployeeLeft && txtDateResigned.Text.Trim().Length > 0)
                            _em.ResignationDate =
                                DateTime.ParseExact(txtDateResigned.Text.Trim().Replace('-', '/'), "yyyy/MM/dd",
                                                    System.Globalization.CultureInfo.InvariantCulture,
                                                    System.Globalization.DateTimeStyles.NoCurrentDateDefault);
                        // Checked only for resigned employees. Equal dates are accepted.
                        if (_em.EmployeeLeft && _em.ResignationDate < _em.EmploymentDate)
                            lblMessage.Text = "Employment date must be earlier than resignation date.";
                        else
                        {
                            if (_em.EmployeeLeft && txtDateResigned.Text.Trim().Length == 0)
                                lblMessage.Text = "Please capture resignation date.";
                            else
                            {
                                string result = _em.InsertOrUpdate();

                                // The reload runs btnClear_Click, which blanks lblMessage. The
                                // result is therefore written after the reload, or any error text
                                // would be wiped. Any result other than "SUCCESS" is shown as is.
                                ddlEmployee_SelectedIndexChanged(null, null);
                                lblMessage.Text = (result == "SUCCESS") ? "" : result;
                                //Sets the appropriate instruction on display after insertion or update into the database
                                btnAdd.Text = "Update";
                            }
                        }
                    }
                    else
                        lblMessage.Text = "Please select a valid employee.";
                }
                else
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void loadLeaveDetails(int id)
        {
            // An Id above 0 means a record came back. For any other result, including the -1
            // placeholder, the form is left as it is.
            _em.InitializeById(id);

            if (_em.Id > 0)
            {
                btnAdd.Visible = true;
                // Clearing sets the list back to the current user and resets the message and
                // stored-file state. The loaded ID is written back right after, so this order must
                // stay. A null sender keeps the clear from calling back into loading.
                btnClear_Click(null, null);

                ddlEmployee.SelectedValue = _em.Id.ToString().Trim();
                txtDateEmployed.Text = _util.FormatDate(_em.EmploymentDate, "YMD");


                if (_em.EmployeeLeft)
                {
                    txtDateResigned.Enabled = true;
                    txtDateResigned.Text = _util.FormatDate(_em.ResignationDate, "YMD");
                    chbResigned.Checked = true;
                }
                else
                {
                    txtDateResigned.Enabled = false;
                    txtDateResigned.Text = "";
                    chbResigned.Checked = false;
                }

                _em.CurrentUser = ((String[]) Session["CurrentUser"])[1].Trim();
            }
        }
        /// <summary>
        /// Clears the fields in a form when deleting or cancelling the fields.
        /// </summary>
        protected void Clear()
        {
                lblId.Text = "";
                txtReferenceCode.Text = "";
            btnAdd.Text = "Save";
                btnClear.Text = "Clear";
        }

        /// <summary>
        /// The resignation date can only be edited while the resigned box is ticked.
        /// </summary>
        protected void Enable_Resignation(object sender, EventArgs e)
        {
            try
            {
                txtDateResigned.Enabled = chbResigned.Checked;
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    txtReferenceCode.Text = null;
                    ddlEmployee.SelectedValue = ((String[])Session["CurrentUser"])[0].Trim();
                    lblId.Text = "";
                    btnAdd.Text = "Save";
                                    btnAdd.Visible = true;
                    btnClear.Text = "Clear";
                    ddlEmployee.Enabled = true;
                    ceDateFrom.Enabled = true;
                    ceDateTo.Enabled = true;

                    // StoredFiles_DGT is the table the sort and paging handlers rebind the
                    // stored-files grid from. Removing it drops the previous record's files.
                    Session.Remove("StoredFiles_DGT");
                    grvStoredFiles.DataSource = null;
                    grvStoredFiles.DataBind();
                    grvStoredFiles.Columns[4].Visible = true;

                    Session.Remove("DaysRemaining");
                    Session.Remove("DaysPending");

                    Products.WebPages.FileUploadPages.UploadProgressBar.DeInitializeTemporaryFolder();
                    Session.Remove("UploadedFiles");
                    Session.Remove("UploadedFiles_DGT");
                    lblMessage.Text = "";
                    if (sender != null)
                        ddlEmployee_SelectedIndexChanged(null, null);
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
        /// Method is called when the select or delete buttons(Commands) are clicked.
        /// </summary>
        protected void grvData_RowCommand(Object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // Sort and Page commands are handled by the Sorting and PageIndexChanging
                    // events, so nothing is done for them here.
                    switch (e.CommandName)
                    {
                        case "Sort":
                        case "Page":
                            {
                                break;
                            }
                        // One handler serves both grids, and the grid ID decides the action.
                        // CommandArgument is read as a row index into that grid's DataKeys.
                        default:
                            {
                                //Determines if the caller is the primary grid view or the stored files grid view
                                if (((GridView)sender).ID.Equals("grvLeaveApplications"))
                                {
                                    //Determines if the caller is the LinkButton that has the "SelectRow" command assigned to it.
                                    //If yes, perform the necessary actions.
                                    if (e.CommandName.Equals("SelectRow"))
                                    {
                                        //Convert the row index stored in the CommandArgument property to an Integer.
                                        loadLeaveDetails(Convert.ToInt32(grvLeaveApplications.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString()));
                                    }
                                }
                                else
                                    if (((GridView)sender).ID.Equals("grvStoredFiles"))
                                    {
                                        //Determines if the caller is the LinkButton that has the "Downloadrecord" command assigned to it.
                                        //If yes, perform the necessary actions.
                                        if (e.CommandName.Equals("DownloadRecord"))
                                        {
                                            // The file ID travels to the download page in the
                                            // session, not in the query string.
                                            Session["FileId"] = grvStoredFiles.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString();
                                            Response.Redirect("~/WebPages/FileUploadPages/DownloadFile.aspx?", false);
                                        }
                                        else
                                            if (e.CommandName.Equals("DeleteRecord"))
                                            {
                                                csUploadFiles uploadFile = new csUploadFiles();
                                                uploadFile.Id = Convert.ToInt32(grvStoredFiles.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value);
                                                uploadFile.Flag = 'R';
                                                uploadFile.InsertDeleteRecord();
                                            }
                                    }                                                                                                
                                break;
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

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // The placeholder value -1 also reaches loadLeaveDetails, and nothing is shown
                    // unless a record with a positive Id comes back.
                    loadLeaveDetails(Convert.ToInt32(ddlEmployee.SelectedValue.ToString().Trim()));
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

        protected void grvData_RowCreated(object sender, GridViewRowEventArgs e)
        {
            try
            {
                //Code has been taken from ASP.Net 2.0 Unleashed pg 403
                //Plays an integral part in setting the arrows that indicate the current sorting order of the column.
                if (e.Row.RowType == DataControlRowType.Header)
                {
                    // Only the header row gets an arrow. An index of -1 means no sort expression
                    // is stored yet, or that no column on this grid matches it.
                    int SortColumnIndex = GetSortColumnIndex((GridView)sender);
                    if (SortColumnIndex != -1)
                    {
                        AddSortImage(SortColumnIndex, e.Row);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Looks up a column index based on a sort expression
        /// This method was taken from ASP.Net 2.0 Unleashed pg 403.
        /// </summary>
        /// <param name="GridView">The gridview on which records are about to be resorted.</param>
        private int GetSortColumnIndex(GridView sender)
        {
            try
            {
                // Iterate through the Columns collection to determine the index
                // of the column being sorted.
                if (ViewState["SortExpression"] != null)
                {
                    foreach (DataControlField field in sender.Columns)
                    {
                        // The first column whose SortExpression equals the stored one wins.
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
        /// Stores the sequence of the records ie Ascending or Descending into the view state.
        /// </summary>
        private SortDirection GridViewSortDirection
        {
            //This method was taken from ASP.Net 2.0 Unleashed pg 403.

            get
            {
                // Defaults to ascending on first read, so the first click on any column flips it
                // and sorts DESC. A second click sorts ASC.
                if (ViewState["sortDirection"] == null)
                {
                    ViewState["sortDirection"] = SortDirection.Ascending;
                }

                return (SortDirection)ViewState["sortDirection"];
            }

            set { ViewState["sortDirection"] = value; }
        }

        /// <summary>
        /// Adds the sort arrows to the column that is being sorted.
        /// This method was taken from ASP.Net 2.0 Unleashed pg 403.
        /// </summary>
        /// <param name="columnIndex">The column on which the sort arrows will be placed.</param>
        /// <param name="headerRow">Holds the gridview header i.e the titles of all the columns.</param>
        private void AddSortImage(int columnIndex, GridViewRow headerRow)
        {
            // Create the sorting image based on the sort direction.
            System.Web.UI.WebControls.Image sortImage = new System.Web.UI.WebControls.Image();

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

            // Add the image to the appropriate header cell.
            headerRow.Cells[columnIndex].Controls.Add(sortImage);
        }

        /// <summary>
        /// The records are sorted based on the column that have been selected and queried from the database. The Sequence for the sort is then saved 
        /// in the view state i.e Ascending or Descending.
        /// </summary>
        protected void grvData_Sorting(object sender, GridViewSortEventArgs e)
        {
            try
            {
                // With fewer than two rows, nothing happens and the stored direction does not
                // flip.
                if (((GridView)sender).Rows.Count > 1)
                {
                    //Ensures the middle pane grid view is in sorting mode.
                    ((GridView)sender).EditIndex = -1;

                    //Code has been taken from ASP.Net 2.0 Unleashed pg 404
                    //Allows the sorting direction to be saved in the view state.
                    //The advantage of this method is that the sorting works even when paging between sorted records.
                    ViewState["SortExpression"] = e.SortExpression;
                    // The direction is one value for the whole page, not one per column. After a
                    // DESC sort on one column, clicking a different column sorts it ASC.
                    if (GridViewSortDirection == SortDirection.Ascending)
                    {
                        GridViewSortDirection = SortDirection.Descending;
                        SortGridView((GridView)sender, e.SortExpression, "DESC");
                    }
                    else
                    {
                        GridViewSortDirection = SortDirection.Ascending;
                        SortGridView((GridView)sender, e.SortExpression, "ASC");
                    }

                    if (((GridView)sender).ID.Equals("grvLeaveApplications"))
                    {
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
        /// Gets the datatable stored in the session variable to 
        /// to resort it and finally loads the refreshed datatable into the grid view.
        /// </summary>
        /// <param name="GridView">The gridview to sort.</param>
        /// <param name="sortExpression">The column that will be used to sort the i.e First_Name or Last_Name</param>
        /// <param name="sortDirection">The sequence in which the records will be sorted i.e "Asc or Desc"</param>
        private void SortGridView(GridView sender, string sortExpression, String sortDirection)
        {
            try
            {
                // grvLeaveApplications reads Primary_DGT and any other grid reads StoredFiles_DGT.
                // If the session table is missing, dt is null and the next line throws into the
                // catch.
                DataTable dt = (sender.ID.Equals("grvLeaveApplications") == true ? Session["Primary_DGT"] : Session["StoredFiles_DGT"]) as DataTable;
                // A sort expression of "Status" with "DESC" gives "Status DESC". The sort stays on
                // the table's DefaultView and lasts as long as the session copy does.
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
        /// Allows the grid view to page forward and backwards.
        /// </summary>
        protected void grvData_PageIndexChanging(Object sender, GridViewPageEventArgs e)
        {
            try
            {
                // The session DataTable is rebound rather than requeried. Binding a DataTable goes
                // through its DefaultView, so a sort set earlier survives paging.
                if (Session["CurrentUser"] != null)
                {
                    //Assigns the requested page to the PageIndex property.
                    ((GridView)sender).PageIndex = e.NewPageIndex;
                    //Loads the records stored in the session variable to maintain the sort order while the user
                    //is paging through the records.
                    ((GridView)sender).DataSource = ((GridView)sender).ID.Equals("grvLeaveApplications") ? Session["Primary_DGT"] : Session["StoredFiles_DGT"];
                    ((GridView)sender).DataBind();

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

        private int StatusFieldIndex()
        {
            // Only the first data row is checked, starting at column 1. The result is the first
            // cell reading Rejected, Accepted or Pending, or -1 if none does. An empty grid
            // throws.
            for (int i = 1; i < grvLeaveApplications.HeaderRow.Cells.Count; i++)
            {
                if (grvLeaveApplications.Rows[0].Cells[i].Text.Trim().Equals("Rejected") ||
                    grvLeaveApplications.Rows[0].Cells[i].Text.Trim().Equals("Accepted") ||
                    grvLeaveApplications.Rows[0].Cells[i].Text.Trim().Equals("Pending"))
                {
                    return i;
                }
            }
            return -1;
        }

        private string RetrieveSupervisorEmail()
        {
            UserClass _sup = new UserClass();

            _sup.UserId = Convert.ToInt32(ddlEmployee.SelectedValue);
            return _sup.GetSupervisorsEmailAddress();
        }

        private string[] RetrieveContactDetails()
        {
            UserClass _cd = new UserClass();

            _cd.UserId = Convert.ToInt32(ddlEmployee.SelectedValue);
            _cd.GetUserFromDb();
            // Email comes first, telephone second.
            string[] recordSet = { _cd.Email.Trim(), _cd.Telephone.Trim() };
            return recordSet;
        }

        protected void btnGenerateRequest_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty lblId means no leave record is selected, and no window opens.
                if (lblId.Text.Length > 0)
                {
                    string url = "~/WebPages/CrystalReportViewer.aspx?LeaveRequestId=" + lblId.Text.Trim();
                    // The "newpage" key means only one such script block is registered for this
                    // page type per response.
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "newpage", "window.open('" + url + "');", true);
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }    
    }
}
