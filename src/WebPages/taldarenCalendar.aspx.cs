/*
 * A page whose load handler does nothing on either the first load or a postback, so its only
 * working code is ExceptionRedirect. That method sends the exception's message and stack trace to
 * the error page, with newlines turned into spaces.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Net.Mail;
using Products.BusinessObjects;
using Products.DataLayer;

namespace Products.WebPages
{
    public partial class taldarenCalendar : System.Web.UI.Page
    {
        //private members

        private static DataTable _dTable;

        //events
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                }
                else
                {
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
            // Unlike the other pages, this one adds the stack trace after the message. Both have
            // newlines replaced so they fit on one query-string value.
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + (ex.Message.Replace('\n', ' ') + ex.StackTrace.Replace('\n', ' ')), false);
        }

        //end code
    }
}
