/*
 * On first load, writes whatever is stored in Session["ExportedTable"] to the browser as a
 * download, after clearing any buffered output and marking the response as private in the cache.
 */
using System;
using System.Web;
using System.Web.UI;


namespace Products.WebPages
{
    public partial class ExcelExportPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {

                // The attachment disposition with this file name makes the browser save the body
                // instead of showing it.
                string attachment = "TALDAREN_Report.xls";

                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.AddHeader("content-disposition",
                                    string.Format("attachment; filename={0}", attachment));
                HttpContext.Current.Response.Charset = "";

                HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.Private);
                HttpContext.Current.Response.ContentType = "application/download";
                HttpContext.Current.Response.Write(Session["ExportedTable"]);
                HttpContext.Current.Response.End();
                Session.Remove("ExportedTable");
            }
        }
    }
}
