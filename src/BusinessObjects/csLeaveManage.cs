/*
 * Holds the employment and resignation state of one user and reads or updates it through one
 * stored procedure, choosing the action by a transaction type passed last. InitializeById loads a
 * record with type R and copies it into the fields, and InsertOrUpdate sends the current fields
 * with type U. Initialize or the property setters must fill the fields before a save, since
 * BuildSqlString reads them directly.
 */
using System;
using System.Data;
using System.Web;
using Products.DataLayer;

namespace Products.BusinessObjects
{   
    public class csLeaveManage
    {
        DatabaseAccessClass _db = new DatabaseAccessClass(true);

        #region Properties

        private int _id = 0;
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _modifiedBy = "";
        public string ModifiedBy
        {
            get { return _modifiedBy; }
            set { _modifiedBy = value; }
        }
        private string _currentUser = "";
        public string CurrentUser
        {
            get { return _currentUser; }
            set { _currentUser = value; }
        }

        private DateTime _resignationDate = DateTime.Now;
        public DateTime ResignationDate
        {
            get { return _resignationDate; }
            set { _resignationDate = value; }
        }

        private DateTime _employmentDate = DateTime.Now;
        public DateTime EmploymentDate
        {
            get { return _employmentDate; }
            set { _employmentDate = value; }
        }

        /// <summary>
        /// Has no property; it is only read back from the database and used when the modified date
        /// is blank.
        /// </summary>
        private DateTime _createdDate = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = value; }
        }

        private bool _employeeLeft = false;
        public bool EmployeeLeft
        {
            get { return _employeeLeft; }
            set { _employeeLeft = value; }
        }
        #endregion

        public csLeaveManage()
        {
        }
        #region Public Methods

        public void Initialize(int id, bool employeeLeft, string currentUser, DateTime resignationDate,DateTime employmentDate)
        {
            this._id = id;
            this._employeeLeft = employeeLeft;
            this._currentUser = currentUser;
            this._resignationDate = resignationDate;
            this._employmentDate = employmentDate;
        }
        /// <summary>
        /// Sets only the id before the call; the left flag and dates already on the object are sent
        /// too.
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
            // Arguments are id, the left flag as 1 or 0, resignation date, employment date,
            // current user and transaction type.
            string sbSql = "sp_TALDAREN_UIR_LeaveManage " + this._id + ",";
            sbSql += (this._employeeLeft ? 1 : 0) + ",";
            // When the employee has not left, the literal NULL is sent and the resignation date
            // field is ignored; for example, EmployeeLeft false with any date still sends NULL.
            sbSql += (this._employeeLeft ? _db.DBFormatDate(_resignationDate, "MDY") : "NULL");
            sbSql += "," + _db.DBFormatDate(this._employmentDate, "MDY");
            sbSql += "," + _db.DBFormatString(this._currentUser);
            sbSql += "," + _db.DBFormatString(transType);

            return sbSql;
        }
        private void GetDetails(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The id comes from the user id column, so Id holds the user's id after
                    // loading.
                    this._id = Convert.ToInt32(dr["fld_User_Id"].ToString().Trim());
                   
                    // Blank dates become DateTime.MinValue through Convert.ToDateTime(null)
                    // instead of throwing.
                    this._resignationDate = dr["fld_ResignationDate"].ToString().Trim().Length > 0 ? Convert.ToDateTime(dr["fld_ResignationDate"].ToString().Trim()) : Convert.ToDateTime(null);
                    this._employmentDate = dr["fld_EmploymentDate"].ToString().Trim().Length > 0 ? Convert.ToDateTime(dr["fld_EmploymentDate"].ToString().Trim()) : Convert.ToDateTime(null);
                    this._modifiedBy = dr["fld_ModifiedBy"].ToString().Trim();
                    // The left flag comes from the ContLeft column and is true only for the exact
                    // text True.
                    this._employeeLeft = dr["ContLeft"].ToString().Trim()== "True";
                    this._createdDate = dr["fld_DateCreated"].ToString().Trim().Length > 0 ? Convert.ToDateTime(dr["fld_DateCreated"].ToString().Trim()) : Convert.ToDateTime(null);
                    this._modifiedDate = dr["fld_ModifiedDate"].ToString().Trim().Length > 0 ? Convert.ToDateTime(dr["fld_ModifiedDate"].ToString().Trim()) : _createdDate;
                }
            }
            else
                ResetDetails();
        }
        /// <summary>
        /// CurrentUser is kept, so a later save still names the same user.
        /// </summary>
        private void ResetDetails()
        {
            this._id = 0;
            this._resignationDate = Convert.ToDateTime(null);
            this._employmentDate = Convert.ToDateTime(null);
            this._modifiedBy = "";
            this._employeeLeft = false;
            this._createdDate = DateTime.Now;
            this._modifiedDate = DateTime.Now;
        }

        public string InsertOrUpdate()
        {
            // The type is always U whatever the id, and the returned text is always SUCCESS.
            string transType = "U";
            string output = "SUCCESS";
            string sbSql = BuildSqlString(transType);
            _db.DBInsert(sbSql);
            return output;
        }

        #endregion

    }
}
