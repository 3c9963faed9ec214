/*
 * Drives a report screen. On first load it checks for a session user, sets both date boxes to
 * today and fills the lab, company, site and report lists, where the site list depends on the
 * selected company and lab. A button handler reads its CommandName and runs either the report
 * query or the free-text search through the business object, then binds the result to the grid.
 * The command is kept in ViewState so that paging and export rerun the same query. Export renders
 * the rows as an HTML table, stores that markup in session and redirects to a separate page, and
 * caught exceptions send the user to an error page.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Products.BusinessObjects;
using Products.DataLayer;
using System.IO;
using System.Drawing;

namespace Products.WebPages
{
    public partial class Report : System.Web.UI.Page
    {
        /// <summary>
        /// Business object that holds the parsed date range and runs the lab, company, site,
        /// report-list and query loads.
        /// </summary>
        Products.BusinessObjects.Report _report = new Products.BusinessObjects.Report();
        private csUtilities _util = new csUtilities();
        /// <summary>
        /// Starts as an empty table on every request. GetReport or GetSearchedReport replaces it,
        /// and LoadSample binds whatever it holds at that point.
        /// </summary>
        private DataTable _dt = new DataTable();

        #region PAGE_LOAD
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Controls are filled only on the first request. Postbacks rely on ViewState to
                // keep the list items and the text box values.
                if (!Page.IsPostBack)
                {
                    // check if the pointer to the session is empty
                    if (Session["User"] == null)
                    {
                        // Passing false skips the ThreadAbortException that Response.Redirect(url,
                        // true) raises. CompleteRequest then skips the rest of the pipeline, and
                        // return stops the list binding below.
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                        Context.ApplicationInstance.CompleteRequest();
                        return;
                    }
                    // Uses the same dd/MM/yyyy pattern that the later ParseExact calls expect, so
                    // an untouched box parses cleanly.
                    txtDateFrom.Text = String.Format("{0:dd/MM/yyyy}", DateTime.Now);
                    txtDateTo.Text = String.Format("{0:dd/MM/yyyy}", DateTime.Now);
                    PopulateDropDownList();
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void ExceptionRedirect(Exception ex)
        {
            // Newlines in the message are turned into spaces so the whole text fits in one
            // query-string value. The false argument lets the calling catch block finish normally.
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

        #endregion PAGE_LOAD

        #region DROPDOWN_LIST
        private void PopulateDropDownList()
        {
            try
            {
                // The lab list has to be bound before the company list. PopulateCompany cascades
                // into site loading, and that step reads ddlLab.SelectedValue.
                PopulateLab();
                PopulateCompany();
                PopulateReportList();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void PopulateCompany()
        {
            DataTable companies = _report.LoadCompany(Convert.ToInt32(Session["UserId"]));
            ddlCompany.DataSource = companies;
            ddlCompany.DataValueField = "ID";
            ddlCompany.DataTextField = "Name";
            ddlCompany.DataBind();

            // With no company rows, SelectedValue is an empty string and Convert.ToInt32 would
            // throw a FormatException, so in that case the site list is left unbound.
            if (companies.Rows.Count > 0)
                ddlCompany_SelectedIndexChanged(null, null);
        }

        private void PopulateReportList()
        {
            ddlReports.DataSource = _report.LoadReportList();
            ddlReports.DataValueField = "Code";
            ddlReports.DataTextField = "Name";
            ddlReports.DataBind();
            // The "0" placeholder at index 0 is what GetReport and GetSearchedReport treat as no
            // report chosen.
            ddlReports.Items.Insert(0, new ListItem("Please select...", "0"));
        }

        private void PopulateLab()
        {
            ddlLab.DataSource = _report.LoadLab(Convert.ToInt32(Session["UserId"]));
            ddlLab.DataValueField = "ID";
            ddlLab.DataTextField = "Name";
            ddlLab.DataBind();
        }
        #endregion DROPDOWN_LIST

        #region BUTTON_CLICK_EVENTS
        protected void txtDateFrom_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Dashes are swapped for slashes, so dd-MM-yyyy input parses like dd/MM/yyyy. The
                // page object and _report are rebuilt on every request, so this value lasts only
                // for the current postback. Both query methods parse the text box again.
                _report.DateFrom = DateTime.ParseExact(txtDateFrom.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault);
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
                _report.DateTo = DateTime.ParseExact(txtDateTo.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void ddlReports_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The sender is cast to Button, so this handler is reached from buttons whose
                // CommandName is REPORT or SEARCH. Any other sender type throws here and goes to
                // the error page.
                Button btn = (Button)sender;
                string CommandName = btn.CommandName;
                // The command is remembered so that later paging and export postbacks pick the
                // same query method.
                ViewState["CommandName"] = CommandName;

                if (CommandName == "REPORT")
                    GetReport(false);
                else if (CommandName == "SEARCH")
                    GetSearchedReport();

                // This runs even when no command matched, and in that case it binds the empty
                // table the field started with.
                LoadSample();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Parses the date boxes, falling back to DateTime.Now for an empty box, and runs the
        /// selected report. The source flag is only forwarded to CreateDataTable: the grid passes
        /// false and export passes true.
        /// </summary>
        private DataTable GetReport(bool source)
        {
            // get the from and to date from the caledar control

            _report.DateFrom = txtDateFrom.Text.Length > 0 ? DateTime.ParseExact(txtDateFrom.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault) : DateTime.Now;
            _report.DateTo = txtDateTo.Text.Length > 0 ? DateTime.ParseExact(txtDateTo.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault) : DateTime.Now;

            // Needs From <= To and a real report choice. If either check fails, the else branch
            // returns an empty table with the same message.
            if ((_report.DateFrom < _report.DateTo || _report.DateFrom == _report.DateTo) && ddlReports.SelectedValue != null && ddlReports.SelectedValue.ToString().Trim() != "0")
            {

                //get the selected report type
                string reportType = ddlReports.SelectedValue.ToString().Trim();

                // A null or "0" selection is sent as 0. Any other value must be numeric, or
                // Convert.ToInt32 throws.
                int companyID = (ddlCompany.SelectedValue != null && ddlCompany.SelectedValue.ToString().Trim() != "0") ?
                Convert.ToInt32(ddlCompany.SelectedValue.ToString().Trim()) : 0;

                int labID = (ddlLab.SelectedValue != null && ddlLab.SelectedValue.ToString().Trim() != "0") ?
                Convert.ToInt32(ddlLab.SelectedValue.ToString().Trim()) : 0;

                // The site placeholder "0" becomes an empty string rather than a number.
                string site = (ddlSite.SelectedValue != null && ddlSite.SelectedValue.ToString().Trim() != "0") ?
                ddlSite.SelectedValue.ToString().Trim() : "";

                DataSet ds = _report.GetReport(
                    reportType,
                _report.DateFrom,
                _report.DateTo,
                companyID,
                labID,
                Session["User"].ToString().Trim(),
                site);
                // The suffix check is case-insensitive. A code such as "SampleGrid" is reshaped by
                // CreateDataTable, while a code without the suffix binds the first returned table
                // as it is.
                _dt = reportType.Trim().ToUpper().EndsWith("GRID") ? _util.CreateDataTable(ds.Tables[0], reportType, null, source) : ds.Tables[0];

                // Only the zero-row message is set here. LoadSample overwrites the label with a
                // count when rows exist.
                if (_dt.Rows.Count == 0)
                {
                    lblText.Text = "No Records Found";
                    lblText.ForeColor = System.Drawing.Color.Red;
                }
            }
            else
            {
                _dt = new DataTable();
                lblText.Text = "Please select report type";
                lblText.ForeColor = System.Drawing.Color.Red;
            }
            return _dt;
        }
        /// <summary>
        /// Uses the same date parsing and guards as GetReport, but sends the five trimmed search
        /// boxes, empty when left blank, to GetSearchCriteria. GRID reports are always reshaped
        /// with the source flag set to false.
        /// </summary>
        protected DataTable GetSearchedReport()
        {
            // get the from and to date from the caledar control
            _report.DateFrom = txtDateFrom.Text.Length > 0 ? DateTime.ParseExact(txtDateFrom.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault) : DateTime.Now;
            _report.DateTo = txtDateTo.Text.Length > 0 ? DateTime.ParseExact(txtDateTo.Text.Trim().Replace('-', '/'), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault) : DateTime.Now;

            //get the textbox value
            string labNo = txtLabNo.Text.Trim();
            string description = txtDescription.Text.Trim();
            string other = txtOther.Text.Trim();
            string requestor = txtRequestor.Text.Trim();
            string orderNumber = txtOrderNumber.Text.Trim();

            if ((_report.DateFrom < _report.DateTo || _report.DateFrom == _report.DateTo) && ddlReports.SelectedValue != null && ddlReports.SelectedValue.ToString().Trim() != "0")
            {

                //get the selected report type
                string reportType = ddlReports.SelectedValue.ToString().Trim();

                int companyID = (ddlCompany.SelectedValue != null && ddlCompany.SelectedValue.ToString().Trim() != "0") ?
                Convert.ToInt32(ddlCompany.SelectedValue.ToString().Trim()) : 0;

                int labID = (ddlLab.SelectedValue != null && ddlLab.SelectedValue.ToString().Trim() != "0") ?
                Convert.ToInt32(ddlLab.SelectedValue.ToString().Trim()) : 0;

                string site = (ddlSite.SelectedValue != null && ddlSite.SelectedValue.ToString().Trim() != "0") ?
                ddlSite.SelectedValue.ToString().Trim() : "";

                DataSet ds = _report.GetSearchCriteria(
                    labNo,
                    description,
                    other,
                    requestor,
                    orderNumber,
                    _report.DateFrom,
                    _report.DateTo,
                    companyID,
                    labID,
                    Session["User"].ToString().Trim());
                _dt = reportType.Trim().ToUpper().EndsWith("GRID") ? _util.CreateDataTable(ds.Tables[0], reportType, null, false) : ds.Tables[0];

                if (_dt.Rows.Count == 0)
                {
                    lblText.Text = "No Records Found";
                    lblText.ForeColor = System.Drawing.Color.Red;
                }

            }
            else
            {
                _dt = new DataTable();

                lblText.Text = "Please select report type";
                lblText.ForeColor = System.Drawing.Color.Red;
            }
            return _dt;
        }

        public void LoadSample()
        {
            try
            {
                grvReports.DataSource = _dt;
                grvReports.DataBind();
                // Stores the bound table in session under Primary_DGT, where it stays available
                // after this request ends.
                Session["Primary_DGT"] = _dt;
                int recordCount = _dt.Rows.Count;
                // For example, 42 rows show "42 Records Found" in blue and reveal the export
                // button. With zero rows, the red message from the query method stays.
                if (recordCount > 0)
                {
                    btnExport.Visible = true;
                    lblText.Text = recordCount.ToString() + " Records Found";
                    lblText.ForeColor = System.Drawing.Color.Blue;
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        #endregion

        /// <summary>
        /// Reloading companies for the user also re-runs the site load for the new lab and company
        /// pair when any company exists.
        /// </summary>
        protected void ddlLab_SelectedIndexChanged(object sender, EventArgs e)
        {
            PopulateCompany();
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Neither argument is read, so PopulateCompany can call this with nulls. The grid and
            // label are cleared so old results do not sit beside new filters.
            lblText.Text = "";
            grvReports.DataSource = null;
            grvReports.DataBind();

            // Both lists must hold numeric values here. An empty lab list gives an empty
            // SelectedValue and a FormatException.
            int companyId = Convert.ToInt32(ddlCompany.SelectedValue);
            int labId = Convert.ToInt32(ddlLab.SelectedValue);
            ddlSite.DataSource = _report.LoadSite(companyId, labId);
            ddlSite.DataValueField = "SupplierID";
            ddlSite.DataTextField = "fld_Item_Desc";
            ddlSite.DataBind();
            // This placeholder is inserted after binding so it stays at the top of the site list.
            ddlSite.Items.Insert(0, new ListItem("Please select...", "0"));
        }
        protected void btnExportToExcel_Click(object sender, EventArgs e)
        {
            try
            {
                string FileExt = ".xls";
                if (FileExt == ".xls")
                {
                    GridView GridView1 = new GridView();
                    // The query is rerun because _dt does not survive between requests. The
                    // ViewState command picks search or report, and the report path passes true.
                    GridView1.DataSource = "SEARCH".Equals(ViewState["CommandName"]) ? GetSearchedReport() : GetReport(true);
                    GridView1.DataBind();

                    // Interactive controls are stripped or turned into text so the rendered markup
                    // holds only plain cell content.
                    PrepareControlForExport(GridView1);
                    using (StringWriter sw = new StringWriter())
                    {
                        using (HtmlTextWriter hw = new HtmlTextWriter(sw))
                        {
                            // Header, data rows and footer are copied into a plain Table in that
                            // order, so the exported markup keeps the grid layout.
                            Table table = new Table();
                            table.GridLines = GridView1.GridLines;
                            if (GridView1.HeaderRow != null)
                            {
                                PrepareControlForExport(GridView1.HeaderRow);
                                table.Rows.Add(GridView1.HeaderRow);
                            }

                            foreach (GridViewRow row in GridView1.Rows)
                            {
                                PrepareControlForExport(row);
                                table.Rows.Add(row);
                            }

                            if (GridView1.FooterRow != null)
                            {
                                PrepareControlForExport(GridView1.FooterRow);
                                table.Rows.Add(GridView1.FooterRow);
                            }
                            GridView1.GridLines = GridLines.Both;
                            table.RenderControl(hw);
                            // The HTML markup is handed to the export page through session instead
                            // of the query string.
                            Session["ExportedTable"] = sw.ToString();
                            Response.Redirect("../WebPages/ExcelExportPage.aspx", false);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        protected void dgrvData_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {

            try
            {
                // The page index is set before rebinding, and the grid is refilled from a fresh
                // query of the same kind as the last command.
                grvReports.PageIndex = e.NewPageIndex;
                grvReports.DataSource = "SEARCH".Equals(ViewState["CommandName"]) ? GetSearchedReport() : GetReport(false);
                grvReports.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        /// <summary>
        /// Walks the control tree depth-first. LinkButtons are replaced by their text, and image
        /// buttons, hyperlinks, drop-down lists, check boxes and hidden fields are removed.
        /// </summary>
        private void PrepareControlForExport(Control control)
        {
            try
            {
                for (int i = 0; i < control.Controls.Count; i++)
                {
                    Control current = control.Controls[i];
                    if (current is LinkButton)
                    {
                        control.Controls.Remove(current);
                        // The literal goes in at the same index i, so the text keeps the button's
                        // position among its siblings.
                        control.Controls.AddAt(i, new LiteralControl((current as LinkButton).Text));
                    }
                    else if (current is ImageButton)
                    {
                        control.Controls.Remove(current);
                    }
                    else if (current is HyperLink)
                    {
                        control.Controls.Remove(current);
                    }
                    else if (current is DropDownList)
                    {
                        control.Controls.Remove(current);
                    }
                    else if (current is CheckBox)
                    {
                        control.Controls.Remove(current);
                    }
                    else if (current is HiddenField)
                    {
                        control.Controls.Remove(current);
                    }
                    // The loop recurses into the children of current, so nested cell content is
                    // handled too.
                    if (current.HasControls())
                    {
                        PrepareControlForExport(current);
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
