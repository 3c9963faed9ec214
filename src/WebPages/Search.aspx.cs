/*
 * Runs the report search page. On the first request from a logged-in user, it fills the company
 * and lab drop-downs, binds the grid to recent completed reports for the first company, and sets
 * the date boxes to the last seven days. The search button parses both date boxes into the Report
 * object and, when the start is not after the end, calls LoadSample, which runs Report.Search and
 * rebinds the grid. LoadSample sets a ViewState flag, so paging reruns the search instead of
 * reloading the default list. Grid row commands redirect to the result or file pages, and every
 * handler sends exceptions to the error page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.Drawing;
using Products.DataLayer;
using System.Data.SqlClient;
using System.Globalization;
using Products.BusinessObjects;

namespace Products.WebPages
{
    public partial class Search : System.Web.UI.Page
    {
        /// <summary>
        /// A new Report is created with each page instance, so its DateFrom and DateTo do not carry
        /// over between postbacks.
        /// </summary>
        Products.BusinessObjects.Report _report = new Products.BusinessObjects.Report();
        Products.DataLayer.csUtilities _util = new Products.DataLayer.csUtilities();
        /// <summary>
        /// Holds the row index taken from a View command's argument.
        /// </summary>
        private int _tempRecordIndex;
       
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Popluate dropdownlist only at first page loading
                if (!this.Page.IsPostBack)
                {
                    // With no user in session, the page redirects to login. Passing false does not
                    // end the response, so the explicit return stops PopulateDropDownList from
                    // running.
                    if (Session["User"] == null)
                    {
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                        return;
                    }
                    PopulateDropDownList();
                }
            }
            catch (Exception ex)
            {
                // Log exception and redirect to error page
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Redirect error page
        /// </summary>
        /// <param name="ex">Exception</param>
        private void ExceptionRedirect(Exception ex)
        {
            // Newlines in the message become spaces before it is placed in the error page's query
            // string.
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

        private void PopulateDropDownList()
        {
            try
            {
                // Populate the control 
                PopulateCompany();
                PopulateLab();
                // The boxes use dd/MM/yyyy, the exact format that the TextChanged handlers and
                // LoadSample parse. The start is seven days before today.
                txtDateFrom.Text = DateTime.Today.AddDays(-7).ToString(@"dd/MM/yyyy");
                txtDateTo.Text = DateTime.Today.ToString(@"dd/MM/yyyy");
            }
            catch (Exception ex)
            {
                // Log exception and redirect to error page
                ExceptionRedirect(ex);
            }
        }

        //Populate the company
        private void PopulateCompany()
        {            
            System.Data.DataTable companies = _report.LoadCompany(Convert.ToInt32(Session["UserId"]));
            // The first company in the name-sorted list picks the default grid contents. If the
            // user has no companies, Rows[0] throws and the caller redirects to the error page.
            int companyID = Convert.ToInt32(companies.Rows[0]["ID"]);
            LoadAllReports(companyID);
            ddlCompany.DataSource = companies;
            ddlCompany.DataValueField = "ID";
            ddlCompany.DataTextField = "Name";
            // Load the records to the control
            ddlCompany.DataBind();
        }

        //Loads all the reports in the section
        private void LoadAllReports(int companyID)
        {          
            // Shows the last 30 days of completed reports for the given company.
            System.Data.DataSet ds = _report.LoadAllReports(companyID);
            string dataCount = ds.Tables[0].Rows.Count.ToString();
            grvReports.DataSource = ds.Tables[0];
            grvReports.DataBind();
            lblText.Text = dataCount.Length > 0 ? dataCount + " Records Found" : "No Records Found";
        }
        //Populate the lab based on the user
        private void PopulateLab()
        {
            // Only labs linked to the logged-in user are offered.
            ddlLab.DataSource = _report.LoadLab(Convert.ToInt32(Session["UserId"]));
            ddlLab.DataValueField = "ID";
            ddlLab.DataTextField = "Name";
            ddlLab.DataBind();
        }


        protected void txtDateFrom_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Dashes are turned into slashes, so "dd-MM-yyyy" input also parses. Text in any
                // other layout throws and leads to the error page.
                _report.DateFrom = DateTime.ParseExact(txtDateFrom.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void txtDateTo_TextChanged(object sender, EventArgs e)
        {
            try
            {
                _report.DateTo = DateTime.ParseExact(txtDateTo.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        //Button click search
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // The handlers are called directly so that this request's new Report object holds
                // the dates now in the boxes before they are compared.
                txtDateFrom_TextChanged(null, null);
                txtDateTo_TextChanged(null, null);
                // The search runs only when the start date is on or before the end date; otherwise
                // the grid and label stay as they were.
                if (_report.DateFrom < _report.DateTo || _report.DateFrom == _report.DateTo)
                    LoadSample("");
            }
            catch (Exception ex)
            {
                // Log exception and redirect to error page
                ExceptionRedirect(ex);
            }
        }
        public void LoadSample(string Report)
        {
            try
            {
                // Marks the page as searched, so grvReports_PageIndexChanging reruns this search.
                ViewState["Searched"] = true;
                // An empty box falls back to the current date and time.
                DateTime _searchDateFrom = txtDateFrom.Text.Length > 0 ? DateTime.ParseExact(txtDateFrom.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault) : DateTime.Now;
                DateTime _searchDateTo = txtDateTo.Text.Length > 0 ? DateTime.ParseExact(txtDateTo.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault) : DateTime.Now;
                // searchByDate is true only when both boxes are filled and the start is earlier
                // than the end plus one hour. Equal dates therefore count as a valid one-day
                // range.
                bool searchByDate = txtDateFrom.Text.Length > 0 && txtDateTo.Text.Length > 0 && DateTime.ParseExact(txtDateFrom.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault) < DateTime.ParseExact(txtDateTo.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault).AddHours(1);
                // All five terms take the same text box value, so Report.Search tests that one
                // text against each field and joins the tests with OR.
                string reportNo = txtLabNo.Text.Trim();
                string description = txtLabNo.Text.Trim();
                string other = txtLabNo.Text.Trim();
                string requestor = txtLabNo.Text.Trim();
                string orderNumber = txtLabNo.Text.Trim();
                string recordCount = "";

                // A null or "0" selection gives 0. No search runs then, and recordCount stays
                // empty.
                int _searchCompanyId = ddlCompany.SelectedValue != null && ddlCompany.SelectedValue.ToString().Trim() != "0" ? Convert.ToInt32(ddlCompany.SelectedValue.ToString()) : 0;
                int _searchLabId = ddlLab.SelectedValue != null && ddlLab.SelectedValue.ToString().Trim() != "0" ? Convert.ToInt32(ddlLab.SelectedValue.ToString()) : 0;
                // The session user name is what Report.Search passes to LabList to find the user's
                // labs.
                string _searchUserLoginId = Session["User"].ToString().Trim();                

                if (_searchCompanyId > 0 )
                {
                    // Passing false selects LIKE matching on every term.
                    System.Data.DataSet ds = _report.Search(false, reportNo, description, other, requestor, orderNumber, searchByDate, _searchDateFrom, _searchDateTo, _searchCompanyId, _searchLabId, _searchUserLoginId);
                    recordCount = ds.Tables[0].Rows.Count.ToString();

                    //bind the grid with the search records
                    grvReports.DataSource = ds.Tables[0];
                    grvReports.DataBind();
                }
                lblText.Text = recordCount.Length>0 ? recordCount + " Records Found" : "No Records Found";
                // Any completed search shows its count in blue, including "0 Records Found". Only
                // a skipped search shows the red "No Records Found".
                if (recordCount.Length > 0)
                {
                    lblText.Text = recordCount + " Records Found";
                    lblText.ForeColor = Color.Blue;
                }
                else
                {
                    lblText.Text = "No Records Found";
                    lblText.ForeColor = Color.Red;
                }
            }
            catch (Exception ex)
            {
                // Log exception and redirect to error page
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Handles row command. Add cases for command name such as Insert to handle the event for the specified button (row command moves over the button name). 
        /// </summary>
        /// <param name="sender">Object which raise this event</param>
        /// <param name="e">Event arguments</param>
        protected void grvProdReports_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Set row command behaviour
            try
            {
                if (e.CommandName.Equals("SelectRow"))
                {
                    // CommandArgument is the row index. The grid's data key for that row becomes
                    // the RequestId of the result page.
                    Response.Redirect("../WebPages/Result.aspx?RequestId=" + Convert.ToInt32(grvReports.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString()), false);
                }
                else if (e.CommandName.Equals("View"))
                {

                    _tempRecordIndex = Convert.ToInt32(e.CommandArgument);
                    GridViewRow row = grvReports.Rows[_tempRecordIndex];
                    // For View, the third cell's text is passed as the RequestId.
                    Response.Redirect( "../WebPages/ViewFilesPage.aspx?RequestId=" + row.Cells[2].Text.Trim(), false);
                    
                }
            }
            catch (Exception ex)
            {
                // Log exception and redirect to error page
                ExceptionRedirect(ex);
            }
        }
        protected void grvReports_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {                
                // The grid does not keep its data source across postbacks, so after the page index
                // changes the same data is rebound.
                grvReports.PageIndex = e.NewPageIndex;
                if (ViewState["Searched"] != null)
                    LoadSample("");
                else
                    LoadAllReports(Convert.ToInt32(ddlCompany.SelectedValue));
            }
            catch (Exception ex)
            {
                // Log exception and redirect to error page
                ExceptionRedirect(ex);
            }
        }
    }
}
