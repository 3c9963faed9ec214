/*
 * Holds one analysis record as plain properties and moves it to and from the database through a
 * DatabaseAccessClass instance that each object creates for itself. Writes and single-record reads
 * both call sp_UIR_Analysis with the same positional argument list, which ends in a one-letter
 * transaction code. UpdateInsertRetrieveRecord sends the current property values with a
 * caller-chosen code. InitializeById builds the call with code R and copies the returned row back
 * into the properties through GetDetails. The remaining methods run fixed SELECT statements and
 * return only the first result table: analysis lists filtered on fld_Is_Deleted, labs, and
 * display-type pick-list entries.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    /// <summary>
    /// Summary description for Analysis 
    /// </summary>
    /// <remarks>
    /// Description : Focuses on analysis data in the system.  
    /// </remarks>
    public class Analysis
    {
        #region "Declaration Area"

        /// <summary>
        /// Each Analysis object creates its own access object when it is constructed, and every
        /// query method on the instance goes through it.
        /// </summary>
        DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        //Fields
        private int _id = 0, _labId = 0, _userId = 0;
        /// <summary>
        /// String fields start as empty strings rather than null, so a new object that only has its
        /// Id set still reaches BuildSqlString with empty text in every string position.
        /// </summary>
        private string _analysisCode = "", _analysisName = "", _shortName = "", _unit = "", _compare = "",
            _method = "", _sequence = "", _analysisValue = "", _reportField = "",
            _casNo = "", _pql = "", _mou = "", _detectionLimit = "", _decimalRule = "",
            _displayType = "", _pickListCategory = "", _user = "", _altCode = "", _specification= "", _analysisDescription="" ,
        _createdBy = "", _modifiedBy = "";
        /// <summary>
        /// Spec and warning limits default to 0. GetDetails keeps the current value when the
        /// matching column comes back blank, so a fresh object loaded by InitializeById reports 0
        /// for a blank limit.
        /// </summary>
        private double _lowerSpec = 0, _lowerWarning = 0, _upperSpec = 0, _upperWarning = 0, _price = 0;
        /// <summary>
        /// Both dates are stamped with the local time at construction. Neither builder sends them
        /// to the procedure, so they change only through Initialize or the setters.
        /// </summary>
        private DateTime _dateCreated = DateTime.Now, _modifiedDate = DateTime.Now;
        /// <summary>
        /// Convert.ToChar(0) is the null character, which these one-letter flags hold until they
        /// are set. BuildSqlString sends empty text in their positions instead of their values.
        /// </summary>
        private char _isDeleted = Convert.ToChar(0);
		private char _reportable = Convert.ToChar(0);
        private char _isAccredited = Convert.ToChar(0);
        private char _invoiceable = Convert.ToChar(0), _reportGroup = Convert.ToChar(0);
        /// <summary>
        /// Left at its default. UpdateInsertRetrieveRecord takes its transaction code from its own
        /// parameter, not from this field.
        /// </summary>
        private char _flag;

        
        /// <summary>
        /// User defined constructor
        /// </summary>
        /// <remarks>
        /// Construct for the Class.
        /// </remarks>
        public Analysis()
        {
        }

        /// <summary>
        /// Initialize 
        /// </summary>
        /// <remarks>
        /// Initialize all the properties of this class
        /// </remarks>
        public void Initialize(int id, string analysisCode, string analysisName,
           string shortName, int labId, string unit, DateTime dateCreated,
           DateTime modifiedDate, int userId, double lowerSpec,
           double lowerWarning, string compare, double upperSpec, double upperWarning,
            string user, char isDeleted, double price,
			char reportable, string method, string sequence, char isAccredited,
			string detectionLimit, char invoiceable, string analysisValue, string reportField, char reportGroup, string casNo, string pql, string mou, string decimalRule,
            string displayType, string pickListCategory, string createdBy, string modifiedBy, string altCode, string specification, string analysisDescription)
        {
            // Copies each argument straight into its backing field with no checks, so null strings
            // or inverted limits are stored as given. Flag is the only property this method does
            // not set.
            _id = id;
            _analysisCode = analysisCode;
            _analysisName = analysisName;
            _shortName = shortName;
            _labId = labId;
            _unit = unit;
            _dateCreated = dateCreated;
            _modifiedDate = modifiedDate;
            _userId = userId;
            _lowerSpec = lowerSpec;
            _lowerWarning = lowerWarning;
            _upperSpec = upperSpec;
            _upperWarning = upperWarning;
            _compare = compare;
            _isDeleted = isDeleted;
            _price = price;
			_reportable = reportable;
            _method = method;
            _sequence = sequence;
            _isAccredited = isAccredited;
            _detectionLimit = detectionLimit;
            _invoiceable = invoiceable;
            _analysisValue = analysisValue;
            _reportField = reportField;
            _reportGroup = reportGroup;
            _casNo = casNo;
            _pql = pql;
            _mou = mou;
            _decimalRule = decimalRule;
            _displayType = displayType;
            _pickListCategory = pickListCategory;
            _createdBy = createdBy;
            _modifiedBy = modifiedBy;
            _user = user;
            _altCode = altCode;
            _specification = specification;
            _analysisDescription = analysisDescription;

        }
        #endregion
        #region Properties
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string AnalysisCode
        {
            get { return _analysisCode; }
            set { _analysisCode = value; }
        }

        public string AnalysisName
        {
            get { return _analysisName; }
            set { _analysisName = value; }
        }

        public string ShortName
        {
            get { return _shortName; }
            set { _shortName = value; }
        }

        public int LabId
        {
            get { return _labId; }
            set { _labId = value; }
        }

        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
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

        public int UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        public double LowerSpec
        {
            get { return _lowerSpec; }
            set { _lowerSpec = value; }
        }

        public double LowerWarning
        {
            get { return _lowerWarning; }
            set { _lowerWarning = value; }
        }

        public string Compare
        {
            get { return _compare; }
            set { _compare = value; }
        }

        public double UpperWarning
        {
            get { return _upperWarning; }
            set { _upperWarning = value; }
        }

        public double UpperSpec
        {
            get { return _upperSpec; }
            set { _upperSpec = value; }
        }

        public char IsDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }

        public double Price
        {
            get { return _price; }
            set { _price = value; }
        }

        public char Reportable
        {
            get { return _reportable; }
            set { _reportable = value; }
        }

        public string Method
        {
            get { return _method; }
            set { _method = value; }
        }

        public string Sequence
        {
            get { return _sequence; }
            set { _sequence = value; }
        }

        public char IsAccredited
        {
            get { return _isAccredited; }
            set { _isAccredited = value; }
        }

        public string DetectionLimit
        {
            get { return _detectionLimit; }
            set { _detectionLimit = value; }
        }

        public char Invoiceable
        {
            get { return _invoiceable; }
            set { _invoiceable = value; }
        }

        public string AnalysisValue
        {
            get { return _analysisValue; }
            set { _analysisValue = value; }
        }

        public string ReportField
        {
            get { return _reportField; }
            set { _reportField = value; }
        }

        public char ReportGroup
        {
            get { return _reportGroup; }
            set { _reportGroup = value; }
        }

        public string CasNo
        {
            get { return _casNo; }
            set { _casNo = value; }
        }

        public string PQL
        {
            get { return _pql; }
            set { _pql = value; }
        }

        public string MOU
        {
            get { return _mou; }
            set { _mou = value; }
        }

        public string DecimalRule
        {
            get { return _decimalRule; }
            set { _decimalRule = value; }
        }

        public string DisplayType
        {
            get { return _displayType; }
            set { _displayType = value; }
        }

        public string PickListCategory
        {
            get { return _pickListCategory; }
            set { _pickListCategory = value; }
        }

        /// <summary>
        /// Neither builder sends CreatedBy or ModifiedBy to the procedure, so they are carried only
        /// in memory through Initialize or these setters.
        /// </summary>
        public string CreatedBy
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }

        public string ModifiedBy
        {
            get { return _modifiedBy; }
            set { _modifiedBy = value; }
        }

        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        public string AltCode
        {
            get { return _altCode; }
            set { _altCode = value; }
        }

        public string Specification
        {
            get { return _specification; }
            set { _specification = value; }
        }

        public string AnalysisDescription
        {
            get { return _analysisDescription; }
            set { _analysisDescription = value; }
        }

        public char Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
        #endregion

        #region "Methods"

        ///<summary>
        ///Update, Insert and Retrieve record in the database for this class.
        ///</summary>
        ///<remarks>
        ///Insert the value introduced in this class in the database.
        ///</remarks>
        public void UpdateInsertRetrieveRecord(char flag)
        {
            // Builds the procedure call as text, with the arguments in the procedure's positional
            // order. A new column must be inserted at the same position here and in
            // BuildSqlString, which fills the same 34 positions.
            StringBuilder sqlString = new StringBuilder();
            // The trailing space separates the procedure name from the first argument.
            sqlString.Append("sp_UIR_Analysis ");
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(this.Id));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.AnalysisCode));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.AnalysisName));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.ShortName));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(this.LabId));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.Unit));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(this.UserId));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(this.LowerSpec));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(this.LowerWarning));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.Compare));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(this.UpperWarning));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(this.UpperSpec));
            // The one-letter flags go through DBValidateOtherInput rather than the string helper.
            // BuildSqlString puts empty text in these positions.
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(this.IsDeleted));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(this.Price));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(this.Reportable));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.Method));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.Sequence));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(this.IsAccredited));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.DetectionLimit));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(this.Invoiceable));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.AnalysisValue));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.ReportField));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(this.ReportGroup));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.CasNo));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.PQL));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.MOU));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.DecimalRule));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.DisplayType));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.PickListCategory));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.User));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.AltCode));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.Specification));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(this.AnalysisDescription));
            // The caller's flag is the final positional argument. InitializeById uses R in this
            // slot to read a record.
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(flag));

            // Remove shortens the builder itself, dropping the two characters left after the last
            // argument. The text returned by the chained ToString and Trim is not kept, so the
            // next line reads the shortened builder without trimming.
            sqlString.Remove(sqlString.Length - 2, 2).ToString().Trim();
            // The call goes through DBInsert, so nothing the procedure returns is read here.
            // InitializeById is the path that loads values back.
            _dbAccessClass.DBInsert(sqlString.ToString());
        }

        ///<summary>
        ///Retrieve all active analysis records.
        ///</summary>
        ///<returns>DataTable</returns>
        public DataTable GetActiveAnalysis()
        {
            // Lists only rows whose fld_Is_Deleted is N. Rows with any other value, including
            // NULL, appear only in GetAllAnalysis.
            StringBuilder sqlString = new StringBuilder();
            // The bracketed aliases become the column names callers see. ORDER BY refers to the ID
            // alias, so the highest ID comes first.
            sqlString.Append("SELECT DISTINCT fld_Analysis_ID [ID], ");
            sqlString.Append("fld_Analysis_Code [Analysis Code], ");
            sqlString.Append("fld_Analysis_Name [Analysis Name] ");
            sqlString.Append("FROM tblAnalysis ");
            sqlString.Append("WHERE fld_Is_Deleted='N' ");
            sqlString.Append("ORDER BY ID DESC");

            // Only the first table of the returned DataSet is passed back.
            return _dbAccessClass.DBDataset(sqlString.ToString()).Tables[0];

        }

        ///<summary>
        ///Retrieve all inactive analysis records.
        ///</summary>
        ///<returns>DataTable</returns>
        public DataTable GetInActiveAnalysis()
        {
            // Mirror of GetActiveAnalysis, but it keeps rows marked Y.
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("SELECT DISTINCT fld_Analysis_ID [ID], ");
            sqlString.Append("fld_Analysis_Code [Analysis Code], ");
            sqlString.Append("fld_Analysis_Name [Analysis Name] ");
            sqlString.Append("FROM tblAnalysis ");
            sqlString.Append("WHERE fld_Is_Deleted='Y' ");
            sqlString.Append("ORDER BY ID DESC");

            return _dbAccessClass.DBDataset(sqlString.ToString()).Tables[0];

        }

        ///<summary>
        ///Retrieve all analysis records.
        ///</summary>
        ///<returns>DataTable</returns>
        public DataTable GetAllAnalysis()
        {
            // No filter on fld_Is_Deleted, so this is a superset of the active and inactive lists.
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("SELECT DISTINCT fld_Analysis_ID [ID], ");
            sqlString.Append("fld_Analysis_Code [Analysis Code], ");
            sqlString.Append("fld_Analysis_Name [Analysis Name] ");
            sqlString.Append("FROM tblAnalysis ");
            sqlString.Append("ORDER BY ID DESC");

            return _dbAccessClass.DBDataset(sqlString.ToString()).Tables[0];

        }

        ///<summary>
        ///Retrieve all labs.
        ///</summary>
        ///<returns>DataTable</returns>
        public DataTable LoadDept()
        {
            // Returns every row of tblLab as ID and Lab Name, with no filter and no ORDER BY, so
            // row order is whatever the server returns.
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("SELECT DISTINCT fld_ID [ID], ");
            sqlString.Append("fld_Name [Lab Name] ");
            sqlString.Append("FROM tblLab ");

            return _dbAccessClass.DBDataset(sqlString.ToString().Trim()).Tables[0];

        }

        ///<summary>
        ///Retrieve the display types from the pick list.
        ///</summary>
        ///<returns>DataTable</returns>
        public DataTable LoadDisplayType()
        {
            // The category is a fixed literal, so no property value reaches this query.
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("SELECT fld_ID [ID], ");
            sqlString.Append("fld_Name [Name] ");
            sqlString.Append("FROM tblPickList ");
            sqlString.Append("WHERE fld_Category = 'DISPLAYTYPE' ");

            return _dbAccessClass.DBDataset(sqlString.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// Loads one analysis by id. Id must be assigned before BuildSqlString runs, because the
        /// call reads _id. Every other argument carries whatever the object already holds; on a
        /// fresh object that is empty text and 0.
        /// </summary>
        public void InitializeById(int id )
        {
            Id = id;
            string transType = "R";
            string sqlString = this.BuildSqlString(transType, "");
            // Only the first result table goes to GetDetails, which leaves the properties
            // unchanged if it has no rows.
            DataTable dt = _dbAccessClass.DBDataset(sqlString).Tables[0];
            this.GetDetails(dt);
        }

        /// <summary>
        /// Uses the same positional list as UpdateInsertRetrieveRecord, but builds it with the
        /// instance's DBFormatString and plain concatenation for numbers, with no trailing
        /// separator to strip. transType fills the final slot.
        /// </summary>
        private string BuildSqlString(string transType,string guid)
        {

            // Numbers use their default ToString. For example, an Id of 12 and a LabId of 3 give
            // text starting sp_UIR_Analysis 12, with 3 in the fifth position.
            string sqlString = "sp_UIR_Analysis " + _id + "," +
            _dbAccessClass.DBFormatString(_analysisCode) + "," +
            _dbAccessClass.DBFormatString(_analysisName) + "," +
            _dbAccessClass.DBFormatString(_shortName) + "," +
            _labId + "," +
            _dbAccessClass.DBFormatString(_unit) + "," +
			_userId;

            // The two DBFormatString("") calls fill the IsDeleted and Reportable positions with
            // empty text instead of the object's values.
            sqlString = sqlString + "," +
            _lowerSpec + "," +
            _lowerWarning + "," +
            _dbAccessClass.DBFormatString(_compare) + "," +
            _upperWarning + "," +
            _upperSpec + "," +
            _dbAccessClass.DBFormatString("") + "," +
            _price + "," +
            _dbAccessClass.DBFormatString("") + "," +
            _dbAccessClass.DBFormatString(_method);

            // Empty text again fills the IsAccredited and Invoiceable positions.
            sqlString = sqlString + "," +
             _dbAccessClass.DBFormatString(_sequence) + "," +
             _dbAccessClass.DBFormatString("") + "," +
             _dbAccessClass.DBFormatString(_detectionLimit) + "," +
             _dbAccessClass.DBFormatString("") + "," +
             _dbAccessClass.DBFormatString(_analysisValue);

            // Empty text fills the ReportGroup position, between ReportField and CasNo.
            sqlString = sqlString + "," +
            _dbAccessClass.DBFormatString(_reportField) + "," +
            _dbAccessClass.DBFormatString("") + "," +
            _dbAccessClass.DBFormatString(_casNo) + "," +
            _dbAccessClass.DBFormatString(_pql) + "," +
            _dbAccessClass.DBFormatString(_mou);

            sqlString = sqlString + "," +
            _dbAccessClass.DBFormatString(_decimalRule) + "," +
            _dbAccessClass.DBFormatString(_displayType) + "," +
            _dbAccessClass.DBFormatString(_pickListCategory) + "," +
            _dbAccessClass.DBFormatString(_user) + "," +
            _dbAccessClass.DBFormatString(_altCode);

            // transType lands in the same last position that UpdateInsertRetrieveRecord uses for
            // its flag.
            sqlString = sqlString + "," +
            _dbAccessClass.DBFormatString(_specification) + "," +
            _dbAccessClass.DBFormatString(_analysisDescription) + "," +
            _dbAccessClass.DBFormatString(transType);

            return sqlString;
        }
        /// <summary>
        /// Copies columns of the returned row into the properties, trimming each value. With
        /// several rows, each pass overwrites the last, so the final row wins. Id, LabId, UserId,
        /// Compare, DisplayType, User, AnalysisDescription, the one-letter flags, the dates and the
        /// audit fields are not read here and keep their prior values.
        /// </summary>
        private void GetDetails(DataTable dt)
        {
            if (dt.Rows.Count > 0)
             {
                foreach (DataRow drRow in dt.Rows)
                {
                    AnalysisName = drRow["fld_Analysis_Name"].ToString().Trim();
                    ShortName = drRow["fld_Short_Name"].ToString().Trim();
                    AnalysisCode = drRow["fld_Analysis_Code"].ToString().Trim();
                    Price = Convert.ToDouble(drRow["fld_price"].ToString().Trim());
                    Method = drRow["fld_Method"].ToString().Trim();
                    Unit = drRow["fld_Unit"].ToString().Trim();
                    // These column names must match the procedure's result exactly, since the
                    // DataRow indexer throws ArgumentException for a name the table lacks.
                    MOU = drRow["MOU"].ToString().Trim();
                    PQL = drRow["PQL"].ToString().Trim();
                    CasNo = drRow["casNo"].ToString().Trim();
                    Sequence = drRow["fld_Sequence"].ToString().Trim();
                    ReportField = drRow["fld_Reportfield"].ToString().Trim();
                    AltCode = drRow["fld_AltCode"].ToString().Trim();
                    // The limits are read as text first, so a NULL or blank column can be told
                    // apart from a number before conversion.
                    string lowerSpec = drRow["fld_Lower_Spec"].ToString().Trim();
                    string lowerWarning = drRow["fld_Lower_Warning"].ToString().Trim();
                    string upperWarning = drRow["fld_Upper_Warning"].ToString().Trim();
                    string upperSpec = drRow["fld_Upper_Spec"].ToString().Trim();
                    // A blank limit reassigns the current field value, so the property keeps what
                    // it held before the load. A fresh object keeps 0, while a reused object keeps
                    // its previous limit.
                    if (lowerSpec == "")
                        LowerSpec = _lowerSpec; else LowerSpec = Convert.ToDouble(drRow["fld_Lower_Spec"].ToString().Trim());


                     if (lowerWarning == "")
                        LowerWarning = _lowerWarning;
                    else
                        LowerWarning = Convert.ToDouble(drRow["fld_Lower_Warning"].ToString().Trim());

                     if (upperWarning == "")
                        UpperWarning = _upperWarning;
                    else
                        UpperWarning = Convert.ToDouble(drRow["fld_Upper_Warning"].ToString().Trim());


                     if (upperSpec == "")
                        UpperSpec = _upperSpec;
                    else
                        UpperSpec = Convert.ToDouble(drRow["fld_Upper_Spec"].ToString().Trim());
                    // The remaining text columns are copied as-is after trimming, so a NULL column
                    // becomes empty text.
                    DetectionLimit = drRow["fld_Detection_Limit"].ToString().Trim();
                    AnalysisValue = drRow["fld_Analysis_Value"].ToString().Trim();
                    DecimalRule = drRow["decimalRule"].ToString().Trim();
                    Specification = drRow["fld_Specification"].ToString().Trim();
                    PickListCategory = drRow["fld_PickListCategory"].ToString().Trim();
                }
             }
        }
        #endregion
    }
}
