/*
 * Builds a file picker, an Upload button and a grid in code. Each upload saves the posted file
 * into a random subfolder of a per-session temporary folder and appends a row to the DataTable in
 * Session["UploadedFiles"]. A FileName/FileSize copy of that table goes into
 * Session["UploadedFiles_DGT"], which pre-render binds to the grid. DeInitializeTemporaryFolder
 * deletes the whole session folder.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Products.WebPages.FileUploadPages
{
    /// <summary>
    /// Uploads each file into a folder of its own in the temporary folder of the session and lists them in Session["UploadedFiles"]
    /// (FileName, FileSize, FileContentType, Folder) until the page that uses them stores them.
    /// </summary>
    public class UploadProgressBar : UserControl
    {
        #region Variables
        private System.Web.UI.WebControls.FileUpload _fileUpload = new System.Web.UI.WebControls.FileUpload();
        private Button _btnUpload = new Button();
        private GridView _grvFiles = new GridView();
        #endregion Variables

        protected override void CreateChildControls()
        {
            _fileUpload.ID = "fileUpload";
            _btnUpload.ID = "btnUpload";
            _btnUpload.Text = "Upload";
            // The children and the Click handler are attached on every request, so the posted-back
            // button event finds its handler.
            _btnUpload.Click += new EventHandler(btnUpload_Click);
            _grvFiles.ID = "grvFiles";
            Controls.Add(_fileUpload);
            Controls.Add(_btnUpload);
            Controls.Add(_grvFiles);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Binding at pre-render, after the Click event, shows a file uploaded in this same
            // request. Before any upload the key is null and the grid renders empty.
            _grvFiles.DataSource = Session["UploadedFiles_DGT"];
            _grvFiles.DataBind();
        }

        protected void btnUpload_Click(object sender, EventArgs e)
        {
            if (!_fileUpload.HasFile)
                return;
            // The random subfolder keeps two uploads with the same file name from overwriting each
            // other.
            string folder = Path.Combine(InitializeTemporaryFolder(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // GetFileName keeps only the last path segment of the name the browser posted.
            string fileName = Path.GetFileName(_fileUpload.PostedFile.FileName);
            _fileUpload.PostedFile.SaveAs(Path.Combine(folder, fileName));
            DataTable files = Session["UploadedFiles"] as DataTable;
            if (files == null)
            {
                files = new DataTable();
                files.Columns.Add("FileName");
                files.Columns.Add("FileSize");
                files.Columns.Add("FileContentType");
                files.Columns.Add("Folder");
            }
            files.Rows.Add(fileName, _fileUpload.PostedFile.ContentLength.ToString(), _fileUpload.PostedFile.ContentType, folder);
            Session["UploadedFiles"] = files;
            // The display copy leaves out FileContentType and Folder, so the grid shows only name
            // and size.
            Session["UploadedFiles_DGT"] = files.DefaultView.ToTable(false, "FileName", "FileSize");
        }

        private static string TemporaryFolder
        {
            // The path is rebuilt from the current session ID on each use, so it needs
            // HttpContext.Current with a session, that is, a running request.
            get { return Path.Combine(Path.GetTempPath(), "TALDAREN_Uploads", HttpContext.Current.Session.SessionID); }
        }

        private static string InitializeTemporaryFolder()
        {
            Directory.CreateDirectory(TemporaryFolder);
            return TemporaryFolder;
        }

        public static void DeInitializeTemporaryFolder()
        {
            // The folder and everything under it are deleted recursively; the session tables are
            // not touched.
            if (Directory.Exists(TemporaryFolder))
                Directory.Delete(TemporaryFolder, true);
        }
    }
}
