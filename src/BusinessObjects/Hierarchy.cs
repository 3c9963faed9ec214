/*
 * Holds one hierarchy record in memory and moves it to and from the database through the
 * sp_UIR_Hierarchy procedure and direct SELECT queries. Callers fill the fields with Initialize or
 * the properties, set Flag, then call UpdateInsertRetrieveRecord to write. InitializeById sends
 * the same procedure with the 'R' flag and copies the returned row back into the properties.
 * GetAllHierarchies, LoadParent and GetParent query the tables directly and never change the
 * object's fields, and every query goes through the one DatabaseAccessClass instance the object
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Products.DataLayer;
using System.Data;
using System.Text;
using System.Data.SqlClient;

namespace Products.BusinessObjects
{
    public class Hierarchy
    {
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        private int _id = 0;
        private int _parentId = 0;
        private string _code = "";
        private string _name = "";
        private string _description = "";
        private string _user = "";
        private string _level = "";

        /// <summary>
        /// Both timestamps are set to the moment the object is built, and nothing in this class
        /// sends them to the database or reads them back.
        /// </summary>
        private DateTime _dateCreated = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;

        public int Id { get { return _id; } set { _id = value; } }
        public int ParentId { get { return _parentId; } set { _parentId = value; } }
        public string Code { get { return _code; } set { _code = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        public string Description { get { return _description; } set { _description = value; } }
        public string Level { get { return _level; } set { _level = value; } }
        public DateTime DateCreated { get { return _dateCreated; } set { _dateCreated = value; } }
        public DateTime ModifiedDate { get { return _modifiedDate; } set { _modifiedDate = value; } }
        public string User { get { return _user; } set { _user = value; } }
        /// <summary>
        /// Transaction code sent as the procedure's last argument; in UpdateInsertRetrieveRecord
        /// only 'I' and 'U' lead to a database call.
        /// </summary>
        public char Flag { get; set; }

        public Hierarchy() { }

        /// <summary>
        /// To Initialize  all the objects property global variable
        /// </summary>
        /// <param name="id"></param>
        /// <param name="parentId"></param>
        /// <param name="name"></param>
        /// <param name="code"></param>
        /// <param name="description"></param>
        /// <param name="level"></param>
        /// <param name="user"></param>
        public void Initialize(int id, int parentId, string name, string code, string description, 
                                string level, string user)
        {
            // Every field except Flag and the two dates is set here, so Flag must still be
            // assigned before a write.
            _id = id;
            _parentId = parentId;
            _name = name;
            _code = code;
            _description = description;
            _level = level;
            _user = user;
        }

        /// <summary>
        /// To Update the record of the Hierarchy
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            StringBuilder strbSQLQuery = new StringBuilder();

            //build the query string
            strbSQLQuery.Append("sp_UIR_Hierarchy ");
            // Arguments go in the order Id, Name, Code, Description, Level, ParentId, User, Flag,
            // which is the same order BuildSqlString uses, so the two must change together.
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Name));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Code));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Description));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Level));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateNumericInput(ParentId));            
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(User));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));

            //call function to update data
            if (Flag == 'I')
            {
                // The last two characters of the built text are cut and the rest trimmed before
                // DBInsert runs it; the 'U' branch sends the same command, and any other Flag
                // sends nothing.
                _dbAccessClass.DBInsert(strbSQLQuery.Remove(strbSQLQuery.Length - 2, 2).ToString().Trim());
            }
            else if (Flag == 'U')
                _dbAccessClass.DBInsert(strbSQLQuery.Remove(strbSQLQuery.Length - 2, 2).ToString().Trim());
        }

        /// <summary>
        /// To Get All Hierarchies in Table Form
        /// </summary>
        /// <param></param>
        /// <returns>Table containing all the records ordered by name ascending</returns>
        public DataTable GetAllHierarchies()
        {
            // The LEFT JOIN keeps hierarchies that have no relation row, and ISNULL reports their
            // ParentId as 0; a hierarchy with several relation rows appears once for each row.
            return _dbAccessClass.DBDataset("SELECT H.fld_Id AS [ID],H.fld_name AS [NAME],H.fld_code AS [CODE]," +
                                            "H.fld_description AS [DESCRIPTION],ISNULL(fld_Parent_Id,0) ParentId " +
                                            "FROM tblHierarchy H LEFT JOIN tblHierarchyRelation HR " +
                                            "ON H.fld_Id=HR.fld_Hierarchy_Id ORDER BY H.fld_name ASC").Tables[0];
        }
    
        /// <summary>
        /// To Intialize the class members via class ID
        /// </summary>
        /// <param name="id"></param>
        public void InitializeById(int id)
        {
            // Id must be set first because BuildSqlString reads _id. The other fields go out with
            // whatever values they hold, and 'R' takes the place Flag has on writes.
            Id = id;

            //to generate series of 'character/string' flag for sql transaction
            string transType = "R";

            //call function to build the string
            string strSqlString = BuildSqlString(transType, "");

            //execute sql string
            DataTable dtbl = _dbAccessClass.DBDataset(strSqlString).Tables[0];
            GetDetails(dtbl);
        }

        /// <summary>
        /// To be able to append strings, variables & char in one string
        /// </summary>
        /// <param name="transType"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        private string BuildSqlString(string transType, string guid)
        {
            //build the query string
            string sSql = "sp_UIR_Hierarchy " + _id +
                    "," + _dbAccessClass.DBFormatString(_name) +
                    "," + _dbAccessClass.DBFormatString(_code);
            // Numbers are written as they are and text goes through DBFormatString, so Id 7 and
            // ParentId 2 give sp_UIR_Hierarchy 7,name,code,description,level,2,user,transType,
            // with each text part formatted by DBFormatString.
            sSql = sSql + "," + _dbAccessClass.DBFormatString(_description) + 
                    "," + _dbAccessClass.DBFormatString(_level) + 
                    "," + _parentId;
            sSql = sSql + "," + _dbAccessClass.DBFormatString(_user) +
                    "," + _dbAccessClass.DBFormatString(transType);
            return sSql;
        }

        /// <summary>
        /// To get all the details of a DataTable
        /// </summary>
        /// <param name="dt"></param>
        private void GetDetails(DataTable dt)
        {
            // Each row overwrites the same properties, so when several rows come back the last
            // row's values are kept; Id and User are not read from the row.
            if ((dt.Rows.Count > 0))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Code = dr["fld_code"].ToString().Trim();
                    Name = dr["fld_name"].ToString().Trim();
                    Description = dr["fld_description"].ToString().Trim();
                    Level = dr["fld_level"].ToString().Trim();
                    // A NULL or empty fld_parentId turns into an empty string through ToString,
                    // and Convert.ToInt32 throws FormatException on it.
                    ParentId = Convert.ToInt32(dr["fld_parentId"].ToString().Trim());
                }
            }
            else
                ResetDetails();
        }

        private void ResetDetails()
        {
        }

        //to get the parent hierarchy
        public DataTable LoadParent()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT DISTINCT fld_Id [ID], ");
            sb.Append("fld_name [Name] "); 
            sb.Append("FROM tblHierarchy ");
            // Lists the hierarchies whose fld_level equals this object's Level. A null Level is
            // matched as an empty string, and single quotes are doubled so the value stays inside
            // the SQL literal.
            sb.Append("WHERE fld_level = '" + (Level ?? "").Replace("'", "''") + "'");
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }

        public Int32 GetParent(int ID) 
        {
            // ID is an int, so it is joined into the text directly, and Convert.ToInt32 converts
            // the single value that DBGetValue returns.
            string sSQL = "SELECT fld_parentId FROM tblHierarchy WHERE fld_Id = " + ID;

            return Convert.ToInt32(_dbAccessClass.DBGetValue(sSQL));
        }
    }
}
