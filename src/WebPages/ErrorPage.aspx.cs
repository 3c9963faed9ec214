/*
 * Shows an error message passed in the query string and sends the visitor back to the login page
 * when there is no session user or they choose to log out. Other pages reach it by redirecting
 * with the message in the ErrorMessage parameter, and its own ExceptionRedirect builds that same
 * URL shape.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Products.BusinessObjects;

namespace Products.WebPages
{
    public partial class ErrorPage : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Redirecting with false does not end the request, so execution continues and the
                // message label is still filled for this response.
                if (Session["User"] == null)
                    Response.Redirect("../WebPages/LoginPage.aspx", false);
                if (Request.QueryString["ErrorMessage"] != null)
                { 
                    // Encoding keeps any markup in the query value from rendering as HTML, so the
                    // label shows it as literal text.
                    lblErrorDetails.Text = HttpUtility.HtmlEncode(Request.QueryString["ErrorMessage"].Trim()); 
                }
            }
            catch (Exception except)
            {   
                except.ToString();
                Response.Redirect("../WebPages/LoginPage.aspx", false);
            }
        }

        private void ExceptionRedirect(Exception ex)
        {
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }


        // ..............................       //       ......................... //
        //           Ui and Pages Control Methods (buttons, controls etc.)            //
        // ..............................       //       ......................... //

        protected void btnLogout_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("../WebPages/LoginPage.aspx", false);
            }
            catch (Exception except)
            {
                ExceptionRedirect(except);
            }
        }
    }
}
