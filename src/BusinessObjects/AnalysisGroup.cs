/*
 * Holds one analysis group record in memory and moves it to and from the database, plus a few list
 * and lookup queries. The same stored procedure call serves both saving and loading:
 * UpdateInsertRetrieveRecord sends every property in a fixed order, and InitializeById sends the
 * same order with "R" in the last position, then copies the returned row back into the properties
 * through GetDetails. The list methods (GetActiveGroups, GetInActiveGroups, GetAllGroups, Search,
 * LoadDept) run plain SELECT text and return the first table of the result set. All database work
 * goes through the single access object created with each instance.
 */
using System;
using System.Data;
using System.Text;

namespace Products.BusinessObjects
{
    public class AnalysisGroup
    {
        #region Field Declarations

        /// <summary>
        /// Each instance builds its own access object at construction, and every query and
        /// procedure call in the class goes through it.
        /// </summary>
        Products.DataLayer.DatabaseAccessClass _dbAccessClass = new Products.DataLayer.DatabaseAccessClass(true);

        private int _id = 0;
        private int _leadTime = 0;
        private int _prodTime = 0;
        private int _capacity = 0;
        private int _labId = 0;
        private int _QAgroup = 0;
        private int _weight = 0;

        private string _groupName = "";
        private string _groupCode = "";
        private string _shortDesc = "";
        private string _category = "";
        private string _sequence = "";
        private string _method = "";
        private string _description = "";

        private string _unit = "";

        /// <summary>
        /// Starts as the character with code zero, so it matches neither 'N' nor 'Y' in the active
        /// and inactive filters until it is set or loaded.
        /// </summary>
        private char _isDeleted = Convert.ToChar(0);

        #endregion

        #region Fields

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int LeadTime
        {
            get { return _leadTime; }
            set { _leadTime = value; }
        }

        public int ProdTime
        {
            get { return _prodTime; }
            set { _prodTime = value; }
        }

        public int Capacity
        {
            get { return _capacity; }
            set { _capacity = value; }
        }

        public int LabId
        {
            get { return _labId; }
            set { _labId = value; }
        }

        public int QAgroup
        {
            get { return _QAgroup; }
            set { _QAgroup = value; }
        }

        public int Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        public string GroupCode
        {
            get { return _groupCode; }
            set { _groupCode = value; }
        }

