/*
 * Holds one category's fields and moves them to and from tblCategory. Writes go through the
 * sp_UIR_Category procedure, whose argument list is built from the data layer's literal helpers.
 * Reads use plain SELECTs. Flag decides whether a write happens at all. InitializeById fills the
 * fields from the first matching row, or resets Id to 0 when none matches.
 */
using System;
using System.Data;
using System.Text;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    public class Categories
    {
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        private int _id = 0;
        private string _code = "";
        private string _name = "";
        private string _description = "";
        private string _user = "";

        public int Id { get { return _id; } set { _id = value; } }
        public string Code { get { return _code; } set { _code = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        public string Description { get { return _description; } set { _description = value; } }
        public string User { get { return _user; } set { _user = value; } }
        public char Flag { get; set; }

        public Categories() { }

        /// <summary>
        /// To Insert or Update the record of the Category
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            // Each DBValidate helper returns one literal followed by ", " (for example "
            // 'O''Brien', "), so the arguments can be appended back to back after the procedure
            // name.
            StringBuilder strbSQLQuery = new StringBuilder();

            strbSQLQuery.Append("sp_UIR_Category ");
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Name));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Code));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Description));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(User));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));

            // Only 'I' and 'U' reach the database; any other Flag builds the text and sends
            // nothing. Remove drops the ", " left by the last argument: " 'I', " becomes " 'I'"
            // before Trim.
            if (Flag == 'I' || Flag == 'U')
                _dbAccessClass.DBInsert(strbSQLQuery.Remove(strbSQLQuery.Length - 2, 2).ToString().Trim());
        }

        /// <summary>
        /// To Get All Categories in Table Form
        /// </summary>
        public DataTable GetCategories()
        {
            // The aliases are the column headers the grid shows. Tables[0] is the single result
            // set, sorted by name.
            return _dbAccessClass.DBDataset("SELECT fld_Id AS [ID],fld_name AS [NAME],fld_code AS [CODE]," +
                                            "fld_description AS [DESCRIPTION] FROM tblCategory ORDER BY fld_name ASC").Tables[0];
        }

        /// <summary>
        /// To Intialize the class members via class ID
        /// </summary>
        public void InitializeById(int id)
        {
            // The int id is appended as a bare number. Only the first row returned is used.
            DataTable dtbl = _dbAccessClass.DBDataset("SELECT fld_Id,fld_name,fld_code,fld_description FROM tblCategory WHERE fld_Id = " + id).Tables[0];
            // On no match only Id is reset to 0; Name, Code and Description keep whatever they
            // held before.
            if (dtbl.Rows.Count > 0)
            {
                Id = Convert.ToInt32(dtbl.Rows[0]["fld_Id"]);
                Name = dtbl.Rows[0]["fld_name"].ToString().Trim();
                Code = dtbl.Rows[0]["fld_code"].ToString().Trim();
                Description = dtbl.Rows[0]["fld_description"].ToString().Trim();
            }
            else
                Id = 0;
        }
    }
}
