/*
 * Signs users in. The first load of the page clears the whole session. Login looks up the user
 * through UserClass.GetUserInfo and treats a positive value in the first cell as the user ID. It
 * then fills the session keys that other pages check, such as CurrentUser and User, loads admin
 * settings into the session, and redirects to the dashboard. Cancel empties both input fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using Products.BusinessLogic;
using Products.DataLayer;

namespace Products.WebPages
{
    public partial class LoginPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                    // Because the whole session is cleared on every first visit, opening the login
                    // page logs the current user out.
                    CloseOpenSessions();
                    txtUserName.Focus();
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        //system
        private void ExceptionRedirect(Exception ex)
        {
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + (ex.Message.Replace('\n', ' ')), false);
        }

        private void CloseOpenSessions()
        {
            Session.RemoveAll();
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                UserClass aUserClass = new UserClass();
                aUserClass.UserName = txtUserName.Text.Trim();
                // The password is trimmed as well, so leading and trailing spaces in it are
                // ignored.
                aUserClass.Password = txtPassword.Text.Trim();

                DataTable aUserInfo = aUserClass.GetUserInfo();

                // The code assumes at least one row comes back; an empty table throws and goes to
                // the error page. An ID of zero or less leaves the user on this page with no
                // message.
                aUserClass.UserId = Convert.ToInt32(aUserInfo.Rows[0][0]);
                if (aUserClass.UserId > 0)
                {
                    Session["UserId"] = aUserClass.UserId;

                    // The array order is user ID, user name, then the second column of the
                    // user-info row.
                    Session["CurrentUser"] = new String[3] { aUserClass.UserId.ToString(), txtUserName.Text.Trim(), aUserInfo.Rows[0][1].ToString() };
                    Session["User"] = txtUserName.Text.Trim();
                    Session["isUser"] = aUserInfo.Rows[0][2];
                    CreateStartUpSessions();

                    //redirect to main page
                    Response.Redirect("../WebPages/DashBoard.aspx", false);
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void CreateStartUpSessions()
        {
            Products.DataLayer.csUtilities aUtils = new Products.DataLayer.csUtilities();
            // Settings are requested by a comma-separated list of codes. The returned table is
            // searched by fld_Code below, and a header with no matching row is stored as an empty
            // string.
            DataTable dt = aUtils.GetAdminSettingMultiple("DEPARTMENT_ACCESS_ONLY,DEPARTMENT_TESTS_ONLY,SAMPLE_NUMBERS_SOURCE,ANALYSIS_NAME_SOURCE,AUTHENTICATE_SMTP,PROMPT_BATCH_INFO,PROMPT_BATCH_INFO,REQUEST_FORM,SHOW_EMAIL_SETTING_MODE,PROMPT_SAME_USER_VERIFY,SMTP_SEND_USING_PORT,EMAIL_QUEUE,COA_EMAIL_CURRENT_USER,SMTP_SERVER_PORT,APPLY_COABLOCK_RULES,BLOCK_REQUEST_ORDER_NO,BLOCK_RECEIVE_ORDER_NO,BLOCK_COA_ORDER_NO,BLOCK_REQUEST_COD_CLIENTS,BLOCK_RECEIVE_COD_CLIENTS,BLOCK_COA_COD_CLIENTS,REFERENCING,WRKFLDER,TEMPFOLDER,DIGITAL_CERTIFICATE_USE,SCHEDULE_LOAD_DESCRIPTION", false, "0");

            //sample header
            Session["SampleHeaderFields"] = dt.Select("fld_Code='SAMPLE_HEADER'").Length > 0 ? dt.Select("fld_Code='SAMPLE_HEADER'")[0]["fld_name"].ToString().Trim() : "";

            //analysis header
            Session["AnalysisHeaderFields"] = dt.Select("fld_Code='ANALYSIS_HEADER'").Length > 0 ? dt.Select("fld_Code='ANALYSIS_HEADER'")[0]["fld_name"].ToString().Trim() : "";
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Setting Text to null leaves the text box empty.
                txtUserName.Text = null;
                txtPassword.Text = null;
                txtUserName.Focus();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        //end code
    }
}
