/*
 * Fills three list views with weekly sample, request and top-analysis data for the signed-in
 * user's company. On first load the company id is looked up from the session's user id and stored
 * in a field that each loader reads, so it must be set before they run. Paging the analysis list
 * rebuilds that id and reloads only that list, because a new page instance starts with the field
 * at 0 on every postback.
 */
using System;
using Products.DataLayer;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using Products.BusinessLogic;

namespace Products.WebPages
{
    public partial class Dashboard : System.Web.UI.Page
    {
        private Products.BusinessObjects.Dashboard _dashboard = new Products.BusinessObjects.Dashboard();
        private Products.DataLayer.csUtilities _util = new Products.DataLayer.csUtilities();
        private UserClass _user = new UserClass();
        private int _companyId = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.IsPostBack)
                {
                    if (Session["User"] == null)
                    {
                        // With false the request keeps running; if User is missing, the later
                        // Session["User"].ToString() call throws and the inner catch swallows it,
                        // leaving the lists unbound.
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                    }

                    _user.UserId = Convert.ToInt32(Session["UserId"]);
                    try
                    {
                        _companyId = _user.GetCompanyId();

                        LoadSamples(Session["User"].ToString().Trim());
                        LoadRequests(Session["User"].ToString().Trim());
                        LoadTopAnalysis(Session["User"].ToString().Trim());
                    }
                    catch (Exception)
                    { }
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void LoadSamples(string user)
        {
            lblSampleCount.Text = "Total Number of Sample for this week: " + _dashboard.WeeklyNoSamples(_companyId);

            DataTable dt = _dashboard.SampleInfo(_companyId);
            lvSamples.DataSource = dt;
            lvSamples.DataBind();

            int rowCount = dt.Rows.Count;
            // The table is kept in session under Primary_DGT, which the master page removes on
            // navigation to pages outside its keep list; an empty result drops the key at once.
            Session["Primary_DGT"] = dt;

            if (rowCount == 0)
            {
                lvSamples.DataSource = null;
                Session.Remove("Primary_DGT");
            }
        }

        private void LoadRequests(string user)
        {
            try
            {
                lblNoRequests.Text = "Total Number of Requests for this week: " + _dashboard.WeeklyNoRequests(_companyId);

                DataTable dt = _dashboard.RequestInfo(_companyId);
                lvRequests.DataSource = dt;
                lvRequests.DataBind();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void LoadTopAnalysis(string user)
        {
            try
            {
                DataTable dt = _dashboard.TopAnalysis(_companyId);
                lvTopAnalysis.DataSource = dt;
                lvTopAnalysis.DataBind();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void ExceptionRedirect(Exception ex)
        {
            // Newlines in the message become spaces so the text stays on one query-string line.
            Response.Redirect("ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

        protected void OnPagePropertiesChanging(object sender, PagePropertiesChangingEventArgs e)
        {
            DataPager p = lvTopAnalysis.FindControl("lvAnlDataPager") as DataPager;
            // The pager is moved to the requested rows before rebinding, so the reload shows the
            // new page.
            p.SetPageProperties(e.StartRowIndex, e.MaximumRows, false);

            if (Session["User"] == null)
            {
                Response.Redirect("../WebPages/LoginPage.aspx", false);
            }
            else
            {
                _user.UserId = Convert.ToInt32(Session["UserId"]);
                // Recomputed because _companyId is back to 0 on this postback.
                _companyId = _user.GetCompanyId();
                LoadTopAnalysis(Session["User"].ToString().Trim());
            }
        }
    }
}
