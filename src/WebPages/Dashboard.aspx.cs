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
        private Products.BusinessObjects.Dashboard _cdb = new Products.BusinessObjects.Dashboard();
        private Products.DataLayer.csUtilities _util = new Products.DataLayer.csUtilities();
        private UserClass _ucl = new UserClass();
        private int CompanyID = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.IsPostBack)
                {
                    if (Session["User"] == null)
                    {
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                    }

                    _ucl.UserId = Convert.ToInt32(Session["UserId"]);
                    try
                    {
                        CompanyID = _ucl.GetCompanyId();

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
            lblSampleCount.Text = "Total Number of Sample for this week: " + _cdb.WeeklyNoSamples(CompanyID);

            DataTable dt = _cdb.SampleInfo(CompanyID);
            lvSamples.DataSource = dt;
            lvSamples.DataBind();

            int RCnt = dt.Rows.Count;
            Session["Primary_DGT"] = dt;

            if (RCnt == 0)
            {
                lvSamples.DataSource = null;
                Session.Remove("Primary_DGT");
            }
        }

        private void LoadRequests(string user)
        {
            try
            {
                lblNoRequests.Text = "Total Number of Requests for this week: " + _cdb.WeeklyNoRequests(CompanyID);

                DataTable dt = _cdb.RequestInfo(CompanyID);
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
                DataTable dt = _cdb.TopAnalysis(CompanyID);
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
            Response.Redirect("ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

        protected void OnPagePropertiesChanging(object sender, PagePropertiesChangingEventArgs e)
        {
            DataPager p = lvTopAnalysis.FindControl("lvAnlDataPager") as DataPager;
            p.SetPageProperties(e.StartRowIndex, e.MaximumRows, false);

            if (Session["User"] == null)
            {
                Response.Redirect("../WebPages/LoginPage.aspx", false);
            }
            else
            {
                _ucl.UserId = Convert.ToInt32(Session["UserId"]);
                CompanyID = _ucl.GetCompanyId();
                LoadTopAnalysis(Session["User"].ToString().Trim());
            }
        }
    }
}
