/*
 * Holds one location record, with its description, Responsible value, four address lines and
 * comment, and moves it to and from the database through the sp_UIR_Location procedure. Callers
 * fill the fields through Initialize or the properties and set Flag before calling
 * UpdateInsertRetrieveRecord. InitializeById sends the same procedure with the 'R' transaction
 * type and copies the returned row into the properties. GetAllLocations reads tblLocation directly
 * and leaves the object's fields as they are, and every query goes through the one
 * DatabaseAccessClass instance the object creates.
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
    public class Location
    {
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        private string _name = "";
        private string _code = "";
        private string _description = "";
        private string _responsible = "";
        private string _address1 = "";
        private string _address2 = "";
        private string _address3 = "";
        private string _address4 = "";
        private string _comment = "";
        private string _user = "";

        private int _id = 0;

        /// <summary>
        /// Both timestamps are set when the object is built, and nothing in this class writes them
        /// to the database or reads them from a row.
        /// </summary>
        private DateTime _dateCreated = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;

        public int Id { get { return _id; } set { _id = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        public string Code { get { return _code; } set { _code = value; } }
        public string Description { get { return _description; } set { _description = value; } }
        public string Responsible { get { return _responsible; } set { _responsible = value; } }
        public string Address1 { get { return _address1; } set { _address1 = value; } }
        public string Address2 { get { return _address2; } set { _address2 = value; } }
        public string Address3 { get { return _address3; } set { _address3 = value; } }
        public string Address4 { get { return _address4; } set { _address4 = value; } }
        public string Comment { get { return _comment; } set { _comment = value; } }
        public DateTime DateCreated { get { return _dateCreated; } set { _dateCreated = value; } }
        public DateTime ModifiedDate { get { return _modifiedDate; } set { _modifiedDate = value; } }
        public string User { get { return _user; } set { _user = value; } }
        /// <summary>
        /// Transaction code passed to the stored procedure as its last argument; every value, not
        /// only 'I', leads to a DBInsert call.
        /// </summary>
        public char Flag { get; set; }

        public Location() { }

        /// <summary>
        /// To initialize all the objects property global variable
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="code"></param>
        /// <param name="description"></param>
        /// <param name="responsible"></param>
        /// <param name="user"></param>
        /// <param name="comment"></param>
        /// <param name="address1"></param>
        /// <param name="address2"></param>
        /// <param name="address3"></param>
        /// <param name="address4"></param>
        public void Initialize(int id, string name, string code, string description,
                                string responsible,string address1,string address2, string address3,
                                string address4,  string comment, string user)
        {
            // Every field except Flag and the two dates is set here, so Flag has to be assigned
            // separately before UpdateInsertRetrieveRecord.
            _id = id;
            _name = name;
            _code = code;
            _description = description;
            _responsible = responsible;
            _address1 = address1;
            _address2 = address2;
            _address3 = address3;
            _address4 = address4;
            _comment = comment;
            _user = user;
        }

        /// <summary>
        /// To Update the record of the Location
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            StringBuilder strbSQLQuery = new StringBuilder();

            //build the query string
            strbSQLQuery.Append("sp_UIR_Location ");
            // Argument order is Id, Code, Name, Description, Responsible, Address1 to Address4,
            // Comment, User, Flag, which matches BuildSqlString. Here Code comes before Name, the
            // reverse of the hierarchy procedure's order.
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Code));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Name));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Description));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Responsible));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Address1));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Address2));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateOtherInput(Address3));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateOtherInput(Address4));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Comment));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(User));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));

            //call function to update data
            if (Flag == 'I')
            {
                // Both branches run the same command, so Flag only matters to the stored
                // procedure, which receives it as its last argument. The last two characters of
                // the built text are removed and the result trimmed before it is sent.
                _dbAccessClass.DBInsert(strbSQLQuery.Remove(strbSQLQuery.Length-2,2).ToString().Trim());
            }
            else
                _dbAccessClass.DBInsert(strbSQLQuery.Remove(strbSQLQuery.Length - 2, 2).ToString().Trim());
        }

        /// <summary>
        /// To Get All Location in Table Form
        /// </summary>
        /// <param></param>
        /// <returns>Table containing all the records ordered by ID descending</returns>
        public DataTable GetAllLocations()
        {
            // Rows whose fld_name is empty are left out, and ORDER BY uses the ID alias to list
            // the highest ID first. Only fld_address1 is returned, under the ADDRESS heading.
            return _dbAccessClass.DBDataset("SELECT fld_Id AS [ID],fld_description AS [DESCRIPTION],fld_name AS [NAME],fld_code AS [CODE], fld_address1 AS [ADDRESS] " +
                                           "FROM tblLocation WHERE fld_name != '' ORDER BY ID DESC").Tables[0];
        }

        /// <summary>
        /// To Intialize the class members via class ID
        /// </summary>
        /// <param name="id"></param>
        public void InitializeById(int id)
        {
            // Id is set before BuildSqlString reads _id. All other current field values are sent
            // along with 'R' as the transaction type, and GetDetails copies the first result table
            // into the properties.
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
            string sSql = "sp_UIR_Location " + _id +
                    "," + _dbAccessClass.DBFormatString(_code) +
                    "," + _dbAccessClass.DBFormatString(_name);
            // For Id 12 the command starts with sp_UIR_Location 12, followed by eleven
            // DBFormatString values: code, name, description, responsible, the four address lines,
            // comment, user and the transaction type.
            sSql = sSql + "," + _dbAccessClass.DBFormatString(Description) +
                    "," + _dbAccessClass.DBFormatString(_responsible) +
                    "," + _dbAccessClass.DBFormatString(_address1) +
                    "," + _dbAccessClass.DBFormatString(_address2);
            sSql = sSql + "," + _dbAccessClass.DBFormatString(_address3) +
                    "," + _dbAccessClass.DBFormatString(_address4) +
                    "," + _dbAccessClass.DBFormatString(_comment);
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
            // Each row overwrites the same properties, so when several rows come back the last one
            // wins. Id, User and the dates are not taken from the row, and DBNull columns become
            // empty strings through ToString.
            if ((dt.Rows.Count > 0))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Code = dr["fld_code"].ToString().Trim();
                    Name = dr["fld_name"].ToString().Trim();
                    Description = dr["fld_description"].ToString().Trim();
                    Responsible = dr["fld_responsible"].ToString().Trim();
                    Address1 = dr["fld_address1"].ToString().Trim();
                    Address2 = dr["fld_address2"].ToString().Trim();
                    Address3 = dr["fld_address3"].ToString().Trim();
                    Address4 = dr["fld_address4"].ToString().Trim();
                    Comment = dr["fld_comment"].ToString().Trim();
     
                }
            }
            else
                ResetDetails();
        }

        private void ResetDetails()
        {
        }
    }
}
