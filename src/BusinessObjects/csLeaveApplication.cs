/*
 * Represents one leave application and moves it to and from the database through one stored
 * procedure whose last argument, a transaction code, picks the operation; reads, lists, deletes
 * and saves all send the same argument string. Inserts tag the new row with a fresh GUID so GetId
 * can find its key, then clear the tag. Supervisor actions use a second procedure with a different
 * argument list and take SupervisorId from the field. Several query methods overwrite EmployeeId,
 * LeaveTypeId and the dates before building the call, so calling them changes the object's state.
 */
using System;
using System.Data;
using System.Globalization;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    public class csLeaveApplication
    {
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);

        private int _id = 0;
        private int _employeeId = 0;
        private int _leaveTypeId = 0;
        private int _supervisorId = 0;
        private double _totalDays = 0;
        private double _unpaidDays = 0;
        private string _status = "";
        private string _comment = "";
        private string _supervisorComment = "";
        private string _modifiedBy = "";
        private string _createdBy = "";
        private string _currentUser = "";
        private string _supervisorName = "";
        private string _referenceCode = "";
        /// <summary>
        /// Date fields default to the time the object was created and keep that value until they
        /// are set or loaded.
        /// </summary>
        private DateTime _startDate = DateTime.Now;
        private DateTime _endDate = DateTime.Now;
        private DateTime _dateApproved = DateTime.Now;
        private DateTime _createdDate = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;

        private bool _isActive = false;
        private bool _halfDay = false;


        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int EmployeeId
        {
            get { return _employeeId; }
            set { _employeeId = value; }
        }
        public int LeaveTypeId
        {
            get { return _leaveTypeId; }
            set { _leaveTypeId = value; }
        }
        public int SupervisorId
        {
            get { return _supervisorId; }
            set { _supervisorId = value; }
        }
        public double TotalDays
        {
            get { return _totalDays; }
            set { _totalDays = value; }
        }
        public double UnpaidDays
        {
            get { return _unpaidDays; }
            set { _unpaidDays = value; }
        }
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        public string SupervisorComment
        {
            get { return _supervisorComment; }
            set { _supervisorComment = value; }
        }

        public string ModifiedBy
        {
            get { return _modifiedBy; }
            set { _modifiedBy = value; }
        }
        public string CreatedBy
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }

        public string SupervisorName
        {
            get { return _supervisorName; }
            set { _supervisorName = value; }
        }

        public DateTime DateApproved
        {
            get { return _dateApproved; }
            set { _dateApproved = value; }
        }

        public string CurrentUser
        {
            get { return _currentUser; }
            set { _currentUser = value; }
        }

        public string ReferenceCode
        {
            get { return _referenceCode; }
            set { _referenceCode = value; }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set { _createdDate = value; }
        }

        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = value; }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        public bool HalfDay
        {
            get { return _halfDay; }
            set { _halfDay = value; }
        }

        public csLeaveApplication()
        {


        }

        /// <summary>
        /// Sets only the fields a caller edits; TotalDays, UnpaidDays, IsActive and CurrentUser
        /// keep their current values, and BuildSqlString still sends them.
        /// </summary>
        public void Initialize(int id, int employeeId, int leaveTypeId, string comment, string modifiedBy, string createdBy, DateTime startDate, DateTime endDate)
        {
            _id = id;
            _employeeId = employeeId;
            _leaveTypeId = leaveTypeId;
            _comment = comment;
            _modifiedBy = modifiedBy;
            _createdBy = createdBy;
            _startDate = startDate;
            _endDate = endDate;
        }

        /// <summary>
        /// Only Id is needed for code R, but the other arguments carry whatever the fields hold;
        /// GetDetails then overwrites the fields from the result, or resets them if no row comes
        /// back.
        /// </summary>
        public void InitializeById(int id)
        {
            _id = id;
            string transType = "R";
            string sql = BuildSqlString(transType, "");
            DataTable result = _db.DBDataset(sql).Tables[0];
            GetDetails(result);
        }

        private string BuildSqlString(string transType, string guid)
        {
            // Numbers use the invariant culture so they always carry a "." decimal point, which
            // the numeric arguments and the ".5" test both depend on. The start date gets 12 hours
            // added and the DMYHST format code when TotalDays is below 1 and UnpaidDays is 0. The
            // end date gets the same when TotalDays ends in .5, is above 1 and UnpaidDays is 0.
            // For example, 0.5 shifts only the start date, 2.5 shifts only the end date, and 3
            // shifts neither. The guid argument is empty except during an insert.
            string sql = "sp_TALDAREN_UIR_LeaveApplication " + _id + "," +
                _employeeId + "," + _leaveTypeId + "," + _totalDays.ToString(CultureInfo.InvariantCulture) + "," + _unpaidDays.ToString(CultureInfo.InvariantCulture) + "," +
                _db.DBFormatDate(((_totalDays < 1 && _unpaidDays == 0) ? _startDate.AddHours(12) : _startDate), ((_totalDays < 1 && _unpaidDays == 0) ? "DMYHST" : "MDY")) + "," +
                _db.DBFormatDate(((_totalDays.ToString(CultureInfo.InvariantCulture).EndsWith(".5") && _totalDays > 1 && _unpaidDays == 0) ? _endDate.AddHours(12) : _endDate), ((_totalDays.ToString(CultureInfo.InvariantCulture).EndsWith(".5") && _totalDays > 1 && _unpaidDays == 0) ? "DMYHST" : "MDY")) + "," +
                _db.DBFormatString(_comment) + "," + ((_isActive) ? 1 : 0) + "," + _db.DBFormatString(_currentUser) + "," + _db.DBFormatString(guid) + "," +
                _db.DBFormatString(transType);
            return sql;
        }

        /// <summary>
        /// Loops over every row, so if several rows come back the last one wins; an empty table
        /// resets the fields instead.
        /// </summary>
        private void GetDetails(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    this._id = Convert.ToInt32(dr["fld_Id"].ToString().Trim());
                    this._employeeId = Convert.ToInt32(dr["fld_EmployeeId"].ToString().Trim());
                    this._leaveTypeId = Convert.ToInt32(dr["fld_LeaveTypeId"].ToString().Trim());
                    this._comment = dr["fld_Comment"].ToString().Trim();
                    this._startDate = Convert.ToDateTime(dr["fld_StartDate"].ToString().Trim());
                    this._endDate = Convert.ToDateTime(dr["fld_EndDate"].ToString().Trim());
                    this._modifiedBy = dr["fld_ModifiedBy"].ToString().Trim();
                    this._createdBy = dr["fld_CreatedBy"].ToString().Trim();
                    this._status = dr["fld_Status"].ToString().Trim();
                    // True only when the column text is exactly "True".
                    this._isActive = (dr["fld_IsActive"].ToString().Trim() == "True");
                    this._totalDays = Convert.ToDouble(dr["fld_TotalDays"].ToString().Trim());
                    // HalfDay is derived, not read: it is true for totals such as 0.5 or 2.5 and
                    // false for 3.
                    this._halfDay = (_totalDays.ToString(CultureInfo.InvariantCulture).EndsWith(".5"));
                    this._unpaidDays = Convert.ToDouble(dr["fld_UnpaidDays"]);
                    // Empty optional columns fall back: no supervisor becomes 0, no approval date
                    // becomes now, and no modified date takes the created date.
                    this._supervisorId = ((dr["fld_SupervisorId"]).ToString().Trim().Length > 0) ? Convert.ToInt32(dr["fld_SupervisorId"].ToString().Trim()) : 0;
                    this._supervisorName = dr["SupervisorName"].ToString().Trim();
                    this._supervisorComment = dr["fld_SupervisorComment"].ToString().Trim();
                    this._dateApproved = ((dr["fld_DateApproved"]).ToString().Trim().Length > 0) ? Convert.ToDateTime(dr["fld_DateApproved"].ToString().Trim()) : DateTime.Now;
                    this._createdDate = Convert.ToDateTime(dr["fld_DateCreated"].ToString().Trim());
                    this._modifiedDate = (dr["fld_DateModified"].ToString().Trim().Length > 0) ? Convert.ToDateTime(dr["fld_DateModified"].ToString().Trim()) : _createdDate;
                    this._referenceCode = dr["fld_Reference"].ToString().Trim();


                }
            }
            else
                ResetDetails();
        }

        /// <summary>
        /// Start and end dates become DateTime.MinValue, which Convert.ToDateTime returns for null.
        /// Status, HalfDay, supervisor name and reference code keep whatever they held before.
        /// </summary>
        private void ResetDetails()
        {
            this._id = 0;
            this._employeeId = 0;
            this._leaveTypeId = 0;
            this._comment = "";
            this._startDate = Convert.ToDateTime(null);
            this._endDate = Convert.ToDateTime(null);
            this._modifiedBy = "";
            this._createdBy = "";
            this._isActive = false;
            this._totalDays = 0;
            this._unpaidDays = 0;
            this._supervisorId = 0;
            this._supervisorComment = "";
            this._dateApproved = DateTime.Now;
            this._createdDate = DateTime.Now;
            this._modifiedDate = DateTime.Now;

        }
        /// <summary>
        /// Overwrites EmployeeId before sending code A; the other fields go in as they stand.
        /// </summary>
        public DataTable GetRecords(int employeeId)
        {
            string transType = "A";
            this._employeeId = employeeId;
            string sql = BuildSqlString(transType, "");
            return _db.DBDataset(sql).Tables[0];
        }

        /// <summary>
        /// Overwrites four fields before sending code C. The current TotalDays and UnpaidDays still
        /// decide how the two dates are formatted.
        /// </summary>
        public DataTable GetDaysRemaining(int employeeId, int leaveTypeId, DateTime startDate, DateTime endDate)
        {
            this._employeeId = employeeId;
            this._leaveTypeId = leaveTypeId;
            this._startDate = startDate;
            this._endDate = endDate;
            return _db.DBDataset(BuildSqlString("C", "")).Tables[0];
        }
        /// <summary>
        /// Returns the user id for the name, or 0 when no row matches.
        /// </summary>
        public int GetEmployeeId(string username)
        {
            string retVal = _db.DBGetValue("SELECT fld_User_Id FROM tblUser WHERE fld_User_Name = " + _db.DBFormatString(username));
            if (retVal.Length > 0) return Convert.ToInt32(retVal);
            else return 0;
        }

        public DataTable GetEmployees()
        {
            string transType = "ER";
            string sql = BuildSqlString(transType, "");
            return _db.DBDataset(sql).Tables[0];
        }


        /// <summary>
        /// Sets the status to X directly by id, bypassing the procedure, and does not change this
        /// object's fields.
        /// </summary>
        public void RecallLeave(int id)
        {
            _db.DBInsert("UPDATE tbl_TALDAREN_LeaveApplication SET fld_Status='X' WHERE fld_Id=" + id);
        }


        public void DeleteRecord()
        {
            string transType = (_id > 0) ? "D" : "DL";
            string sql = BuildSqlString(transType, "");
            _db.DBInsert(sql);
        }

        /// <summary>
        /// Always returns SUCCESS. A new GUID is generated on every call but sent only for an
        /// insert, where it lets GetId find the row just written.
        /// </summary>
        public string InsertOrUpdate()
        {
            string transType = (_id > 0) ? "U" : "I";
            string retVal = "SUCCESS";
            Guid identifier = Guid.NewGuid();
            string sql = BuildSqlString(transType, (transType == "I") ? identifier.ToString() : "");
            if (transType == "I")
            {
                _db.DBInsert(sql);
                _id = GetId(identifier.ToString());
            }
            else _db.DBInsert(sql);
            return retVal;
        }

        /// <summary>
        /// The key must be read before the identifier column is set to null; in the reverse order
        /// the lookup would find nothing and return 0.
        /// </summary>
        public int GetId(string guid)
        {
            string uId = _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_LeaveApplication WHERE fld_Identifier = " + _db.DBFormatString(guid));
            _db.DBInsert("UPDATE tbl_TALDAREN_LeaveApplication SET fld_Identifier = null WHERE fld_Identifier = " + _db.DBFormatString(guid));
            if (uId.Length > 0) return Convert.ToInt32(uId);
            else return 0;
        }

        public void UpdateLeaveRequest(int id, string status, string SPComment, DateTime dateApproved, string user, bool isActive, string transType)
        {

            // SupervisorId comes from the field, not a parameter, so set it before calling. The
            // date goes through the DMYHSE format code.
            string sql = "sp_TALDAREN_GRA_LeaveApplication " + id + "," + _supervisorId + "," + _db.DBFormatString(status) + "," + _db.DBFormatString(SPComment) + "," +
                _db.DBFormatDate(dateApproved, "DMYHSE") + "," + ((isActive) ? 1 : 0) + "," + _db.DBFormatString(user) + "," +
                _db.DBFormatString(transType);

            _db.DBInsert(sql);
        }

        public DataTable GetAllLeavApp(int id, string status, string SPComment, DateTime dateApproved, string user, bool isActive, string transType)
        {
            // Builds the same argument string as UpdateLeaveRequest but returns the procedure's
            // first result table instead of only executing it.
            string sql = "sp_TALDAREN_GRA_LeaveApplication " + id + "," + _supervisorId + "," + _db.DBFormatString(status) + "," + _db.DBFormatString(SPComment) + "," +
                _db.DBFormatDate(dateApproved, "DMYHSE") + "," + ((isActive) ? 1 : 0) + "," + _db.DBFormatString(user) + "," +
                _db.DBFormatString(transType);
            return _db.DBDataset(sql).Tables[0];
        }

        public Boolean UserIsGroupManager(string user)
        {
            // Sends code M with placeholder values for every argument except SupervisorId, today's
            // date and the user.
            string sql = "sp_TALDAREN_GRA_LeaveApplication " + 0 + "," + _supervisorId + "," + _db.DBFormatString("") + "," + _db.DBFormatString("") + "," +
                            _db.DBFormatDate(DateTime.Today, "DMYHSE") + "," + 0 + "," + _db.DBFormatString(user) + "," +
                            "'M'";

            int count = Convert.ToInt32(_db.DBGetValue(sql));
            // Any nonzero count means true.
            return ((count == 0) ? false : true);
        }
    }
}
