/*
 * Maps one row of tbl_TALDAREN_Documents onto an object and back, building each SQL statement as
 * text and running it through the single DatabaseAccessClass instance held in _dbAccessClass. A
 * caller sets DocumentId and then calls GetProjectDocumentFromDb to fill the metadata, or
 * DownloadDataFile to fill the stored file with its name, type and extension.
 * InsertProjectDocument and UpdateProjectDocument first write the metadata with a plain statement,
 * then write the file columns with a second, parameterised statement. Insertion finds the new row
 * again through GetDocumentId, which matches on DocumentNo, so DocumentNo must be set before
 * inserting.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using Products.DataLayer;

namespace TALDAREN.BusinessObjects
{
    /// <summary>
    /// Project Document class
    /// </summary>
    public class DocumentsClass
    {
        private int _documentId;
        private string _documentDesc;
        private string _documentNo;
        private int _projectId;
        private DateTime _createdDate;
        private DateTime _modifiedDate;
        /// <summary>
        /// After GetProjectDocumentFromDb this holds a user's name. InsertProjectDocument and
        /// UpdateProjectDocument pass it through Convert.ToInt32, so before those calls it must
        /// hold numeric user id text; the same rule applies to _modifiedBy.
        /// </summary>
        private string _createdBy;
        private string _modifiedBy;
        private int _relatedToo;
        private string _type;
        private string _fileName;
        private string _fileExtension;
        /// <summary>
        /// File contents. UpdateProjectDocument writes the file columns only when this is not null,
        /// while InsertProjectDocument always sends it.
        /// </summary>
        private byte[] _dataFile;
        private bool _hasComment;
        private bool _isActive;
        private string _fileContentType;
        /// <summary>
        /// Created once per object and used by every query method below.
        /// </summary>
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        /// <summary>
        /// DOcument ID
        /// </summary>
        public int DocumentId
        {
            get 
            {
                return _documentId;
            }
            set
            {
                _documentId = value;
            }
        }

        /// <summary>
        /// DOcument Desc
        /// </summary>
        public string DocumentDesc
        {
            get
            {
                return _documentDesc;
            }
            set
            {
                _documentDesc = value;
            }
        }

        /// <summary>
        /// Document No
        /// </summary>
        public string DocumentNo
        {
            get
            {
                return _documentNo;
            }
            set
            {
                _documentNo = value;
            }
        }
        /// <summary>
        /// Project Id
        /// </summary>
        public int ProjectId
        {
            get
            {
                return _projectId;
            }
            set
            {
                _projectId = value;
            }
        }

        /// <summary>
        /// Created Date
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                return _createdDate;
            }
            set
            {
                _createdDate = value;
            }
        }

        /// <summary>
        /// Modified Date
        /// </summary>
        public DateTime ModifiedDate
        {
            get
            {
                return _modifiedDate;
            }
            set
            {
                _modifiedDate = value;
            }
        }

        /// <summary>
        /// Created By
        /// </summary>
        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                _createdBy = value;
            }
        }

        /// <summary>
        /// Modified By
        /// </summary>
        public string ModifiedBy
        {
            get
            {
                return _modifiedBy;
            }
            set
            {
                _modifiedBy = value;
            }
        }

        /// <summary>
        /// Realted Too
        /// </summary>
        public int RelatedToo
        {
            get
            {
                return _relatedToo;
            }
            set
            {
                _relatedToo = value;
            }
        }

        /// <summary>
        /// Type
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// File Name
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        /// <summary>
        /// File Ext
        /// </summary>
        public string FileExtension
        {
            get
            {
                return _fileExtension;
            }
            set
            {
                _fileExtension = value;
            }
        }

        /// <summary>
        /// Cocument
        /// </summary>
        public byte[] DataFile
        {
            get
            {
                return _dataFile;
            }
            set
            {
                _dataFile = value;
            }
        }

        /// <summary>
        /// Has comment
        /// </summary>
        public bool HasComment
        {
            get
            {
                return _hasComment;
            }
            set
            {
                _hasComment = value;
            }
        }

        /// <summary>
        /// Is active
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
            }
        }

        /// <summary>
        /// Content type
        /// </summary>
        public string FileContentType
        {
            get
            {
                return _fileContentType;
            }
            set
            {
                _fileContentType = value;
            }
        }

        /// <summary>
        /// Get project document from db
        /// </summary>
        public void GetProjectDocumentFromDb()
        {
            // Selects every column of the document row plus two scalar subqueries. Each joins the
            // same row to tblUser and returns the creator's or last modifier's fld_user_Name,
            // aliased as CreatedBy and ModifiedBy. DocumentId is written as text into all three
            // WHERE clauses.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT *, ");
            sbSql.Append("(SELECT u.fld_user_Name ");
            sbSql.Append("FROM tbl_TALDAREN_Documents [d] INNER JOIN ");
            sbSql.Append("tblUser [u] ON ");
            sbSql.Append("d.fld_CreatedBy = u.fld_User_ID ");
            sbSql.Append("WHERE d.fld_ID = " + this.DocumentId + ") [CreatedBy], ");
            sbSql.Append("(SELECT u.fld_user_Name ");
            sbSql.Append("FROM tbl_TALDAREN_Documents [d] INNER JOIN ");
            sbSql.Append("tblUser [u] ON ");
            sbSql.Append("d.fld_ModifiedBy = u.fld_User_ID ");
            sbSql.Append("WHERE d.fld_ID = " + this.DocumentId + ") [ModifiedBy] ");
            sbSql.Append("FROM tbl_TALDAREN_Documents ");
            sbSql.Append("WHERE fld_ID = " + this.DocumentId);

            // Only the first table of the returned data set is read.
            DataTable dtDocument = this._dbAccessClass.DBDataset(sbSql.ToString().Trim()).Tables[0];

            // With no matching row, every property keeps whatever value it had before the call.
            if(dtDocument.Rows.Count > 0)
            {
                int projectId = 0;
                int relatedToo = 0;
                DateTime createdDate = DateTime.Now;
                DateTime modifiedDate = DateTime.Now;
                bool hasComment = false;
                bool isActive = false;

                // Each TryParse writes its out value even on failure, so a blank or unparsable
                // column leaves 0 for the integers, DateTime.MinValue for the dates and false for
                // the flags. Boolean.TryParse accepts the text True or False, which is how a bit
                // column prints through ToString.
                Int32.TryParse(dtDocument.Rows[0]["fld_ProjectId"].ToString(), out projectId);
                Int32.TryParse(dtDocument.Rows[0]["fld_RelatedToo"].ToString(), out relatedToo);
                DateTime.TryParse(dtDocument.Rows[0]["fld_DateCreated"].ToString(), out createdDate);
                DateTime.TryParse(dtDocument.Rows[0]["fld_ModifiedDate"].ToString(), out modifiedDate);
                Boolean.TryParse(dtDocument.Rows[0]["fld_IsActive"].ToString(), out isActive);
                Boolean.TryParse(dtDocument.Rows[0]["fld_HasComment"].ToString(), out hasComment);
                

                // The file contents are not read here; DownloadDataFile loads DataFile separately.
                this.DocumentDesc = dtDocument.Rows[0]["fld_DocumentName"].ToString();
                this.DocumentNo = dtDocument.Rows[0]["fld_DocumentNo"].ToString();
                this.ProjectId = projectId;
                this.CreatedDate = createdDate;
                this.ModifiedDate = modifiedDate;
                // These read the subquery aliases, so CreatedBy and ModifiedBy become user names
                // rather than the numeric ids stored in fld_CreatedBy and fld_ModifiedBy.
                this.CreatedBy = dtDocument.Rows[0]["CreatedBy"].ToString();
                this.ModifiedBy = dtDocument.Rows[0]["ModifiedBy"].ToString();
                this.RelatedToo = relatedToo;
                this.Type = dtDocument.Rows[0]["fld_Type"].ToString();
                this.FileName = dtDocument.Rows[0]["fld_FileName"].ToString();
                this.FileExtension = dtDocument.Rows[0]["fld_FileExtension"].ToString();
                this.HasComment = hasComment;
                this.IsActive = isActive;
                this.FileContentType = dtDocument.Rows[0]["fld_FileContentType"].ToString();
            }
        }

        /// <summary>
        /// Download data file
        /// </summary>
        public void DownloadDataFile()
        {
           StringBuilder sbSql = new StringBuilder();
           sbSql.Append("SELECT fld_DataFile, ");
           sbSql.Append("fld_FileContentType, ");
           sbSql.Append("fld_FileName, ");
           sbSql.Append("fld_FileExtension ");
           sbSql.Append("FROM tbl_TALDAREN_Documents ");
           sbSql.Append("WHERE fld_Id = " + this.DocumentId);

           // Fetches through GetDataFile rather than DBDataset and passes no parameter object,
           // because the id is written into the statement text.
           DataTable dtDataFile = this._dbAccessClass.GetDataFile(false, sbSql.ToString().Trim(), null);

            // If no row comes back, the four properties keep their earlier values; if several came
            // back, the last row would win.
            foreach(DataRow drFile in dtDataFile.Rows)
            {
                // A database NULL becomes a one-element array holding a single zero byte, so
                // DataFile is not null after any row is read.
                this.DataFile = drFile["fld_DataFile"] == DBNull.Value ? new byte[1] : (byte[])drFile["fld_DataFile"];
                this.FileContentType = drFile["fld_FileContentType"].ToString().Trim();
                this.FileName = drFile["fld_FileName"].ToString().Trim();
                this.FileExtension = drFile["fld_FileExtension"].ToString().Trim();
            }
        }
        /// <summary>
        /// UPDATE PROJECT DOCUMENT
        /// </summary>
        public bool UpdateProjectDocument()
        {
            StringBuilder sbSql = new StringBuilder();

            sbSql.Append("UPDATE tbl_TALDAREN_Documents SET ");
            // Text values pass through DBFormat and are wrapped in single quotes. A null
            // description is written as an empty string.
            sbSql.Append("fld_DocumentName = '" + (this.DocumentDesc == null ? "" : this._dbAccessClass.DBFormat(this.DocumentDesc)) + "', ");
            // The modified date comes from the database server clock through GETDATE(); the
            // ModifiedDate property is not written.
            sbSql.Append("fld_ModifiedDate = GETDATE(), ");
            // Convert.ToInt32 turns a null ModifiedBy into 0 and throws FormatException for
            // non-numeric text, such as the user name that GetProjectDocumentFromDb stores.
            sbSql.Append("fld_ModifiedBy = " + Convert.ToInt32(this.ModifiedBy) + ", ");
            // A bool appends as True or False, written here as a quoted literal.
            sbSql.Append("fld_HasComment = '" + this.HasComment + "' ");
            sbSql.Append("WHERE fld_ID = " + this.DocumentId);

            this._dbAccessClass.DBInsert(sbSql.ToString().Trim());

            // When DataFile is null the file columns are left untouched, so a metadata-only edit
            // keeps the stored file.
            if (this.DataFile != null)
            {
                // Setting Length to 0 empties the builder so it can be reused for the second
                // statement.
                sbSql.Length = 0;
                sbSql.Append("UPDATE tbl_TALDAREN_Documents SET ");
                sbSql.Append("fld_DataFile = @dataFile, ");
                sbSql.Append("fld_Filename = @fileName, ");
                sbSql.Append("fld_FileExtension = @fileExtension, ");
                sbSql.Append("fld_FileContentType = @fileContentType ");
                sbSql.Append("WHERE fld_ID = " + this.DocumentId);

                // The three lists of SqlParametersClass are appended in lockstep, so each index
                // holds one parameter's name, type and value. Adding to one list without the other
                // two would misalign every later parameter.
                SqlParametersClass parameter = new SqlParametersClass();
                parameter.ParamName.Add("@dataFile");
                parameter.SqlDataType.Add(SqlDbType.VarBinary);
                parameter.ParamValue.Add(this.DataFile);

                parameter.ParamName.Add("@fileName");
                parameter.SqlDataType.Add(SqlDbType.NVarChar);
                parameter.ParamValue.Add(this.FileName);

                parameter.ParamName.Add("@fileExtension");
                parameter.SqlDataType.Add(SqlDbType.NChar);
                parameter.ParamValue.Add(this.FileExtension);

                parameter.ParamName.Add("@fileContentType");
                parameter.SqlDataType.Add(SqlDbType.NVarChar);
                parameter.ParamValue.Add(this.FileContentType);

                this._dbAccessClass.SaveDataFile(false, sbSql.ToString().Trim(), parameter);
            }
            // Never returns false.
            return true;
        }

        /// <summary>
        /// CREATE PROJECT DOCUMENT
        /// </summary>
        public bool InsertProjectDocument()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("INSERT INTO tbl_TALDAREN_Documents ");
            sbSql.Append("(fld_DocumentName, ");
            sbSql.Append("fld_DocumentNo, ");
            sbSql.Append("fld_ProjectId, ");
            sbSql.Append("fld_DateCreated, ");
            sbSql.Append("fld_CreatedBy, ");
            sbSql.Append("fld_RelatedToo, ");
            sbSql.Append("fld_Type, ");
            sbSql.Append("fld_HasComment, ");
            sbSql.Append("fld_IsActive) VALUES(");
            sbSql.Append("'" + (this.DocumentDesc == null ? "" : this._dbAccessClass.DBFormat(this.DocumentDesc)) + "', ");
            sbSql.Append("'" + (this.DocumentNo == null ? "" : this._dbAccessClass.DBFormat(this.DocumentNo)) + "', ");
            sbSql.Append(this.ProjectId + ", ");
            // fld_DateCreated comes from GETDATE(); the CreatedDate property is not written.
            sbSql.Append("GETDATE(), ");
            // CreatedBy must hold numeric id text here; a null value becomes 0.
            sbSql.Append(Convert.ToInt32(this.CreatedBy) + ", ");
            sbSql.Append(this.RelatedToo + ", ");
            sbSql.Append("'" + (this.Type == null ? "" : this._dbAccessClass.DBFormat(this.Type)) + "', ");
            // HasComment is written as a quoted True or False. fld_IsActive is always set to
            // 'True' for a new document, whatever IsActive holds.
            sbSql.Append("'" + this.HasComment + "', ");
            sbSql.Append("'True')");

            this._dbAccessClass.DBInsert(sbSql.ToString().Trim());

            // The builder is emptied and reused to write the file columns of the row just
            // inserted.
            sbSql.Length = 0;
            sbSql.Append("UPDATE tbl_TALDAREN_Documents SET ");
            sbSql.Append("fld_DataFile = @dataFile, ");
            sbSql.Append("fld_Filename = @fileName, ");
            sbSql.Append("fld_FileExtension = @fileExtension, ");
            sbSql.Append("fld_FileContentType = @fileContentType ");
            // GetDocumentId runs its own query matching on DocumentNo, so this statement relies on
            // DocumentNo identifying the row inserted just above.
            sbSql.Append("WHERE fld_Id = " + this.GetDocumentId());

            SqlParametersClass parameter = new SqlParametersClass();
            parameter.ParamName.Add("@dataFile");
            parameter.SqlDataType.Add(SqlDbType.VarBinary);
            // Unlike the update path, this runs whether or not DataFile is null.
            parameter.ParamValue.Add(this.DataFile);

            parameter.ParamName.Add("@fileName");
            parameter.SqlDataType.Add(SqlDbType.NVarChar);
            parameter.ParamValue.Add(this.FileName);

            parameter.ParamName.Add("@fileExtension");
            parameter.SqlDataType.Add(SqlDbType.NChar);
            parameter.ParamValue.Add(this.FileExtension);

            parameter.ParamName.Add("@fileContentType");
            parameter.SqlDataType.Add(SqlDbType.NVarChar);
            parameter.ParamValue.Add(this.FileContentType);

            this._dbAccessClass.SaveDataFile(false, sbSql.ToString().Trim(), parameter);
            return true;
        }

        /// <summary>
        /// Get Project Document Id
        /// </summary>
        public int GetDocumentId()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT fld_ID ");
            sbSql.Append("FROM tbl_TALDAREN_Documents ");
            // Matches on DocumentNo; a null DocumentNo is looked up as an empty string.
            sbSql.Append("WHERE fld_DocumentNo = '" + (this.DocumentNo == null ? "" : this._dbAccessClass.DBFormat(this.DocumentNo)) + "'");

            // The scalar text from DBGetValue is converted with Convert.ToInt32, which throws
            // FormatException on non-numeric text.
            return Convert.ToInt32(this._dbAccessClass.DBGetValue(sbSql.ToString().Trim()));
        }

        /// <summary>
        /// Get Last Used Id
        /// </summary>
        public int GetLastUsedId()
        {
            StringBuilder sbSql = new StringBuilder();
            // Yields the highest fld_ID plus 1. For example, with ids 7, 12 and 41 stored, the
            // query returns 42.
            sbSql.Append("SELECT TOP 1 (fld_ID + 1) ");
            sbSql.Append("FROM tbl_TALDAREN_Documents ");
            sbSql.Append("ORDER BY fld_ID DESC");

            string lastUsedId = this._dbAccessClass.DBGetValue(sbSql.ToString().Trim());

            // A blank result yields 1; any other text is converted with Convert.ToInt32.
            return lastUsedId.Trim().Equals("") ? 1 : Convert.ToInt32(lastUsedId);
        }

        /// <summary>
        /// Delete Document
        /// </summary>
        public void DeleteDocument()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("DELETE FROM tbl_TALDAREN_Documents ");
            sbSql.Append("WHERE fld_ID = " + this.DocumentId);

            // DBInsert is the same method used above for UPDATE and INSERT text; here it runs the
            // DELETE. The row is removed outright rather than marked inactive through
            // fld_IsActive.
            this._dbAccessClass.DBInsert(sbSql.ToString().Trim());
        }

        /// <summary>
        /// Get Project Id
        /// </summary>
        public int GetProjectId()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT fld_ProjectId ");
            sbSql.Append("FROM tbl_TALDAREN_Documents ");
            // The id is written as a quoted literal here, unlike the unquoted id in the other
            // lookups on fld_ID.
            sbSql.Append("WHERE fld_ID = '" + this.DocumentId + "'");

            return Convert.ToInt32(this._dbAccessClass.DBGetValue(sbSql.ToString().Trim()));
        }
    }
}
