/*
 * Wraps one stored file record made of a name, content type, size, raw bytes and the parent it is
 * attached to. Callers set the public properties, and each public method builds the full parameter
 * set from the fields through BuildStructure and hands it, with one fixed stored procedure name,
 * to the shared DatabaseAccessClass instance. SelectRecords returns the raw table, SelectRecord
 * copies the first row back into three fields, and InsertDeleteRecord sends the same set through
 * the save path. Properties must be set before a call, because the fields are read at that moment.
 */
using System;
using System.Data;

using Products.DataLayer;
using Products.BusinessLogic;

namespace Products.BusinessLogic
{
    /// <summary>
    /// Summary description for csUploadFiles
    /// </summary>
    public class csUploadFiles
    {
        #region Private Variables
        private int _id;
        private int _parentId;
        private int _uploadedBy;
        private string _parentTable;
        private string _fileName;
        private string _fileSize;
        private string _fileContentType;
        private byte[] _fileData;
        private char _flag;
        /// <summary>
        /// One data-access object per instance, shared by all three public methods.
        /// </summary>
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);
        #endregion

        #region Properties
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public int ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }
        public int UploadedBy
        {
            get { return _uploadedBy; }
            set { _uploadedBy = value; }
        }
        public string ParentTable
        {
            get { return _parentTable; }
            set { _parentTable = value; }
        }
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        public string FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }
        public string FileContentType
        {
            get { return _fileContentType; }
            set { _fileContentType = value; }
        }
        public byte[] FileData
        {
            get { return _fileData; }
            set { _fileData = value; }
        }
        public char Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Adds nine parameters by appending one entry to each of the three lists in turn, so the
        /// name, type and value at any one position belong together; removing or reordering a
        /// single Add would shift every later entry. Null strings go as empty strings and null file
        /// data as a one-element array holding a single zero byte, so no value here is null. An
        /// unset Flag is sent as the char '\0'.
        /// </summary>
        private SqlParametersClass BuildStructure()
        {
            SqlParametersClass sqlParam = new SqlParametersClass();

            sqlParam.ParamName.Add("@id");
            sqlParam.SqlDataType.Add(SqlDbType.Int);
            sqlParam.ParamValue.Add(_id);

            sqlParam.ParamName.Add("@parentTable");
            sqlParam.SqlDataType.Add(SqlDbType.NVarChar);
            sqlParam.ParamValue.Add(_parentTable == null ? "" : _parentTable);

            sqlParam.ParamName.Add("@parentId");
            sqlParam.SqlDataType.Add(SqlDbType.Int);
            sqlParam.ParamValue.Add(_parentId);

            sqlParam.ParamName.Add("@fileName");
            sqlParam.SqlDataType.Add(SqlDbType.NVarChar);
            sqlParam.ParamValue.Add(_fileName == null ? "" : _fileName);

            sqlParam.ParamName.Add("@fileSize");
            sqlParam.SqlDataType.Add(SqlDbType.NVarChar);
            sqlParam.ParamValue.Add(_fileSize == null ? "" : _fileSize);

            sqlParam.ParamName.Add("@fileContentType");
            sqlParam.SqlDataType.Add(SqlDbType.NVarChar);
            sqlParam.ParamValue.Add(_fileContentType == null ? "" : _fileContentType);

            sqlParam.ParamName.Add("@fileData");
            sqlParam.SqlDataType.Add(SqlDbType.VarBinary);
            sqlParam.ParamValue.Add(_fileData == null ? new byte[1] : _fileData);

            sqlParam.ParamName.Add("@uploadedBy");
            sqlParam.SqlDataType.Add(SqlDbType.Int);
            sqlParam.ParamValue.Add(_uploadedBy);

            sqlParam.ParamName.Add("@flag");
            sqlParam.SqlDataType.Add(SqlDbType.Char);
            sqlParam.ParamValue.Add(_flag);

            return sqlParam;
        }
        #endregion

        #region Public Methods
        public DataTable SelectRecords()
        {
            return _dbAccessClass.GetDataFile(true, "sp_TALDAREN_UIR_UploadedFiles", BuildStructure());
        }
        /// <summary>
        /// Only the first returned row is read. On an empty table the fields keep their earlier
        /// values, and Id, ParentId, FileSize and UploadedBy are never refreshed from the row.
        /// </summary>
        public void SelectRecord()
        {
            DataTable dt = _dbAccessClass.GetDataFile(true, "sp_TALDAREN_UIR_UploadedFiles", BuildStructure());

            foreach (DataRow dRow in dt.Rows)
            {
                _fileName = dRow["FileName"].ToString().Trim();
                _fileContentType = dRow["FileContentType"].ToString().Trim();
                // A DBNull in FileData makes this cast throw InvalidCastException.
                _fileData = (byte[])dRow["FileData"];

                break;
            }
        }
        /// <summary>
        /// Uses the same procedure and parameters as the selects; only the DatabaseAccessClass
        /// method differs.
        /// </summary>
        public void InsertDeleteRecord()
        {
            _dbAccessClass.SaveDataFile(true, "sp_TALDAREN_UIR_UploadedFiles", BuildStructure());
        } 
        #endregion
    }
}
