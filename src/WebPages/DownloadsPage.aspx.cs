/*
 * Sends a stored request file to the browser. It reads an id from the query string, looks up the
 * file path in tblRequest_Files, fetches the bytes with WebClient and writes them back as a PDF.
 * Any failure along the way redirects to ErrorPage with the exception message.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Net;

namespace Products.WebPages
{
    public partial class DownloadsPage : System.Web.UI.Page
    {
        private static string _temporaryFolder = null;

        private void Page_Load(object sender, EventArgs e)
        {
            try{
                string id = "0";

                Products.DataLayer.DatabaseAccessClass db = new Products.DataLayer.DatabaseAccessClass(true);

                if (Request.QueryString["id"] != null)
                {
                    id = Request.QueryString["id"].Trim();
                }
                Response.Buffer = true;
                Response.Clear();
                Response.ClearContent();
                Response.ClearHeaders();
                // Convert.ToInt32 turns a non-numeric id into a FormatException, which the catch
                // turns into a redirect. A missing id queries file 0.
                string query1 = "SELECT fld_FileName [FilePath] FROM tblRequest_Files WHERE fld_File_ID = " + Convert.ToInt32(id);
                string connectionString = ConfigurationManager.ConnectionStrings["TALDARENConnectionString"].ConnectionString;
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    con.Open();
                    SqlCommand cmd = new SqlCommand(query1, con);
                    SqlDataReader rdr = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    // The result of Read is not checked, so when no row matches, reading FilePath
                    // throws and the catch redirects.
                    rdr.Read();
                    string filePath = rdr["FilePath"].ToString().Trim();

                    WebClient User = new WebClient();
                    // DownloadData takes any address WebClient can open, including an absolute
                    // local file path, so the stored path can be either kind.
                    Byte[] FileBuffer = User.DownloadData(filePath);

                    Response.ContentType = "Application/pdf";
                    Response.AddHeader("content-length", FileBuffer.Length.ToString().Trim());
                    Response.BinaryWrite(FileBuffer);
                    con.Close();
                }

            }
            catch(Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void ExceptionRedirect(Exception ex)
        {
            // Passing false lets the request finish instead of ending the response at once.
            // Newlines are replaced so the message stays on one line in the query string.
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

        protected override void OnInit(EventArgs e)
        {
            // Page_Load is private, so it is attached to the Load event here.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(Page_Load);
        }
    }
}
