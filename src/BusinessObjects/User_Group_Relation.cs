using System;
using System.Data;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    public class User_Group_Relation
    {
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);
        private int _id = 0;
        private int _userId = 0;
        private int _groupId = 0;

        
        
        
        public User_Group_Relation()
        {
            
         
        }

        public int Id
        { get { return _id; } set { _id = value; } }

        public int UserId
        { get { return _userId; } set { _userId = value; } }

        public int GroupId
        { get { return _groupId; } set { _groupId = value; } }

        public void Initialize(int id, int userId, int groupId, bool isActive)
        {
            _id = id;
            _userId = userId;
            _groupId = groupId;
            

        }

       
        /// <summary>
        /// Argument order is id, user, group, then the quoted transaction code; every call below
        /// depends on it.
        /// </summary>
        private string BuildSqlString(String transType)
        {
            String strSql;
            strSql = "sp_UIR_User_Group_Relation " + _id + "," + _userId + "," + _groupId + "," + _db.DBFormatString(transType);

            return strSql;
        }


        public DataTable GetRecords()
        {
            string strTransType = "A";

            String strSql = BuildSqlString(strTransType);

            return _db.DBDataset(strSql).Tables[0];
        }
        
        public DataTable GetNotLinkedEmployees()
        {
            string strTransType = "NL";

            String strSql = BuildSqlString(strTransType);

            return _db.DBDataset(strSql).Tables[0];

        }

        public string InsertOrUpdate()
        {
            // A positive id means an existing row, which is updated; zero or less means a new row.
            string strTransType = _id > 0 ? "U" : "I";
            string strRetVal = "SUCCESS";

            string strQuery = BuildSqlString(strTransType);
            // A new link is written only when none exists yet for this group and user; otherwise
            // the duplicate message is returned.
            if (strTransType == "I")
                if (GetId(_groupId, _userId) == 0)
                    _db.DBInsert(strQuery);
                else
                    strRetVal = "The employee that you are trying to link is already in place."; 
            else
                _db.DBInsert(strQuery);

            // After an insert attempt the id is read back, so a duplicate also picks up the
            // existing row's id.
            if (strTransType == "I")
                _id = GetId(_groupId, _userId);

            return strRetVal;
        }


        
        public void DeleteRecord()
        {
            // Without a positive id, DL is sent instead of D.
            string strTransType = _id > 0 ? "D" : "DL";

            string strQuery = BuildSqlString(strTransType);

            _db.DBInsert(strQuery);

           
        }



        public int GetId(int groupId, int userId)
        {
            string s = _db.DBGetValue("SELECT fldUser_Group_ID FROM tblUser_Group_Relation WHERE fld_Group_ID=" + groupId + " AND fld_User_ID= " + userId);
            // An empty result means no link exists, and it is returned as 0.
            if (s.Length > 0)
                return Convert.ToInt32(s);
            else
                return 0;
        }
    }
}
