using System;
using System.Data;
using System.Globalization;
using System.Web;
using Products.DataLayer;

namespace Products.BusinessObjects
{  
    public class csLeaveBalance
    {
        DatabaseAccessClass _db = new DatabaseAccessClass(true);

        #region Properties

        private int _id = 0;
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private int _userId = 0;
        public int UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        private int _leaveTypeId = 0;
        public int LeaveTypeId
        {
            get { return _leaveTypeId; }
            set { _leaveTypeId = value; }
        }

        private double _startingBalance = 0;
        public double StartingBalance
        {
            get { return _startingBalance; }
            set { _startingBalance = value; }
        }

        private string _description = "";
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private string _modifiedBy = "";
        public string ModifiedBy
        {
            get { return _modifiedBy; }
            set { _modifiedBy = value; }
        }
        private string _createdBy = "";
        public string CreatedBy
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }
        private string _currentUser = "";
        public string CurrentUser
        {
            get { return _currentUser; }
            set { _currentUser = value; }
        }

        /// <summary>
        /// StartDate and EndDate are backed by the cycle date and effective cycle date fields, the
        /// names used in the procedure call and the loaded columns.
        /// </summary>
        private DateTime _cycleDate = DateTime.Now;
        public DateTime StartDate
        {
            get { return _cycleDate; }
            set { _cycleDate = value; }
        }

        private DateTime _effectiveCycleDate = DateTime.Now;
        public DateTime EndDate
        {
            get { return _effectiveCycleDate; }
            set { _effectiveCycleDate = value; }
        }

