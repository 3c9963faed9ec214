/*
 * Holds one row of tblLabInterface and reads or writes it. InitializeById and
 * UpdateInsertRetrieveRecord both call sp_UIR_LabInterface, but build its argument text in two
 * different ways. InitializeById goes through BuildSqlString with the transaction type last.
 * UpdateInsertRetrieveRecord uses the static DBValidate helpers with Flag last. GetLabInterface
 * skips the procedure and selects every row directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Products.DataLayer;
using System.Data;

namespace Products.BusinessObjects
{
    public class LabInterface
    {
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        private int _id = 0;
        private string _labName = "";
        private string _labCode = "";
        private string _linkedLab = "";
        private string _labIdentifier = "";
        private string _labURL = "";
        private string _labWebService = "";
        private string _user = "";
        private DateTime _dateCreated = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;
        /// <summary>
        /// Holds the null character until set; it is the final argument sent by
        /// UpdateInsertRetrieveRecord.
        /// </summary>
        private char _flag;

        #region Properties
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string LabName
        {
            get { return _labName; }
            set { _labName = value; }
        }
        public string LabCode
        {
            get { return _labCode; }
            set { _labCode = value; }
        }
        public string LinkedLab
        {
            get { return _linkedLab; }
            set { _linkedLab = value; }
        }
        public string LabIdentifier
        {
            get { return _labIdentifier; }
            set { _labIdentifier = value; }
        }
        public string LabURL
        {
            get { return _labURL; }
            set { _labURL = value; }
        }
        public string LabWebService
        {
            get { return _labWebService; }
            set { _labWebService = value; }
        }
        public DateTime DateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = value; }
        }
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }
        public char Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
        #endregion

        #region Methods
        public LabInterface()
        {
        }

        /// <summary>
        /// Sets the seven core values only. User, Flag and the dates keep what they held, and
        /// nothing is written until UpdateInsertRetrieveRecord runs.
        /// </summary>
        public void Initialize(int id, string labName, string labCode, string linkedLab, string labIdentifier, string labURL, string labWebService)
        {
            _id = id;
            _labName = labName;
            _labCode = labCode;
            _linkedLab = linkedLab;
            _labIdentifier = labIdentifier;
            _labURL = labURL;
            _labWebService = labWebService;
        }

        /// <summary>
        /// Sends the current property values through DBInsert. The pieces are appended in a fixed
        /// order: id, the six lab strings, the user, then Flag. The procedure therefore receives
        /// Flag in the last position, where BuildSqlString puts the transaction type.
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("sp_UIR_LabInterface ");
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(LabName));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(LabCode));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(LinkedLab));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(LabIdentifier));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(LabURL));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(LabWebService));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(User));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));

            // Two characters are removed from the end of the assembled text before it is trimmed
            // and sent, so any change to what the last helper appends must allow for that cut.
            _dbAccessClass.DBInsert(sqlString.Remove(sqlString.Length - 2, 2).ToString().Trim());
        }

        /// <summary>
        /// function to return Lab Interface details
        /// </summary>
        /// <returns>datatable of data</returns>
        public DataTable GetLabInterface()
        {
            // Columns are renamed to short aliases such as ID and NAME, and rows come back highest
            // id first.
            string sqlString = "SELECT fld_Id AS [ID], fld_Lab_Name AS [NAME],fld_Lab_Code AS [CODE],fld_Linked_Lab AS [LINKED_LAB],fld_Lab_Identifier AS [LAB_ID],fld_Lab_URL AS [URL],fld_WebService AS [WEBSERVICE] FROM tblLabInterface ORDER BY fld_Id DESC";
            return _dbAccessClass.DBDataset(sqlString).Tables[0];
        }

        /// <summary>
        /// Initializes class by id
        /// </summary>
        /// <param name="id">integer; the record id</param>
        public void InitializeById(int id)
        {
            // Only Id comes from the caller; the other fields already on the object go into the
            // call as well. If no row is found, GetDetails changes nothing, so the object keeps
            // the requested Id alongside whatever else it held.
            Id = id;
            string transType = "R";//retrieve record
            string sqlString = BuildSqlString(transType, "");
            System.Data.DataTable dt = _dbAccessClass.DBDataset(sqlString).Tables[0];
            GetDetails(dt);
        }

        /// <summary>
        /// private method to return sql string
        /// </summary>
        /// <param name="transType">string;transaction type - 'U' - update,'I' - insert, 'R' - retrieve, 'D' - delete</param>
        /// <param name="guid">string;not used</param>
        /// <returns>string; return sql string</returns>
        private string BuildSqlString(string transType, string guid)
        {
            string sqlStr;

            // The guid parameter is ignored. This call passes the transaction type through
            // DBFormatString in the last position and does not include Flag.
            sqlStr = "sp_UIR_LabInterface " + _id + "," +
                    _dbAccessClass.DBFormatString(_labName) + "," +
                    _dbAccessClass.DBFormatString(_labCode) + "," +
                    _dbAccessClass.DBFormatString(_linkedLab) + "," +
                    _dbAccessClass.DBFormatString(_labIdentifier) + "," +
                    _dbAccessClass.DBFormatString(_labURL) + "," +
                    _dbAccessClass.DBFormatString(_labWebService) + "," +
                    _dbAccessClass.DBFormatString(_user) + "," +
                    _dbAccessClass.DBFormatString(transType);

            return sqlStr;
        }

        /// <summary>
        /// method to get details stored into specific variables 
        /// </summary>
        /// <param name="dt">datatable of results</param>
        private void GetDetails(DataTable dt)
        {
            // Copies each row in turn, so the last row wins. User, Flag and the dates are not read
            // from the result.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Id = Convert.ToInt32(dr["fld_Id"].ToString().Trim());
                    LabName = dr["fld_Lab_Name"].ToString().Trim();
                    LabCode = dr["fld_Lab_Code"].ToString().Trim();
                    LinkedLab = dr["fld_Linked_Lab"].ToString().Trim();
                    LabIdentifier = dr["fld_Lab_Identifier"].ToString().Trim();
                    LabURL = dr["fld_Lab_URL"].ToString().Trim();
                    LabWebService = dr["fld_WebService"].ToString().Trim();
                }
            }
        }
        #endregion
    }
}
