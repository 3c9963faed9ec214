/*
 * Shows the downloads of one request, whose id comes from the RequestId query string, in
 * grvDownloads, and opens a chosen file's download page in a new browser window. The grid is bound
 * once, on first load, for a user found under the session key CurrentUser. A Download row command
 * passes its row index through _tempRecordIndex to SelectRecord, which builds the link from that
 * row. Errors send the user to ErrorPage.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Products.BusinessObjects;


namespace Products.WebPages
{
    public partial class ViewFilesPage : System.Web.UI.Page
    {
        #region Variables
        Products.BusinessObjects.Report _report = new Products.BusinessObjects.Report();
        /// <summary>
        /// Set only on the first load and not kept across postbacks.
        /// </summary>
        private int requestId;
        private int _tempRecordIndex;
        #endregion

        #region Page Events
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                    if (Session["CurrentUser"] == null)
                    {
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                    }
                    else if (this.Request.QueryString["RequestId"] != null)
                    {
                        // A non-numeric RequestId throws and goes to the error page.
                        requestId = Convert.ToInt32(this.Request.QueryString["RequestId"].ToString().Trim());
                        PopulateDataGrid(requestId);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion

        #region Methods
        private void ExceptionRedirect(Exception ex)
        {
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }        
        private void PopulateDataGrid(int requestId)
        {
            try
            {
                System.Data.DataTable dtResult = _report.LoadDownloadsPerRequest(requestId);
                grvDownloads.DataSource = dtResult;
                grvDownloads.DataBind();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion

        #region GridView Events
        protected void grvDownloads_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName.Equals("Sort"))
                {   
                }
                else if (e.CommandName.Equals("Page"))
                {
                }
                else if (e.CommandName.Equals("Download"))
                {
                    // CommandArgument is read as an index into the rows of the grid page being
                    // shown.
                    _tempRecordIndex = Convert.ToInt32(e.CommandArgument);
                    SelectRecord();
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        private void SelectRecord()
        {
            try
            {
                GridViewRow row = grvDownloads.Rows[_tempRecordIndex];
                // Cells[6] is the seventh column, and its displayed text becomes the id passed to
                // DownloadsPage. The window.open call is registered through ScriptManager so that
                // it also runs after a partial postback.
                string url1 = "../WebPages/DownloadsPage.aspx?id=" + row.Cells[6].Text.Trim();

                //Window popup window
                ScriptManager.RegisterClientScriptBlock(this, (this.GetType()), "newpage", "window.open('" + url1 + "');", true);   
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion
    }
}