        private DateTime _createdDate = DateTime.Now;
        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set { _createdDate = value; }
        }

        private DateTime _modifiedDate = DateTime.Now;
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = value; }
        }

        private bool _isActive = false;
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }
        #endregion

        public csLeaveBalance()
        {
        }
        #region Public Methods

        /// <summary>
        /// Leaves StartingBalance, IsActive and CurrentUser as they were, so these must be set
        /// through their properties before a save sends them.
        /// </summary>
        public void Initialize(int id, int employeeId, int leaveTypeId, string comment, string modifiedBy, string createdBy, DateTime cycleDate, DateTime effectiveCycleDate)
        {
            this._id = id;
            this._userId = employeeId;
            this._leaveTypeId = leaveTypeId;
            this._description = comment;
            this._modifiedBy = modifiedBy;
            this._createdBy = createdBy;
            this._cycleDate = cycleDate;
            this._effectiveCycleDate = effectiveCycleDate;
        }
        /// <summary>
        /// Only the id is set; the other fields are still sent with their current values, and the
        /// loaded row then replaces them.
        /// </summary>
        public void InitializeById(int id)
        {
            this._id = id;
            string transType = "R";

            string sbSql = BuildSqlString(transType);
            DataTable dt = _db.DBDataset(sbSql).Tables[0];
            GetDetails(dt);
        }

        private string BuildSqlString(string transType)
        {
            string sbSql = "sp_TALDAREN_UIR_LeaveBalance " + this._id + ",";
                sbSql += _userId + ",";
            sbSql += _leaveTypeId + ",";
            // Invariant culture keeps the decimal point a dot, so 2.5 is sent as 2.5 and not 2,5,
            // which the comma-separated call would read as two arguments.
            sbSql += _startingBalance.ToString(CultureInfo.InvariantCulture) + ",";
            sbSql += _db.DBFormatDate(_cycleDate, "DMYHSE");
            sbSql += "," + _db.DBFormatDate(_effectiveCycleDate, "DMYHSE");
            // The active flag is sent as 1 or 0, since the call is plain text.
            sbSql += "," + _db.DBFormatString(this._description) + "," + (this._isActive ? 1 : 0);
            sbSql += "," + _db.DBFormatString(this._currentUser);
            sbSql += "," + _db.DBFormatString(transType);

            return sbSql;
        }
        /// <summary>
        /// Each row overwrites the fields, so only the last row counts. When blank, the effective
        /// cycle date falls back to the cycle date and the modified date to the created date, while
        /// blank numbers or required dates throw FormatException.
        /// </summary>
        private void GetDetails(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    this._id = Convert.ToInt32(dr["fld_Id"].ToString().Trim());
                    this._userId = Convert.ToInt32(dr["fld_UserId"].ToString().Trim());
                    this._leaveTypeId = Convert.ToInt32(dr["fld_LeaveTypeId"].ToString().Trim());
                    this._description = dr["fld_Description"].ToString().Trim();
                    this._cycleDate = Convert.ToDateTime(dr["fld_CycleDate"].ToString().Trim());
                    this._effectiveCycleDate = dr["fld_EffectiveCycleDate"].ToString().Trim().Length > 0 ? Convert.ToDateTime(dr["fld_EffectiveCycleDate"].ToString().Trim()) : Convert.ToDateTime(dr["fld_CycleDate"].ToString().Trim());
                    this._modifiedBy = dr["fld_ModifiedBy"].ToString().Trim();
                    this._createdBy = dr["fld_CreatedBy"].ToString().Trim();
                    // Only the exact text "True" sets the flag; anything else, including a blank,
                    // gives false.
                    this._isActive = dr["fld_IsActive"].ToString().Trim() == "True";
                    this._startingBalance = Convert.ToDouble(dr["fld_StartingBalance"].ToString().Trim());
                    this._createdDate = Convert.ToDateTime(dr["fld_DateCreated"].ToString().Trim());
                    this._modifiedDate = dr["fld_ModifiedDate"].ToString().Trim().Length > 0 ? Convert.ToDateTime(dr["fld_ModifiedDate"].ToString().Trim()) : _createdDate;
                }
            }
            else
                ResetDetails();
        }
        /// <summary>
        /// Convert.ToDateTime(null) gives DateTime.MinValue, so both cycle dates become that
        /// minimum; CurrentUser is not cleared.
        /// </summary>
        private void ResetDetails()
        {
            this._id = 0;
            this._userId = 0;
            this._leaveTypeId = 0;
            this._description = "";
            this._cycleDate = Convert.ToDateTime(null);
            this._effectiveCycleDate = Convert.ToDateTime(null);
            this._modifiedBy = "";
            this._createdBy = "";
            this._isActive = false;
            this._startingBalance = 0;
            this._createdDate = DateTime.Now;
            this._modifiedDate = DateTime.Now;
        }

        /// <summary>
        /// Stores employeeId in UserId as a side effect, and the value stays on the object for
        /// later calls.
        /// </summary>
        public DataTable GetRecords(int employeeId)
        {
            string transType = "A";
            this._userId = employeeId;
            string sbSql = BuildSqlString(transType);
            return _db.DBDataset(sbSql).Tables[0];
        }   
        /// <summary>
        /// Retrieve employee Id by username
        /// </summary>
        public int GetEmployeeId(string username)
        {
            // Empty text from DBGetValue gives 0; otherwise the text must parse as an int.
            string employeeId = _db.DBGetValue("SELECT fld_User_Id FROM tblUser WHERE fld_User_Name = " + _db.DBFormatString(username));
            if (employeeId.Length > 0) return Convert.ToInt32(employeeId);
            else return 0;
        }
        /// <summary>
        /// Sends all current field values with type ER and returns the first table.
        /// </summary>
        public DataTable GetEmployees()
        {
            string transType = "ER";
            string sbSql = BuildSqlString(transType);
            return _db.DBDataset(sbSql).Tables[0];
        }
        public void DeleteRecord()
        {
            // A positive id selects D; an id of 0 or below selects DL, with the user id and other
            // fields still sent.
            string transType = this._id > 0 ? "D" : "DL";
            string sbSql = BuildSqlString(transType);
            _db.DBInsert(sbSql);
        }
        public string InsertOrUpdate()
        {
            // A positive id updates and any other id inserts; the returned text is always SUCCESS
            // and says nothing about what the database did.
            string transType = this._id > 0 ? "U" : "I";
            string output = "SUCCESS";
            string sbSql = BuildSqlString(transType);
            _db.DBInsert(sbSql);
            return output;
        }

        #endregion

    }
}
