/*
 * Keeps one specification record in fields and moves it to and from the database through text
 * commands run on a shared DatabaseAccessClass. Writing goes through UpdateInsertRetrieveRecord,
 * which passes every property and Flag to a stored procedure. Reading by id goes through
 * InitializeById, which builds a call to the same procedure with transaction type "R" and copies
 * the returned row into the properties. The other methods return whole tables for lists of
 * specifications and categories.
 */
using Products.DataLayer;
using System;
using System.Text;
using System.Data;

namespace Products.BusinessObjects
{
    public class Specification
    {
        #region Declaire Private Variables
        /// <summary>
        /// One access object per instance, reused by every query and call below.
        /// </summary>
        DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        private int _id = 0;
        private int _categoryId = 0;
        private string _value = "";
        private string _unit = "";
        private string _source = "";
        private string _comment = "";
        private string _user = "";
        private string _name = "";
        /// <summary>
        /// Both dates start as the construction time, and no method here reads them from or writes
        /// them to the database.
        /// </summary>
        private DateTime _dateCreated = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;
        #endregion

        #region Declare Public Variables

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public int CategoryId
        {
            get { return _categoryId; }
            set { _categoryId = value; }
        }
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }
        public DateTime DateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = value; }
        }
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }
        public char Flag { get; set; }

        #endregion

        // Constructor
        public Specification()
        {

        }

        #region Intialize the properties

        /// <summary>
        /// Sets every field used by the procedure calls except Flag, and leaves the dates
        /// unchanged.
        /// </summary>
        public void Initialize(int id, string name, int categoryID, string value, string unit, string source, string comment, string user)
        {
            _id = id;
            _name = name;
            _categoryId = categoryID;
            _value = value;
            _unit = unit;
            _source = source;
            _comment = comment;
            _user = user;
        }
        #endregion

        #region UIR Record
        /// <summary>
        /// Arguments go in the order Id, Name, Value, Unit, Source, Comment, CategoryId, User,
        /// Flag; each helper formats one value by its kind, and Flag ends the list.
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("sp_UIR_Specifications ");
            sbSql.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(Name));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(Value));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(Unit));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(Source));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(Comment));
            sbSql.Append(DatabaseAccessClass.DBValidateNumericInput(CategoryId));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(User));
            sbSql.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));

            if (Flag == 'I')
            {
                // Cutting two characters from the end needs the builder to hold at least two,
                // which the procedure name alone ensures.
                _dbAccessClass.DBInsert(sbSql.Remove(sbSql.Length - 2, 2).ToString().Trim());
            }
            else
                _dbAccessClass.DBInsert(sbSql.Remove(sbSql.Length - 2, 2).ToString().Trim());
        }
        #endregion

        #region Get Product Specification
        /// <summary>
        /// Columns are aliased to display headings such as [Name] and [ID], and only the first
        /// table of the returned set is used.
        /// </summary>
        public DataTable GetProductSpecification()
        {
            var sqlString = "SELECT fld_specName [Name],fld_Id AS [ID],fld_value AS [Value],fld_unit AS [Unit], fld_source AS [Source], fld_comment AS [Comment] FROM tblSpecification";

            return _dbAccessClass.DBDataset(sqlString).Tables[0];
        }
        #endregion

        #region Load
        /// <summary>
        /// DISTINCT over id and name pairs, with the name headed [Product Name].
        /// </summary>
        public DataTable LoadSpec()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT DISTINCT fld_ID [ID],fld_specName [Product Name] FROM tblSpecification ");

            return _dbAccessClass.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// Reads every category from tblCategory as id and [Category Name] pairs, again taking only
        /// the first table.
        /// </summary>
        public DataTable LoadAllCategory()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT DISTINCT fld_Id [ID], ");
            sbSql.Append("fld_name [Category Name] ");
            sbSql.Append("FROM tblCategory ");

         

            return _dbAccessClass.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }

        #endregion
        
        #region InitializeById

        /// <summary>
        /// Id must be set before BuildSqlString runs, since it is the first argument; the other
        /// fields are sent with whatever values they already hold.
        /// </summary>
        public void InitializeById(int id)
        {
            this.Id = id;
            string transType = "R";

            string sqlString = BuildSqlString(transType, "");
            DataTable dt = _dbAccessClass.DBDataset(sqlString).Tables[0];
            GetDetails(dt);
        }
        private string BuildSqlString(string transType, String guid)
        {

            // Arguments are id, category id, value, name, unit, source, comment, user and the
            // transaction type; numbers are joined as plain text while strings go through
            // DBFormatString.
            string sqlString = "sp_UIR_Specifications " + _id + "," + _categoryId;

            sqlString += ","
            + _dbAccessClass.DBFormatString(_value) + ","
            + _dbAccessClass.DBFormatString(_name) + ","
            + _dbAccessClass.DBFormatString(_unit);

            sqlString += ","
                + _dbAccessClass.DBFormatString(_source) + ","
                + _dbAccessClass.DBFormatString(_comment);


            sqlString += ","
               + _dbAccessClass.DBFormatString(_user) + ","
               + _dbAccessClass.DBFormatString(transType);


            return sqlString;
        }

        /// <summary>
        /// Every row is copied in turn, so with several rows the last one wins; CategoryId comes
        /// through Convert.ToInt32 on the trimmed text, so a blank or non-numeric value throws
        /// FormatException.
        /// </summary>
        private void GetDetails(DataTable dt)
        {
            // When no row comes back, ResetDetails is called, which changes nothing, so the
            // properties keep their earlier values.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {

                    this.Name = dr["fld_specName"].ToString().Trim();
                    this.Value = dr["fld_value"].ToString().Trim();
                    this.Unit = dr["fld_unit"].ToString().Trim();
                    this.Source = dr["fld_source"].ToString().Trim();
                    this.Comment = dr["fld_comment"].ToString().Trim();
                    this.CategoryId = Convert.ToInt32(dr["fld_CategoryId"].ToString().Trim());
                }
            }
            else
                ResetDetails();


        }

        private void ResetDetails()
        {
        }
        #endregion

    }
}
