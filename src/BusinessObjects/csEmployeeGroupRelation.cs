/*
 * Manages one link between an employee and a leave group through the stored procedure
 * sp_TALDAREN_UIR_LeaveGroupEmployeeRelation. The call is built from the current fields plus a
 * transaction code: R by id, C by group and employee, A for all links, NL for unlinked employees,
 * and I, U, D or DL for changes. Lookups copy the returned row into the fields, or reset them when
 * nothing matches. GetId checks the table directly for an existing pair, which InsertOrUpdate uses
 * to refuse duplicates and to read back the new id.
 */
using System;
using Products.DataLayer;
using System.Data;

namespace Products.BusinessObjects
{
    public class csEmployeeGroupRelation
    {
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);

        private int _id = 0;
        private int _leaveGroupId = 0;
        private int _employeeId = 0;
        private string _currentUser = "";
        private string _createdBy = "";
        private string _modifiedBy = "";
        private bool _isActive = false;
        private DateTime _createdDate = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;

        #region Properties
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public int LeaveGroupId
        {
            get { return _leaveGroupId; }
            set { _leaveGroupId = value; }
        }
        public int EmployeeId
        {
            get { return _employeeId; }
            set { _employeeId = value; }
        }
        public string CurrentUser
        {
            get { return _currentUser; }
            set { _currentUser = value; }
        }
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
        public string CreatedBy
        {
            get { return _createdBy; }
        }
        public string ModifiedBy
        {
            get { return _modifiedBy; }
        }
        public DateTime CreatedDate
        {
            get{return _createdDate; }
        }
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
        }
        #endregion

        #region Methods
        public csEmployeeGroupRelation()
        {
        }

        public void Initialize(int id, int leaveGroupId, int employeeId, bool isActive)
        {
            _id = id;
            _leaveGroupId = leaveGroupId;
            _employeeId = employeeId;
            _isActive = isActive;
        }

        /// <summary>
        /// Initializes class by id
        /// </summary>
        /// <param name="id">integer; the record id</param>
        public void InitializeById(int id)
        {
            _id = id;
            string transType = "R";//retrieve record
            string sqlString = BuildSqlString(transType);
            System.Data.DataTable dt = _db.DBDataset(sqlString).Tables[0];
            GetDetails(dt);
        }

        /// <summary>
        /// private method to return sql string
        /// </summary>
        /// <param name="transType">string;transaction type - 'U' - update,'I' - insert, 'R' - retrieve, 'D' - delete</param>
        /// <returns>string; return sql string</returns>
        private string BuildSqlString(string transType)
        {
            string sqlStr;

            // Arguments are positional: the id, then the employee id before the leave group id,
            // which is the reverse of Initialize's parameter order. IsActive is sent as 1 or 0.
            sqlStr = "sp_TALDAREN_UIR_LeaveGroupEmployeeRelation " + _id + "," +
                    _employeeId + "," +
                    _leaveGroupId + "," +
                    (_isActive ? 1 : 0) + "," +
                    _db.DBFormatString(_currentUser) + "," +
                    _db.DBFormatString(transType);

            return sqlStr;
        }

        /// <summary>
        /// method to get details stored into specific variables 
        /// </summary>
        /// <param name="dt">datatable of results</param>
        private void GetDetails(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    _id = Convert.ToInt32(dr["fld_Id"].ToString().Trim());
                    _leaveGroupId = Convert.ToInt32(dr["fld_LeaveGroupId"].ToString().Trim());
                    _employeeId = Convert.ToInt32(dr["fld_EmployeeId"].ToString().Trim());
                    // The column text must be exactly True, the text a boolean value gives from
                    // ToString; values such as 1 or Y read as inactive.
                    _isActive = (dr["fld_IsActive"].ToString().Trim() == "True");
                    _modifiedBy = dr["fld_ModifiedBy"].ToString().Trim();
                    _createdBy = dr["fld_CreatedBy"].ToString().Trim();
                    // The created date is parsed without an empty check, so an empty value throws.
                    // An empty modified date falls back to the created date.
                    _createdDate = Convert.ToDateTime(dr["fld_DateCreated"].ToString().Trim());
                    _modifiedDate = (dr["fld_ModifiedDate"].ToString().Trim().Length > 0) ? Convert.ToDateTime(dr["fld_ModifiedDate"].ToString().Trim()) : _createdDate;
                }
            }
            else
                ResetDetails();
        }

        /// <summary>
        /// Method to reset details
        /// </summary>
        private void ResetDetails()
        {
            _id = 0;
            _leaveGroupId = 0;
            _employeeId = 0;
            _isActive = false;
            _modifiedBy = "";
            _createdBy = "";
            _createdDate = DateTime.Now;
            _modifiedDate = DateTime.Now;
        }

        /// <summary>
        /// Looks the link up by the pair with code C. _id is not cleared first, so an id left from
        /// an earlier load is sent as well.
        /// </summary>
        public void InitializeByGroupAndEmployeeId(int leaveGroupId, int employeeId)
        {
            _leaveGroupId = leaveGroupId;
            _employeeId = employeeId; 
            string transType = "C";
            string sqlString = BuildSqlString(transType);
            System.Data.DataTable dt = _db.DBDataset(sqlString).Tables[0];
            GetDetails(dt);
        }

        /// <summary>
        /// Returns SUCCESS or a message instead of throwing. An insert runs only when GetId finds
        /// no existing link for the pair.
        /// </summary>
        public string InsertOrUpdate()
        {
            string transType = (_id > 0) ? "U" : "I";
            string returnVal = "SUCCESS";
            string sqlString = BuildSqlString(transType);

            if (transType == "I")
                if (GetId(_leaveGroupId, _employeeId) == 0)
                    _db.DBInsert(sqlString);
                else
                    returnVal = "The employee that you are trying to link is already in place.";
            else
                _db.DBInsert(sqlString);
            // After any insert attempt the id is read back for the pair. On a duplicate, the
            // object therefore takes the existing link's id, and a second call would update that
            // link.
            if (transType == "I")
                _id = GetId(_leaveGroupId,_employeeId);
            return returnVal;
        }

        /// <summary>
        /// This listing, like GetNotLinkedEmployees, still sends every current field, so the
        /// procedure receives whatever pair and id are loaded.
        /// </summary>
        public DataTable GetRecords()
        {
            string transType = "A";
            string sqlString = BuildSqlString(transType);

            return _db.DBDataset(sqlString).Tables[0]; 
        }

        public DataTable GetNotLinkedEmployees()
        {
            string transType = "NL";
            string sqlString = BuildSqlString(transType);

            return _db.DBDataset(sqlString).Tables[0];
        }

        public void DeleteRecord()
        {
            // With an id above 0 the call uses D; with id 0 it sends DL along with the group and
            // employee ids currently on the object.
            string transType = (_id > 0) ? "D" : "DL";
            string sqlString = BuildSqlString(transType);
            _db.DBInsert(sqlString);
        }

        public int GetId(int leaveGroupId, int employeeId)
        {
            // Both ids are ints, so they are placed straight into the query text. An empty result
            // means no link and gives 0.
            string results = _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_LeaveGroupEmployeeRelation WHERE fld_LeaveGroupId=" + leaveGroupId + " AND fld_EmployeeId= " + employeeId);            
            if (results.Length > 0)
                return Convert.ToInt32(results);
            else
                return 0;
        }


        #endregion
    }
}
