using System;
using System.Data;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    /// <summary>
    /// Leave group record stored through sp_TALDAREN_UIR_LeaveGroup. Every read and write goes
    /// through that one procedure, and the flag in its last argument tells the calls apart.
    /// </summary>
    public class csLeaveGroup
    {
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);
        private int _id = 0;
        private int _managerId = 0;
        private string _name = "";
        private string _description = "";
        private string _currentUser = "";
        private string _createdBy = "";
        private string _modifiedBy = "";
        private DateTime _createdDate = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;
        private bool _isActive = true;

        public csLeaveGroup()
        { 
        
        }

        public int Id
        { get { return _id; } set { _id = value; } }

        public int ManagerId
        { get { return _managerId; } set { _managerId = value; } }

        public string Name
        { get { return _name; } set { _name = value; } }

        public string Description
        { get { return _description; } set { _description = value; } }

        public string CurrentUser
        { get { return _currentUser; } set { _currentUser = value; } }

        public string CreatedBy
        { get { return _createdBy; } set { _createdBy = value; } }

        public string ModifiedBy
        { get { return _modifiedBy; } set { _modifiedBy = value; } }

        public bool IsActive
        { get { return _isActive; } set { _isActive = value; } }

        public DateTime CreatedDate
        { get { return _createdDate; } set { _createdDate = value; } }

        public DateTime ModifiedDate
        { get { return _modifiedDate; } set { _modifiedDate = value; } }


        public void Initialize(int id, string name, string description, bool isActive)
        {
            _id = id;
            _name = name;
            _description = description;
            _isActive =isActive;
        }

        public void InitializeById(int id)
        {
            _id = id;
            String Flag = "R";
            String strSql = BuildSqlString(Flag);

            DataTable dt = _db.DBDataset(strSql).Tables[0];
            GetDetails(dt);
        }

        private string BuildSqlString(String transType)
        {
            String strSql;
            // Arguments are positional and must stay in the procedure's parameter order. All
            // fields are sent on every call, reads included, so the object's current state goes
            // along with "R", "A" and "M" too.
            strSql = "sp_TALDAREN_UIR_LeaveGroup " + _id + "," + _db.DBFormatString(_name) + "," + _db.DBFormatString(_description) + "," + (_isActive ? 1 : 0);
            strSql = strSql + "," + _db.DBFormatString(_currentUser) + "," + _managerId + "," + _db.DBFormatString(transType);

            return strSql;
        }

        public void GetDetails(DataTable dt)
        {
            // Each row is copied in turn, so with several rows the last one wins. No rows resets
            // the fields.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow drow in dt.Rows)
                {
                    _id = Convert.ToInt32(drow["fld_Id"].ToString().Trim());
                    _name = drow["fld_Name"].ToString().Trim();
                    _description = drow["fld_Description"].ToString().Trim();
                    // Only the exact text "True" counts as active, which is what a bit column
                    // gives through ToString.
                    _isActive = drow["fld_IsActive"].ToString().Trim() == "True" ? true : false;
                    _modifiedBy = drow["fld_ModifiedBy"].ToString().Trim();
                    _createdBy = drow["fld_CreatedBy"].ToString().Trim();
                    _createdDate = Convert.ToDateTime(drow["fld_DateCreated"].ToString().Trim());
                    // A NULL modified date reads as an empty string and falls back to the created
                    // date.
                    _modifiedDate = drow["fld_ModifiedDate"].ToString().Trim().Length > 0 ? Convert.ToDateTime(drow["fld_ModifiedDate"].ToString().Trim()) : _createdDate;
                    // This field is converted from the raw value without the empty-string check,
                    // so a NULL manager id throws.
                    _managerId =Convert.ToInt32(drow["fld_ManagerId"]);
                }

            }
            else ResetDetails();
        }

        public void ResetDetails()
        {
            _id = 0;
            _name = "";
            _description = "";
            _isActive =false;
            _modifiedBy = "";
            _createdBy = "";
            _createdDate = DateTime.Now;
            _modifiedDate = DateTime.Now;
        }

        public string InsertOrUpdate()
        {
            // A positive id means the row exists and is updated. Zero or a negative id inserts.
            string strTransType = _id > 0 ? "U" : "I";
            string strRetVal = "SUCCESS";

            string strQuery = BuildSqlString(strTransType);
            // Only inserts check the name; an update may take a name another group already uses.
            if (strTransType == "I")
                if (GetId(_name) == 0)
                    _db.DBInsert(strQuery);
                else
                    strRetVal = "The name Already exists!"; 
            else
                _db.DBInsert(strQuery);

            // The insert returns nothing, so the new id is read back by name.
            if (strTransType == "I" && strRetVal == "SUCCESS")
                _id = GetId(_name);

            return strRetVal;
        }

        public int GetId(string name)
        {
            // Returns 0 when no row matches. With duplicate names, the first value the query
            // returns is used.
            string s = _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_LeaveGroup WHERE fld_Name =" + _db.DBFormatString(name));
            if (s.Length > 0)
                return Convert.ToInt32(s);
            else
                return 0;
        }

        public DataTable GetRecords()
        {
            string strTransType = "A";

            String strSql = BuildSqlString(strTransType);

            return _db.DBDataset(strSql).Tables[0];
        }

        public DataTable GetManagers()
        {
            string strTransType = "M";
            
            String strSql = BuildSqlString(strTransType);

            return _db.DBDataset(strSql).Tables[0];
        }
    }
}
