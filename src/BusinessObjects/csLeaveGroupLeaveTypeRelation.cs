/*
 * Represents a row that gives a number of days to a leave type within a leave group, and sends it
 * to one stored procedure as a positional argument string ending in a transaction code. A row can
 * be loaded by Id with code R or by group and type with code C; both fill the fields through
 * GetDetails. InsertOrUpdate inserts only when no row exists for that group and type pair, then
 * reads the new key back; updates are sent directly. The audit fields have getters only and change
 * only when a row is loaded or reset.
 */
using System;
using System.Data;
using System.Globalization;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    public class csLeaveGroupLeaveTypeRelation
    {
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);

        private int _id = 0;
        private int _leaveGroupId = 0;
        private int _leaveTypeId = 0;
        private double _numberOfDays = 0;
        private string _description = "";
        private string _currentUser = "";
        private string _createdBy = "";
        private string _modifiedBy = "";
        private bool _isActive = false;
        private DateTime _createdDate = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;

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

        public int LeaveTypeId
        {
            get { return _leaveTypeId; }
            set { _leaveTypeId = value; }
        }

        public double NumberOfDays
        {
            get { return _numberOfDays; }
            set { _numberOfDays = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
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

        /// <summary>
        /// Read-only; only GetDetails and ResetDetails assign it.
        /// </summary>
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
            get { return _createdDate; }
        }

        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
        }

        public csLeaveGroupLeaveTypeRelation()
        {


        }

        /// <summary>
        /// Sets every field BuildSqlString sends except CurrentUser, which has to be set
        /// separately.
        /// </summary>
        public void Initialize(int id, int leaveGroupId, int leaveTypeId, double numberOfDays, string description, bool isActive)
        {
            _id = id;
            _leaveGroupId = leaveGroupId;
            _leaveTypeId = leaveTypeId;
            _numberOfDays = numberOfDays;
            _description = description;
            _isActive = isActive;
        }

        public void InitializeById(int id)
        {
            _id = id;
            string transType = "R";
            string sql = BuildSqlString(transType);
            DataTable result = _db.DBDataset(sql).Tables[0];
            GetDetails(result);
        }

        private string BuildSqlString(string transType)
        {
            // NumberOfDays uses the invariant culture, so 1.5 is always written as 1.5 and not
            // 1,5. IsActive is sent as 1 or 0.
            string sql = "sp_TALDAREN_UIR_LeaveGroupLeaveTypeRelation " + _id + "," +
                        _leaveGroupId + "," + _leaveTypeId + "," + _numberOfDays.ToString(CultureInfo.InvariantCulture) + "," + _db.DBFormatString(_description) + "," +
                        ((_isActive) ? 1 : 0) + "," + _db.DBFormatString(_currentUser) + "," + _db.DBFormatString(transType);
            return sql;
        }

        /// <summary>
        /// Loops over every row, so the last one wins; an empty result resets the fields.
        /// </summary>
        private void GetDetails(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    this._id = Convert.ToInt32(dr["fld_Id"].ToString().Trim());
                    this._leaveGroupId = Convert.ToInt32(dr["fld_LeaveGroupId"].ToString().Trim());
                    this._leaveTypeId = Convert.ToInt32(dr["fld_LeaveTypeId"].ToString().Trim());
                    this._numberOfDays = Convert.ToDouble(dr["fld_NumberOfDays"].ToString().Trim());
                    this._description = dr["fld_description"].ToString().Trim();
                    this._isActive = (dr["fld_IsActive"].ToString().Trim() == "True");
                    this._modifiedBy = dr["fld_ModifiedBy"].ToString().Trim();
                    this._createdBy = dr["fld_CreatedBy"].ToString().Trim();
                    this._createdDate = Convert.ToDateTime(dr["fld_DateCreated"].ToString().Trim());
                    // If there is no modified date, it falls back to the created date.
                    this._modifiedDate = (dr["fld_ModifiedDate"].ToString().Trim().Length > 0) ? Convert.ToDateTime(dr["fld_ModifiedDate"].ToString().Trim()) : _createdDate;
                }
            }
            else
                ResetDetails();
        }

        private void ResetDetails()
        {
            this._id = 0;
            this._leaveGroupId = 0;
            this._leaveTypeId = 0;
            this._numberOfDays = 0;
            this._description = "";
            this._isActive = false;
            this._modifiedBy = "";
            this._createdBy = "";
            this._createdDate = DateTime.Now;
            this._modifiedDate = DateTime.Now;
        }

        /// <summary>
        /// Id is not cleared first, so its current value still goes into the call; GetDetails then
        /// replaces it, or sets it to 0 if nothing matches.
        /// </summary>
        public void InitializeByGroupAndTypeId(int leaveGroupId,int  leaveTypeId)
        {
            _leaveGroupId = leaveGroupId;
            _leaveTypeId = leaveTypeId;    

            string transType = "C";
            string sql = BuildSqlString(transType);
            DataTable result = _db.DBDataset(sql).Tables[0];
            GetDetails(result);
        }

        public string InsertOrUpdate()
        {
            string transType = (_id > 0) ? "U" : "I";
            string retVal = "SUCCESS";

            string sql = BuildSqlString(transType);
            // The duplicate check covers only the group and type pair. When the pair exists,
            // nothing is written, Id keeps its value and the message is returned. A positive Id
            // skips the check and updates.
            if (transType == "I") if (GetId(_leaveGroupId,_leaveTypeId) == 0)
                {
                    _db.DBInsert(sql);
                    _id = GetId(_leaveGroupId, _leaveTypeId);
                }
                else retVal = "The name of the leave type that you are trying to insert already exists";
            else _db.DBInsert(sql);
            return retVal;
        }

        /// <summary>
        /// Sends code A with whatever the fields currently hold.
        /// </summary>
        public DataTable GetRecords()
        {
            string transType = "A";
            string sql = BuildSqlString(transType);
            return _db.DBDataset(sql).Tables[0];
        }

        public int GetId(int leaveGroupId, int leaveTypeId)
        {
            // Returns the first matching key, or 0 when the lookup gives an empty string.
            string uId = _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_LeaveGroupLeaveTypeRelation WHERE fld_LeaveGroupId=" + leaveGroupId + " AND fld_LeaveTypeId= " + leaveTypeId);
            if (uId.Length > 0) return Convert.ToInt32(uId);
            else return 0;
        }
    }
}
