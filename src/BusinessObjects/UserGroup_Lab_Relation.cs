using System;
using System.Data;
using System.Linq;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    /// <summary>
    /// Business object for one group-to-laboratory link. Reads and inserts/updates go through
    /// sp_UIR_User_Lab_Relation, selected by a transaction-type code.
    /// </summary>
    public class UserGroup_Lab_Relation
    {
        #region Declarations

        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        private int _id = 0;
        private int _groupId = 0;
        private int _labId = 0;
        #endregion
        public UserGroup_Lab_Relation()
        { }

        public void Initialize(int id, int groupId, int labId, bool isActive)
        {
            _id = id;
            _groupId = groupId;
            _labId = labId;
        }

        #region Properties

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        public int LabId
        {
            get { return _labId; }
            set { _labId = value; }
        }

        #endregion

        #region SQL String
        /// <summary>
        /// Builds the sql string for the specified transaction type
        /// </summary>
        /// <param name="transType"></param>
        /// <returns></returns>
        private string BuildSqlString(string transType)
        {
            string sql;
            // The procedure takes its arguments by position: id, group, lab, transaction type.
            // Integers are concatenated as they are, and only the code passes through
            // DBFormatString.
            sql = "sp_UIR_User_Lab_Relation " + _id + ","
                  + _groupId + ","
                  + _labId + ","
                  + _dbAccessClass.DBFormatString(transType);

            
            return sql;
        }

        #endregion

        #region USER_GROUP_RELATION DataView

        /// <summary>
        /// Retrieves all the group and laboratory relation records.
        /// </summary>
        public DataTable GetRecords()
        {
            string transType = "A";
            string sqlQuery = BuildSqlString(transType);

            return _dbAccessClass.DBDataset(sqlQuery).Tables[0];
        }

        /// <summary>
        /// Deletes the laboratory trying to be linked from the Usergroup_lab_relation table.
        /// </summary>
        public void DeleteRecord(int groupId, int labId)
        {
            string sqlQuery = "DELETE tblUserGroup_Lab_Relation " +
                                     "WHERE fld_Group_ID=" + groupId + " AND fld_Lab_Id= " + labId;
            _dbAccessClass.DBInsert(sqlQuery);
        }

        /// <summary>
        /// Retrieves all the laboratories that are not linked to the group specified.
        /// </summary>
        public DataTable GetNotLinkedLabs()
        {
            // "NL" is built from the current GroupId, so set GroupId before calling.
            string transType = "NL";
            string sqlQuery = BuildSqlString(transType);

            return _dbAccessClass.DBDataset(sqlQuery).Tables[0];
        }

        #endregion

        #region Database Functions

        //---------------- Database Functions ------------------

        /// <summary>
        /// Inserts a record into the database if a new record is being inserted or updates a pre-existing one.
        /// </summary>
        public string InsertOrUpdate()
        {
            // An id above zero means the row already exists and is updated. Zero or a negative id
            // means insert.
            string transType = (_id > 0) ? "U" : "I";
            string result = "SUCCESS";

            string sqlQuery = BuildSqlString(transType);

            // The first else belongs to the duplicate check and the second to the insert/update
            // choice. A duplicate group/lab pair writes nothing and returns the message instead of
            // "SUCCESS".
            if (transType == "I")//Insert record
                if (GetId(_groupId, _labId)==0)
                    _dbAccessClass.DBInsert(sqlQuery);
                else
                    result = "The employee that you are trying to link is already in place.";
            else
                _dbAccessClass.DBInsert(sqlQuery);

            // This runs even when the insert was skipped as a duplicate, so _id then holds the
            // existing row's id.
            if (transType == "I")
                _id = GetId(_groupId, _labId);//Populates the Id property with the newly inserted Id
            
            return result;
        }

        /// <summary>
        /// Gets the ID from the database for a specific group and laboratory
        /// </summary>
        /// <returns>Returns an integer</returns>
        public int GetId(int groupId, int labId)
        {
            string id = _dbAccessClass.DBGetValue("SELECT fld_ID " +
                                                  "FROM tblUserGroup_Lab_Relation " +
                                                  "WHERE fld_Group_ID=" + groupId + " AND fld_Lab_Id= " + labId);
            // An empty value means no matching row and is reported as 0, which InsertOrUpdate
            // reads as "not linked yet".
            if (id.Length > 0)
                return Convert.ToInt32(id);
            else
                return 0;
        }

  
        #endregion
    }
}
