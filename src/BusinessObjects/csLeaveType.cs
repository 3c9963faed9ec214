/*
 * Stores one leave type's settings: expiry, cycle period, special-leave marking, allocated days
 * and active state. Every read and write goes through sp_TALDAREN_UIR_LeaveType. BuildSqlString
 * fills its argument list from the current field values plus a one-letter transaction type.
 * InitializeById sets _id before building the call so the 'R' read targets that record, and
 * GetDetails copies the first returned row into the fields. InsertOrUpdate picks insert or update
 * from _id, refuses a duplicate name on insert, and then looks up the new id by name.
 */
using System;
using System.Data;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    public class csLeaveType
    {
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);
        private int _id = 0;
        private string _name = "";
        private string _description = "";
        /// <summary>
        /// A new instance starts as never-expiring and active, with every count at 0.
        /// </summary>
        private bool _neverExpires = true;
        private bool _expires = false;
        private int _expiresAfterDuration = 0;
        private bool _hasCyclePeriod = false;
        private int _cycleDuration = 0;
        private bool _specialLeave = false;
        private int _allocatedDays = 0;
        private bool _isActive = true;
        private string _currentUser = "";

        public csLeaveType()
        {

        }

        public int Id
        { get { return _id; } set { _id = value; } }

        public string Name
        { get { return _name; } set { _name = value; } }

        public string Description
        { get { return _description; } set { _description = value; } }

        public bool NeverExpires
        { get { return _neverExpires; } set { _neverExpires = value; } }

        public bool Expires
        { get { return _expires; } set { _expires = value; } }

        public int ExpiresAfterDuration
        { get { return _expiresAfterDuration; } set { _expiresAfterDuration = value; } }

        public bool HasCyclePeriod
        { get { return _hasCyclePeriod; } set { _hasCyclePeriod = value; } }

        public int CycleDuration
        { get { return _cycleDuration; } set { _cycleDuration = value; } }

        public bool SpecialLeave
        { get { return _specialLeave; } set { _specialLeave = value; } }

        public int AllocatedDays
        { get { return _allocatedDays; } set { _allocatedDays = value; } }

        public bool IsActive
        { get { return _isActive; } set { _isActive = value; } }

        public string CurrentUser
        { get { return _currentUser; } set { _currentUser = value; } }

        public void InitializeById(int id)
        {
            _id = id;
            // The other fields are sent along with the id, at whatever values the instance holds.
            DataTable dt = _db.DBDataset(BuildSqlString("R")).Tables[0];
            GetDetails(dt);
        }

        private string BuildSqlString(String transType)
        {
            String strSql;
            // Thirteen arguments in fixed order. Booleans go as 1 or 0, numbers as bare digits,
            // and strings through DBFormatString, which quotes the text and doubles any apostrophe
            // (null becomes NULL). For example, _id 3 and name "Annual" start the call as
            // "sp_TALDAREN_UIR_LeaveType 3,'Annual',...".
            strSql = "sp_TALDAREN_UIR_LeaveType " + _id + "," + _db.DBFormatString(_name) + "," + _db.DBFormatString(_description) + "," + (_neverExpires ? 1 : 0);
            strSql = strSql + "," + (_expires ? 1 : 0) + "," + _expiresAfterDuration + "," + (_hasCyclePeriod ? 1 : 0) + "," + _cycleDuration + "," + (_specialLeave ? 1 : 0);
            strSql = strSql + "," + _allocatedDays + "," + (_isActive ? 1 : 0) + "," + _db.DBFormatString(_currentUser) + "," + _db.DBFormatString(transType);

            return strSql;
        }

        public void GetDetails(DataTable dt)
        {
            // With no rows only _id becomes 0; the other fields keep their values.
            if (dt.Rows.Count > 0)
            {
                DataRow drow = dt.Rows[0];
                _id = Convert.ToInt32(drow["fld_Id"].ToString().Trim());
                _name = drow["fld_Name"].ToString().Trim();
                _description = drow["fld_Description"].ToString().Trim();
                // A bit column's value prints as "True" or "False", so comparing the text gives
                // the flag. DBNull prints as an empty string and reads as false.
                _neverExpires = drow["fld_NeverExpires"].ToString().Trim() == "True";
                _expires = drow["fld_Expires"].ToString().Trim() == "True";
                _expiresAfterDuration = Convert.ToInt32(drow["fld_ExpiresAfterDuration"]);
                _hasCyclePeriod = drow["fld_HasCyclePeriod"].ToString().Trim() == "True";
                _cycleDuration = Convert.ToInt32(drow["fld_CycleDuration"]);
                _specialLeave = drow["fld_SpecialLeave"].ToString().Trim() == "True";
                _allocatedDays = Convert.ToInt32(drow["fld_AllocatedDays"]);
                _isActive = drow["fld_IsActive"].ToString().Trim() == "True";
            }
            else
                _id = 0;
        }

        public string InsertOrUpdate()
        {
            // An id above 0 means a stored record, so it updates; 0 or a negative id inserts.
            string strTransType = _id > 0 ? "U" : "I";
            string strRetVal = "SUCCESS";

            // Only inserts check the name. The method returns "SUCCESS" or a message, and callers
            // compare the text.
            if (strTransType == "I")
                if (GetId(_name) == 0)
                    _db.DBInsert(BuildSqlString(strTransType));
                else
                    strRetVal = "The name Already exists!";
            else
                _db.DBInsert(BuildSqlString(strTransType));

            // The procedure's new id is not returned here, so it is read back by name; this relies
            // on names being unique.
            if (strTransType == "I" && strRetVal == "SUCCESS")
                _id = GetId(_name);

            return strRetVal;
        }

        public int GetId(string name)
        {
            // DBGetValue's result is treated as empty when no row matches, which gives 0.
            string s = _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_LeaveType WHERE fld_Name =" + _db.DBFormatString(name));
            if (s.Length > 0)
                return Convert.ToInt32(s);
            else
                return 0;
        }

        public DataTable GetRecords()
        {
            // 'A' and 'S' list records in whatever shape the procedure returns for each; this
            // instance's field values are still sent as the other arguments.
            return _db.DBDataset(BuildSqlString("A")).Tables[0];
        }

        public DataTable GetStandardRecords()
        {
            return _db.DBDataset(BuildSqlString("S")).Tables[0];
        }
    }
}
