/*
 * Sends one stored file to the browser as a download on the first load of the page. The record id
 * comes from the session slot "FileId", which the linking page fills just before it redirects
 * here, and is removed from the session at once. The record's bytes are written to a randomly
 * named file in a shared folder under the system temp path, streamed into the response and then
 * deleted. Any exception redirects to the error page with the message in the query string.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Products.BusinessLogic;
using Products.BusinessObjects;
using System.IO;

namespace Products.WebPages.FileUploadPages
{
    public partial class DownloadFile : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!Page.IsPostBack)
                {
                    csUploadFiles _uf = new csUploadFiles();
                    // Convert.ToInt32 turns a missing session value into 0, so a reload after the
                    // key has been removed asks for record 0 rather than repeating the earlier
                    // file.
                    _uf.Id = Convert.ToInt32(Session["FileId"]); Session.Remove("FileId");
                    _uf.Flag = 'D';
                    _uf.SelectRecord();
                    String communalDownloadFolder =
                        Path.Combine(Path.GetTempPath(), "TALDAREN-FileDownloads");
                    if (!Directory.Exists(communalDownloadFolder))
                    {
                        Directory.CreateDirectory(communalDownloadFolder);
                    }
                    String fileName = Path.Combine(communalDownloadFolder, Path.GetRandomFileName());
                    File.WriteAllBytes(fileName, _uf.FileData);
                    Response.ContentType = _uf.FileContentType;
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + _uf.FileName);
                    // Passing true reads the whole file into memory during the call, which is why
                    // the staged copy can be deleted on the next statement.
                    Response.Clear(); Response.WriteFile(fileName, true); File.Delete(fileName);
                    HttpContext context = HttpContext.Current;
                    // Skips the remaining pipeline events so that nothing else is appended to the
                    // file content already written.
                    context.ApplicationInstance.CompleteRequest();
                    fileName = null;
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        private void ExceptionRedirect(Exception ex)
        {
            Response.Redirect("~/WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }
    }
}
