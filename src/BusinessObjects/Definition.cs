using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    /// <summary>
    /// One row of tblDefinition. It is saved and read through sp_UIR_Definition, and the trailing
    /// flag argument picks the operation ('R' reads).
    /// </summary>
    public class Definition
    {
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);
        private int _id = 0;
        private int _categoryId = 0;
        private string _definition ="";
        private string _reference = "";
        private string _comment = "";
        private string _user = "";
        private DateTime _dateCreated = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;
        private char _flag;

        public Definition()
        { 
        }

        public int Id
        { get { return _id; } set { _id = value; } }

        public int CategoryId
        { get { return _categoryId; } set { _categoryId = value; } }

        public string Definitions
        { get { return _definition; } set { _definition = value; } }

        public string Reference
        { get { return _reference; } set { _reference = value; } }

        public string Comment
        { get { return _comment; } set { _comment = value; } }

        public string User
        { get { return _user; } set { _user = value; } }

        /// <summary>
        /// Initialize sets only the six data fields. Flag is left as it was, so set it before
        /// saving.
        /// </summary>
        public void Initialize(int id, int categoryId, string definition, string reference, string comment, string user)
        {
            _id = id;
            _categoryId = categoryId;
            _definition = definition;
            _comment = comment;
            _reference = reference;
            _user = user;
        }

        public char Flag
        {
            get
            {
                return _flag;
            }
            set
            {
                _flag = value;
            }
        }

        /// <summary>
        /// The arguments are positional. Their order must match both sp_UIR_Definition and
        /// BuildSqlString: id, definition, reference, comment, category, user, flag.
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            StringBuilder strInsertStatement = new StringBuilder();
            strInsertStatement.Append("sp_UIR_Definition ");
            strInsertStatement.Append(DatabaseAccessClass.DBValidateNumericInput(this.Id));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateStringInput(this.Definitions));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateStringInput(this.Reference));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateStringInput(this.Comment));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateNumericInput(this.CategoryId));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateStringInput(this.User));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateOtherInput(this.Flag));

            if (Flag == 'I')
            {
                // The last two characters appended after the flag are cut off before the call is
                // sent.
                string SqlInsert = strInsertStatement.Remove(strInsertStatement.Length - 2, 2).ToString().Trim();
                _dbAccessClass.DBInsert(SqlInsert);
            }
            else
            {
                string SqlInsert = strInsertStatement.Remove(strInsertStatement.Length - 2, 2).ToString().Trim();
                _dbAccessClass.DBInsert(SqlInsert);
            }

        }

        /// <summary>
        /// Id is set first because BuildSqlString reads _id. The other arguments go out with
        /// whatever values the object holds now.
        /// </summary>
        public void InitializeById(int id)
        {
            Id = id;
            String transType = "R";
            String strSql = BuildSqlString(transType, "");

            DataTable dt = _dbAccessClass.DBDataset(strSql).Tables[0];
            GetDetails(dt);
        }

        private void GetDetails(DataTable dt)
        {
            // An empty result leaves every property unchanged.
            if (dt.Rows.Count > 0)
            {
                // When several rows come back, the last row's values win.
                foreach (DataRow drow in dt.Rows)
                {
                    Definitions = drow["fld_definition"].ToString().Trim();
                    Reference = drow["fld_reference"].ToString().Trim();
                    Comment = drow["fld_comment"].ToString().Trim();
                    // A null category reads as "", and Convert.ToInt32 then throws
                    // FormatException.
                    CategoryId = Convert.ToInt32(drow["fld_categoryId"].ToString().Trim());
                }
            }
        }

        /// <summary>
        /// The argument order must stay the same as in UpdateInsertRetrieveRecord, because both
        /// feed the same procedure.
        /// </summary>
        private string BuildSqlString(String transType, String guid)
        {
            String strSql;
            strSql = "sp_UIR_Definition " + _id;
            strSql = strSql + "," + _dbAccessClass.DBFormatString(_definition) + "," + _dbAccessClass.DBFormatString(_reference) + "," + _dbAccessClass.DBFormatString(_comment) + "," + _categoryId;
            strSql = strSql + "," + _dbAccessClass.DBFormatString(_user) + "," + _dbAccessClass.DBFormatString(transType);

            return strSql;
        }

        public DataTable GetProductDefinition()
        {
            // Newest definitions come first.
            return _dbAccessClass.DBDataset("SELECT fld_Id AS [ID],fld_definition AS [Definition],fld_reference AS [Reference], fld_comment AS [Comment] FROM tblDefinition ORDER BY fld_Id DESC").Tables[0];
        }

        public DataTable GetCategoryDefinition()
        {
            // Filters on the CategoryId set beforehand. With the default of 0, only rows with
            // category 0 come back.
            return _dbAccessClass.DBDataset("SELECT fld_Id AS [ID],fld_definition AS [Definition],fld_reference AS [Reference], fld_comment AS [Comment] FROM tblDefinition WHERE fld_CategoryId = " + this.CategoryId).Tables[0];
        }

        public DataTable LoadProducts()
        {
            StringBuilder strGetSql = new StringBuilder();
            strGetSql.Append("SELECT DISTINCT fld_Id [ID], ");
            strGetSql.Append("fld_name [Product Name] ");
            strGetSql.Append("FROM tblProduct ");
            return _dbAccessClass.DBDataset(strGetSql.ToString().Trim()).Tables[0];
        }

        public DataTable LoadAllCategory()
        {
            StringBuilder strGetSql = new StringBuilder();
            strGetSql.Append("SELECT DISTINCT fld_Id [ID], ");
            strGetSql.Append("fld_name [Category Name] ");
            strGetSql.Append("FROM tblCategory ");
            return _dbAccessClass.DBDataset(strGetSql.ToString().Trim()).Tables[0];
        }
    
    }
}