        public string ShortDesc
        {
            get { return _shortDesc; }
            set { _shortDesc = value; }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public string Sequence
        {
            get { return _sequence; }
            set { _sequence = value; }
        }

        public string Method
        {
            get { return _method; }
            set { _method = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public Char IsDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }

        /// <summary>
        /// Flag is not set by Initialize or GetDetails, so a caller must assign it before
        /// UpdateInsertRetrieveRecord; it fills the last procedure argument, the slot where
        /// InitializeById passes "R".
        /// </summary>
        private char _flag;

        public char Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// This method can be called to initialize an 
        /// AnalysisGroup object by passing parameters
        /// </summary>
        public void Initialize(int id, int leadTime, int prodTime, int capacity, int labId,
                               int QAgroup, int weight, string groupName, string groupCode, string shortDesc,
                               string category, string sequence, string method, string description, char isDeleted, string unit)
        {
            // Copies values straight into the fields without checks; Flag is left unchanged, and
            // Unit is only held in memory, since none of the commands here send or read it.
            _id = id;
            _leadTime = leadTime;
            _prodTime = prodTime;
            _capacity = capacity;
            _labId = labId;
            _QAgroup = QAgroup;
            _weight = weight;
            _groupName = groupName;
            _groupCode = groupCode;
            _shortDesc = shortDesc;
            _category = category;
            _sequence = sequence;
            _method = method;
            _description = description;
            _isDeleted = isDeleted;
            _unit = unit;
        }

        #endregion

        #region Update/Insert/Retrive

        /// <summary>
        /// This method is used to Insert a new record into the database 
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            StringBuilder objSBuilder = new StringBuilder();

            // The arguments are positional, so their order must match BuildSqlString and the
            // procedure's parameter list; swapping two appends silently shifts values into the
            // wrong columns.
            objSBuilder.Append("sp_UIR_Analysis_Group ");
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateNumericInput(Id));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateStringInput(GroupName));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateStringInput(GroupCode));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateOtherInput(IsDeleted));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateNumericInput(QAgroup));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateNumericInput(LeadTime));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateNumericInput(ProdTime));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateNumericInput(Capacity));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateStringInput(ShortDesc));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateStringInput(Category));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateStringInput(Sequence));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateNumericInput(LabId));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateStringInput(Method));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateStringInput(Description));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateNumericInput(Weight));
            objSBuilder.Append(Products.DataLayer.DatabaseAccessClass.DBValidateOtherInput(Flag));
            // Shortens the builder by its last two characters before sending; this call needs a
            // length of at least two, and the trimmed string it returns is not kept.
            objSBuilder.Remove(objSBuilder.Length - 2, 2).ToString().Trim();
            _dbAccessClass.DBInsert(objSBuilder.ToString());
        }
        #endregion

        #region Get Array List

        public DataTable GetActiveGroups()
        {
            // Only rows flagged 'N' are returned, highest ID first, with the short description
            // exposed under the column name ShortCode.
            string qry = "SELECT fld_AnalysisGroup_ID AS [ID], fld_AnalysisGroup_Code AS [Group Code], fld_AnalysisGroup_Name AS [Group Name],ShortDesc ShortCode FROM tblAnalysis_Group WHERE fld_Is_Deleted='N' ORDER BY ID DESC";

            DataSet ds = _dbAccessClass.DBDataset(qry);
            DataTable dt = ds.Tables[0];
            return dt;
        }

        public DataTable GetInActiveGroups()
        {
            // Same columns and order as GetActiveGroups but for rows flagged 'Y'.
            string qry = "SELECT fld_AnalysisGroup_ID AS [ID], fld_AnalysisGroup_Code AS [Group Code], fld_AnalysisGroup_Name AS [Group Name],ShortDesc ShortCode FROM tblAnalysis_Group WHERE fld_Is_Deleted='Y' ORDER BY ID DESC";

            DataSet ds = _dbAccessClass.DBDataset(qry);
            DataTable dt = ds.Tables[0];
            return dt;
        }
        public DataTable GetAllGroups()
        {
            // Ignores the deleted flag and instead excludes any row whose ID is zero or negative.
            string qry = "SELECT fld_AnalysisGroup_ID AS [ID], fld_AnalysisGroup_Code AS [Group Code], fld_AnalysisGroup_Name AS [Group Name],ShortDesc ShortCode FROM tblAnalysis_Group WHERE fld_AnalysisGroup_ID>0 ORDER BY ID DESC";

            DataSet ds = _dbAccessClass.DBDataset(qry);
            DataTable dt = ds.Tables[0];
            return dt;
        }

        #endregion

        #region Initialize ById

        /// <summary>
        /// Id must be set before BuildSqlString runs, because the ID is the first procedure
        /// argument; other fields are sent with their current values and are then overwritten by
        /// GetDetails.
        /// </summary>
        public void InitializeById(int id)
        {
            this.Id = id;
            string transType = "R";
            // The guid argument is passed empty; the transaction type "R" travels as the
            // procedure's last argument.
            string sqlCmd = BuildSqlString(transType, "");
            System.Data.DataTable dt = _dbAccessClass.DBDataset(sqlCmd).Tables[0];
            this.GetDetails(dt);
        }
        #endregion

        #region Build SqlString
        private string BuildSqlString(string transType, string guid)
        {
            // Numbers are appended unquoted and strings go through DBFormatString; for a fresh
            // object with id 5, the text starts "sp_UIR_Analysis_Group 5," and the four numeric
            // slots after the third argument read ",0,0,0,0".
            string strSql = "sp_UIR_Analysis_Group " + _id;

            strSql += "," + _dbAccessClass.DBFormatString(this._groupName);
            strSql += "," + _dbAccessClass.DBFormatString(this._groupCode);
            // The deleted flag's slot is always sent empty on this path, unlike the insert path,
            // which sends IsDeleted.
            strSql += "," + _dbAccessClass.DBFormatString("");
            strSql += "," + _QAgroup;
            strSql += "," + _leadTime;
            strSql += "," + _prodTime;
            strSql += "," + _capacity;
            strSql += "," + _dbAccessClass.DBFormatString(_shortDesc);
            strSql += "," + _dbAccessClass.DBFormatString(this._category);
            strSql += "," + _dbAccessClass.DBFormatString(_sequence);
            strSql += "," + _labId;
            strSql += "," + _dbAccessClass.DBFormatString(_method);
            strSql += "," + _dbAccessClass.DBFormatString(_description);
            strSql += "," + _weight;
            strSql += "," + _dbAccessClass.DBFormatString(transType);

            return strSql;
        }
        #endregion

        #region Get Details
        /// <summary>
        /// An empty table leaves every property as it was; with several rows, each row overwrites
        /// the last, so the final row wins.
        /// </summary>
        private void GetDetails(System.Data.DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {

                    this.GroupName = dr["fld_AnalysisGroup_Name"].ToString().Trim();
                    this.GroupCode = dr["fld_AnalysisGroup_Code"].ToString().Trim();
                    // Convert.ToChar on a string throws unless the trimmed value is exactly one
                    // character, so an empty or null column fails here.
                    this.IsDeleted = Convert.ToChar(dr["fld_Is_Deleted"].ToString().Trim());
                    // QAgroup and LabId have no empty-value check, so an empty column throws a
                    // FormatException instead of keeping the old value.
                    this.QAgroup = Convert.ToInt32(dr["fld_QA_Group"].ToString().Trim());

                    string leadTime = dr["fld_LeadTime"].ToString().Trim();
                    string prodTime = dr["fld_ProdTime"].ToString().Trim();
                    string capacity = dr["fld_Capacity"].ToString().Trim();
                    string weight = dr["fld_Weight"].ToString().Trim();

                    // For production time, lead time, capacity and weight, an empty column keeps
                    // the current value; for example, a row with no capacity leaves Capacity at 0
                    // on a fresh object.
                    if (prodTime == "") ProdTime = this._prodTime; else ProdTime = Convert.ToInt32(dr["fld_ProdTime"].ToString().Trim());
                    if (leadTime == "") LeadTime = this._leadTime; else LeadTime = Convert.ToInt32(dr["fld_LeadTime"].ToString().Trim());
                    if (capacity == "") Capacity = this._capacity; else Capacity = Convert.ToInt32(dr["fld_Capacity"].ToString().Trim());
                    

                    this.ShortDesc = dr["ShortDesc"].ToString().Trim();
                    this.Category = dr["Category"].ToString().Trim();
                    this.Sequence = dr["Sequence"].ToString().Trim();
                    this.LabId = Convert.ToInt32(dr["labId"].ToString().Trim());
                    this.Method = dr["method"].ToString().Trim();
                    this.Description = dr["fld_Desc"].ToString().Trim();
                    if (weight == "") Weight = this._weight; else Weight = Convert.ToInt32(dr["fld_Weight"].ToString().Trim());
                    

                }
            }
        }
        #endregion
        #region Retrieving Data
        public DataTable LoadDept()
        {
            StringBuilder objSBuilder = new StringBuilder();
            // DISTINCT removes repeated ID and name pairs from the lab table; no filter or order
            // is applied.
            objSBuilder.Append("SELECT DISTINCT fld_Id [ID], ");
            objSBuilder.Append("fld_Name [Name] ");
            objSBuilder.Append("FROM tblLab ");

            return this._dbAccessClass.DBDataset(objSBuilder.ToString().Trim()).Tables[0];
        }

        public DataTable Search(string code)
        {
            StringBuilder objSBuilder = new StringBuilder();

            objSBuilder.Append("SELECT fld_AnalysisGroup_ID AS [ID],");
            objSBuilder.Append("fld_AnalysisGroup_Code [Group Code], ");
            objSBuilder.Append("fld_AnalysisGroup_Name [Group Name] ");
            objSBuilder.Append("FROM tblAnalysis_Group ");
            // Single quotes are doubled so the code stays inside the SQL string literal, and null
            // is treated as empty, giving '%%', which matches every non-null code.
            objSBuilder.Append("WHERE fld_AnalysisGroup_Code LIKE '%" + (code ?? "").Replace("'", "''") + "%'");

            return this._dbAccessClass.DBDataset(objSBuilder.ToString().Trim()).Tables[0];
        }
        #endregion
    }
}
