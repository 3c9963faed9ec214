/*
 * Holds one link between a user group, a right and a module, and reads or writes it through a
 * database helper that each instance creates for itself. Insert, update and delete all go through
 * one stored-procedure call built from the four id fields plus a short transaction code. The two
 * module lists are read with inline SELECT statements filtered by RightId. InsertOrUpdate picks
 * insert or update from Id; for an insert it checks GetId first and afterwards reads the row's key
 * back into Id.
 */
using System;
using System.Data;
using System.Text;
using Products.DataLayer;

namespace Products.BusinessObjects
{
	public class UserGroup_Right_Relation
	{
		/// <summary>
		/// Every query and command in the class runs through this per-instance helper.
		/// </summary>
		private DatabaseAccessClass _db= new DatabaseAccessClass(true);

        private int _id = 0;
        private int _rightId = 0;
        private int _groupId = 0;
        private int _moduleId = 0;


        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int RightId
        {
            get { return _rightId; }
            set { _rightId = value; }
        }

        public int GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        public int ModuleId
        {
            get { return _moduleId; }
            set { _moduleId = value; }
        }
		public UserGroup_Right_Relation()
		{
			
		}
	
		/// <summary>
		/// Sets the fields that BuildSqlString sends; call it, or the setters, before
		/// InsertOrUpdate or DeleteRecord.
		/// </summary>
		public void Initialize(int id, int rightId, int groupId, int moduleId, bool isActive)
		{
			_id = id;
			_rightId = rightId;
			_groupId = groupId;
			_moduleId = moduleId;
		}

		private string BuildSqlString(string transType)
		{
			string sql = "sp_UIR_UserGroup_Right_Relation " + _id + "," +
						_rightId + "," + _groupId  + "," + _moduleId  + "," +
						_db.DBFormatString(transType);
			return sql;
		}

		/// <summary>
		/// Lists ID and Code for each module linked to the current RightId in any group, joining
		/// the relation's module column to tblModule; set RightId first, or the default 0 is used.
		/// </summary>
		public DataTable Load_LinkedModules()
		{
			StringBuilder buildSql = new StringBuilder();
            buildSql.Append("SELECT M.fld_ID AS [ID], ");
            buildSql.Append("M.fld_Code AS [Code] ");
            buildSql.Append("FROM tblUserGroup_Right_Relation UGRR INNER JOIN tblModule M ");
            buildSql.Append("ON UGRR.fld_Module_ID = M.fld_ID ");
			buildSql.Append("WHERE UGRR.fld_Right_ID = " + this.RightId);
			return _db.DBDataset(buildSql.ToString().Trim()).Tables[0];
		}

        public DataTable Load_AvailableModules()
        {
            StringBuilder buildSql = new StringBuilder();
            buildSql.Append("SELECT fld_ID AS [ID], ");
            buildSql.Append("fld_Code AS [Code] ");
            buildSql.Append("FROM tblModule ");
            buildSql.Append("WHERE fld_ID NOT IN ");
            buildSql.Append("(SELECT ULR.fld_Module_ID FROM tblModule TL,tblUserGroup_Rights UGR, tblUserGroup_Right_Relation ULR ");
            // The subquery counts only links whose group id is 1 and whose right also appears in
            // tblUserGroup_Rights, so modules linked to RightId in other groups still come back as
            // available.
            buildSql.Append("WHERE TL.fld_ID= ULR.fld_Module_ID AND UGR.fld_Right_ID = ULR.fld_Right_ID AND ULR.fld_Group_ID = 1 AND UGR.fld_Right_ID = " + _rightId + ") ");
            return _db.DBDataset(buildSql.ToString().Trim()).Tables[0];
        }

        public string InsertOrUpdate()
        {
            // A positive Id gives U; zero or a negative Id gives I.
            string transType = (_id > 0) ? "U" : "I";
            string retVal = "SUCCESS";

            string sql = BuildSqlString(transType);
            // An insert runs only when GetId finds no row with the same group, right and module;
            // otherwise nothing is written and the duplicate message replaces SUCCESS. Updates
            // skip this check.
            if (transType == "I") if (GetId(_groupId, _rightId, _moduleId) == 0) _db.DBInsert(sql);
                else retVal = "The right that you are trying to link is already in place.";
            else _db.DBInsert(sql);
            // On a successful insert this picks up the new key; when the duplicate branch ran, it
            // loads the existing row's key into Id instead.
            if (transType == "I") _id = GetId(_groupId, _rightId, _moduleId);
            return retVal;
        }

        public int GetId(int groupId, int rightId, int moduleId)
        {
            string uId = _db.DBGetValue("SELECT fld_GroupRight_ID FROM tblUserGroup_Right_Relation WHERE fld_Right_ID=" + rightId + " AND fld_Group_ID= " + groupId + " AND fld_Module_ID= " + moduleId);
            // An empty result means no match and becomes 0, which InsertOrUpdate treats as not
            // found.
            if (uId.Length > 0)
                return Convert.ToInt32(uId);
            else
                return 0;
        }

        public void DeleteRecord()
        {
            // A positive Id gives D, otherwise DL; both pass the current four ids through
            // BuildSqlString.
            string transType = (_id > 0) ? "D" : "DL";
            string sql = BuildSqlString(transType);
            _db.DBInsert(sql);
        }
    }
}
