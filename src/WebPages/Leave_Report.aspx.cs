/*
 * Code-behind for a leave report page that queries leave records for a chosen report type and
 * date, shows them in a sortable, pageable grid, and hands an HTML table of the same query to an
 * export page. Page_Load and the generate button both fill the grid through LoadLeaveReport, which
 * also caches the result table in Session["Primary_DGT"]. Sorting and paging rebind from that
 * cached table instead of querying again. Sort state lives in ViewState and is read back while the
 * header row is built to place the direction icon. Every handler sends exceptions to the error
 * page through ExceptionRedirect.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Net.Mail;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Products.BusinessLogic;
using Products.BusinessObjects;

namespace Products.WebPages
{
    /// <summary>
    /// Leave Report
    /// </summary>
    public partial class Leave_Report : System.Web.UI.Page
    {
        /// <summary>
        /// Shared helper, used here only to format today's date into the date text box.
        /// </summary>
        csUtilities _util = new csUtilities();

        /// <summary>
        /// On first load, sets the date to today and fills the grid so the page never opens empty;
        /// postbacks leave the grid to the event handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing CurrentUser session value means the user is not signed in, so the page
                // redirects to the login page instead of loading data.
                if (Session["CurrentUser"] != null)
                {
                    if (!this.Page.IsPostBack)
                    {
                        // Default report date
                        txtDateToo.Text = _util.FormatDate(DateTime.Today, "YMD");
                        // Runs only on the first request, after the default date is set, because
                        // LoadLeaveReport parses that text box.
                        LoadLeaveReport();
                    }
                }
                else
                    Response.Redirect("~/WebPages/LoginPage.aspx",false);
            }
            catch (Exception ex)
            {
                // Any failure during the first load, including a date text that LoadLeaveReport
                // cannot parse, ends on the error page.
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Common Exception Redirect Method
        /// </summary>
        /// <param name="ex">Exception Object</param>
        private void ExceptionRedirect(Exception ex)
        {
            // Passing false to Response.Redirect keeps ASP.NET from aborting the thread, so the
            // caller's code after this call still runs. Newlines in the message are replaced with
            // spaces so it stays on one line in the query string.
            Response.Redirect("~/WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }
        /// <summary>
        /// Load Leave Report
        /// </summary>
        private void LoadLeaveReport()
        {
            /// assign leave report report details to local session for sorting
            Session["Primary_DGT"] = new csLeaveReport().SelectMultipleRecords(DateTime.ParseExact(txtDateToo.Text.Trim().Replace('-','/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault), Convert.ToChar(ddlReportType.SelectedValue));
            // The query above turns '-' into '/' and parses with the exact pattern yyyy/MM/dd.
            // Text in the yyyy-MM-dd shape is therefore accepted, and anything else throws.
            // Convert.ToChar throws unless the selected report type value is exactly one
            // character. The result is kept in session so that sorting and paging can rebind
            // without a new query.
            grvLeaveReport.DataSource = Session["Primary_DGT"];
            grvLeaveReport.DataBind();
        }
        #region GridView Events

        /// <summary>
        /// Manage GridView Command Details Like Sorting and Paging
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">GridViewCommandEventArgs Event Arguements </param>
        protected void grvData_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    // The Sort and Page commands are handled by the separate Sorting and
                    // PageIndexChanging handlers below.
                    if (e.CommandName.Equals("Sort"))
                    {
                    }
                    else if (e.CommandName.Equals("Page"))
                    {
                    }
                }
                else
                    Response.Redirect("~/WebPages/LoginPage.aspx",false);    
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Add Image at end of header column to indicate last sorted column
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">GridViewRowEvent Arguments</param>
        protected void grvData_RowCreated(object sender, GridViewRowEventArgs e)
        {
            try
            {
                // Only the header row gets the icon. Because this runs during DataBind, the icon
                // reflects the sort state that grvData_Sorting sets before it rebinds.
                if (e.Row.RowType == DataControlRowType.Header)
                {
                    int columnIndex = GetSortColumnIndex();
                    // -1 means no column has been sorted yet, or no column matches the stored
                    // expression, so no icon is added.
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
        /// Get Leave Report Column Sort Expression Index in GridView
        /// </summary>
        private int GetSortColumnIndex()
        {
            try
            {
                // Iterate through DataControlFieldCollection
                if (ViewState["SortExpression"] != null)
                {
                    // Columns are matched by their SortExpression, not by header text, so the
                    // index found is the header cell position where the icon goes.
                    foreach (DataControlField field in grvLeaveReport.Columns)
                    {
                        if (field.SortExpression == (string)ViewState["SortExpression"])
                        {
                            return grvLeaveReport.Columns.IndexOf(field);
                        }
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
                // The error redirect is already queued, so returning -1 only keeps the header
                // build from adding an icon.
                return -1;
            }
        }

        /// <summary>
        /// Property to hold grvLeaveReport Sort Direction
        /// </summary>
        private SortDirection GridViewSortDirection
        {
            get
            {
                // The first read on a page defaults to Ascending and stores it, so the first sort
                // click flips it to Descending.
                if (ViewState["sortDirection"] == null)
                {
                    ViewState["sortDirection"] = SortDirection.Ascending;
                }
                return (SortDirection)ViewState["sortDirection"];
            }
            set { ViewState["sortDirection"] = value; }
        }

        /// <summary>
        /// Append Image near the sort column for user to determine sorting
        /// </summary>
        /// <param name="columnIndex">GridView Sort Column Index</param>
        /// <param name="headerRow">GridView Header Row</param>
        private void AddSortImage(int columnIndex, GridViewRow headerRow)
        {
            Image sortImage = new Image();
            if (GridViewSortDirection == SortDirection.Ascending)
            {
                // The image path is relative to the page's own folder.
                sortImage.ImageUrl = "../StyleSheet/images/Sort-Ascending-AZ.png";
                sortImage.ImageAlign = ImageAlign.AbsMiddle;
            }
            else
            {
                sortImage.ImageUrl = "../StyleSheet/images/Sort-Descending-ZA.png";
                sortImage.ImageAlign = ImageAlign.AbsMiddle;
            }
            // The icon is appended after the header cell's existing content, such as the sort
            // link.
            headerRow.Cells[columnIndex].Controls.Add(sortImage);
        }

        /// <summary>
        /// Sort GridView Based on Selected Sort Preference
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">GridViewSort Event Arguements</param>
        protected void grvData_Sorting(object sender, GridViewSortEventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] == null)
                {
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
                    return;
                }
                // Sorting only runs when more than one row is shown on the current grid page; a
                // single row or an empty grid is left as it is.
                if (grvLeaveReport.Rows.Count > 1)
                {
                    grvLeaveReport.EditIndex = -1;
                    // The expression is stored before rebinding so that GetSortColumnIndex can
                    // find the column while the new header row is created.
                    ViewState["SortExpression"] = e.SortExpression;
                    // The direction is one toggle shared by all columns. For example, the first
                    // click on any column gives DESC, and the next click, even on a different
                    // column, gives ASC.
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
            catch(Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// A Common Method To Sort GridView Column In Both Ascending and Descending Order
        /// </summary>
        /// <param name="sortExpression">Sort Expression</param>
        /// <param name="sortDirection">Sort Direction</param>
        private void SortGridView(string sortExpression, string sortDirection)
        {
            try
            {
                //From Local Session
                DataTable dataTable = Session["Primary_DGT"] as DataTable;
                // The sort is set on the cached table's DefaultView, giving a string such as
                // "Column DESC". The view keeps that setting on the cached object while it stays
                // in session. If the session entry is missing, the as cast yields null and the
                // error page follows.
                dataTable.DefaultView.Sort = sortExpression + " " + sortDirection;
                grvLeaveReport.DataSource = dataTable.DefaultView;
                grvLeaveReport.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Set GridView New Page Index Based on User Page Selection
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">PageIndex Event Arguements</param>
        protected void grvData_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] == null)
                {
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
                    return;
                }
                // The page index must be set before rebinding; the cached table is reused, so
                // changing pages runs no new query.
                grvLeaveReport.PageIndex = e.NewPageIndex;
                grvLeaveReport.DataSource = Session["Primary_DGT"];
                grvLeaveReport.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        #endregion
        

        /// <summary>
        /// Report Type Change Event Sets Report Date Visibility Based On Report Type
        /// </summary>
        /// <param name="sender">Report Selection Event </param>
        /// <param name="e">Event Arguements</param>
        protected void ddlReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddlReportType.SelectedIndex > -1)
                {
                    // Only report type D shows the date panel. Every type resets the date to
                    // today, so the other types still query with today's date from the hidden box.
                    if (ddlReportType.SelectedValue.Equals("D"))
                    {
                        pnlDateToo.Visible = true;
                        txtDateToo.Text = _util.FormatDate(DateTime.Today, "YMD");
                    }

                    else
                    {
                        pnlDateToo.Visible = false;
                        txtDateToo.Text = _util.FormatDate(DateTime.Today, "YMD");
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Load Leave Report Based on User Selection
        /// </summary>
        /// <param name="sender">Button Click</param>
        /// <param name="e">Button Event Arguements</param>
        protected void btnGenerateReport_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] == null)
                {
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
                    return;
                }
                DateTime testdateTime;
                // The date is checked first with the same pattern LoadLeaveReport uses. Invalid
                // text does nothing at all, leaving the grid with its previous data and no
                // message.
                if (DateTime.TryParseExact(txtDateToo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out testdateTime))
                {
                    LoadLeaveReport();
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Export Selected Report To Excel Page
        /// </summary>
        /// <param name="sender">Button Click Event Sender</param>
        /// <param name="e">Event Arguments</param>
        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] == null)
                {
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
                    return;
                }
                string format = ".xls"; // Default Formate To Export 

                if (format == ".xls")
                {
                    // Format To Excel

                    GridView gvArchive = new GridView();
                    // The export runs a fresh query instead of using the cached table, so it
                    // ignores the grid's current sort and page and includes every row.
                    DataTable dtReport = new csLeaveReport().SelectMultipleRecords(DateTime.ParseExact(txtDateToo.Text.Trim().Replace('-', '/'), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault), Convert.ToChar(ddlReportType.SelectedValue));
                    gvArchive.DataSource = dtReport;
                    gvArchive.DataBind();

                    // Strips interactive controls from the throwaway grid before its rows are
                    // moved into a plain Table for rendering.
                    PrepareControlForExport(gvArchive);

                    using (System.IO.StringWriter stringWrite = new System.IO.StringWriter())
                    {
                        using (HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite))
                        {
                            Table tbl = new Table();
                            tbl.GridLines = gvArchive.GridLines;
                            // Header, data and footer rows are added in display order. Adding a
                            // GridViewRow to the Table moves it out of the grid, which works
                            // because it is a TableRow.
                            if (gvArchive.HeaderRow != null)
                            {
                                PrepareControlForExport(gvArchive.HeaderRow);
                                tbl.Rows.Add(gvArchive.HeaderRow);
                            }
                            foreach (GridViewRow row in gvArchive.Rows)
                            {
                                PrepareControlForExport(row);
                                tbl.Rows.Add(row);
                            }
                            if (gvArchive.FooterRow != null)
                            {
                                PrepareControlForExport(gvArchive.FooterRow);
                                tbl.Rows.Add(gvArchive.FooterRow);
                            }
                            gvArchive.GridLines = GridLines.Both;

                            tbl.RenderControl(htmlWrite);
                            
                            // The rendered HTML is handed to the export page through session,
                            // because a redirect carries no form data.
                            Session["ExportedTable"] = stringWrite.ToString();
                            Response.Redirect("~/WebPages/ExcelExportPage.aspx",false);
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
        /// Prepare Form Control To Export
        /// </summary>
        private void PrepareControlForExport(Control control)
        {
            try
            {
                for (int i = 0; i < control.Controls.Count; i++)
                {
                    Control controlNew = control.Controls[i];
                    // A LinkButton is swapped for a literal holding its text at the same index, so
                    // the index is not decremented and the loop moves on to the next control.
                    if (controlNew is LinkButton)
                    {
                        control.Controls.Remove(controlNew);
                        control.Controls.AddAt(i, new LiteralControl((controlNew as LinkButton).Text));
                    }
                    else if (controlNew is ImageButton)
                    {
                        control.Controls.Remove(controlNew);
                        // After a removal, the next control moves into index i; the decrement
                        // makes the loop look at it instead of skipping it.
                        i--;
                    }
                    else if (controlNew is HyperLink)
                    {
                        control.Controls.Remove(controlNew);
                        i--;
                    }
                    else if (controlNew is DropDownList)
                    {
                        control.Controls.Remove(controlNew);
                        i--;
                    }
                    else if (controlNew is CheckBox)
                    {
                        control.Controls.Remove(controlNew);
                        i--;
                    }
                    else if (controlNew is HiddenField)
                    {
                        control.Controls.Remove(controlNew);
                        i--;
                    }
                    // Child controls are processed recursively, whether or not the control was
                    // just replaced or removed, so nested links and inputs are handled at any
                    // depth.
                    if (controlNew.HasControls())
                    {
                        PrepareControlForExport(controlNew);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
    }
}
