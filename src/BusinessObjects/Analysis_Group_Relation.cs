using System;
using Products.DataLayer;
using System.Data;

namespace Products.BusinessObjects
{
    /// <summary>
    /// Business object class for Analysis_Group_Relation
    /// </summary>
    public class Analysis_Group_Relation
    {
        #region Class Member Declarations
        /// <summary>
        /// This one data-access object serves every call made on this instance.
        /// </summary>
        DatabaseAccessClass _db = new DatabaseAccessClass(true);
        private int _id = 0;
        private int _analysisId = 0;
        private int _analysisGroupId = 0;

        #endregion

        #region Class Properties

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int AnalysisId
        {
            get { return _analysisId; }
            set { _analysisId = value; }
        }

        public int AnalysisGroupId
        {
            get { return _analysisGroupId; }
            set { _analysisGroupId = value; }
        }

        #endregion

        #region Class Constructors

        public Analysis_Group_Relation()
        {
        }

        /// <summary>
        /// Method to initialize the Data memebers of this class.
        /// </summary>
        /// <param name="id">Id value.</param>
        /// <param name="analysisId">Analysis id value.</param>
        /// <param name="analysisGroupId">Analysis group id value.</param>
        /// <param name="isActive">Active flag.</param>
        public void Initialize(int id, int analysisId, int analysisGroupId, bool isActive)
        {
            _id = id;
            _analysisId = analysisId;
            _analysisGroupId = analysisGroupId;
            
        }
       #endregion

        #region Class Methods

        /// <summary>
        /// Method to build the sql stremgth.
        /// </summary>
        /// <returns>Sql string</returns>
        private string BuildSqlString(string transType)
        {
            string sqlStr;

            // Arguments follow the procedure's order: id, analysis, group, code. Ids go in
            // unquoted, so 0, 5, 2 and "A" give "sp_UIR_Analysis_Group_Relation 0,5,2," followed
            // by the formatted "A".
            sqlStr = "sp_UIR_Analysis_Group_Relation " + _id + "," + _analysisId + "," + _analysisGroupId + "," +  _db.DBFormatString(transType);
            return sqlStr;
        }


        /// <summary>
        /// Method to get All reords
        /// </summary>
        /// <returns></returns>
        public DataTable GetRecords()
        {

            string transType = "A";
            string sqlStr = BuildSqlString(transType);
            return _db.DBDataset(sqlStr).Tables[0];
        }

        /// <summary>
        /// Method to get the not linked reords
        /// </summary>
        /// <returns></returns>
        public DataTable GetNotLinkedAnalyses()
        {
            string transType = "NL";
            string sqlStr = BuildSqlString(transType);
            return _db.DBDataset(sqlStr).Tables[0];
        }

        /// <summary>
        /// Method to update record in database.
        /// </summary>
        /// <returns>Result value.</returns>
        public string InsertOrUpdate()
        {
            string transType = _id > 0 ? "U" : "I";
            string result = "SUCCESS";
            string sqlStr = BuildSqlString(transType);
            if (transType == "I")
            {
                // GetId returning 0 means this analysis and group are not linked yet. Only then is
                // the row inserted; otherwise the message replaces "SUCCESS".
                if (GetId(_analysisId, _analysisGroupId) == 0)
                    _db.DBInsert(sqlStr);
                else
                    result = "The analysis that you are trying to link is already in place.";
            }
            else
                _db.DBInsert(sqlStr);
            
            
            // The id is read back by analysis and group after an insert. When the link already
            // existed, nothing was written, but _id still becomes the existing link's id.
            if (transType == "I")
                _id = GetId(_analysisId, _analysisGroupId);

            return result;

        }
        /// <summary>
        /// Method to Delete record in database.
        /// </summary>
        public void DeleteRecord()
        {
            // A positive id sends "D". Otherwise "DL" is sent, and the procedure gets the analysis
            // and group ids along with an id of 0 or below.
            string transType = _id > 0 ? "D" : "DL";
            string sqlStr = BuildSqlString(transType);
            _db.DBInsert(sqlStr);

        }

        public int GetId(int analysisId, int analysisGroupId)
        {
            string result = _db.DBGetValue("SELECT fld_AnalysisGroup_relation_ID FROM tblAnalysisGroup_Relation WHERE fld_Analysis_ID=" + analysisId + " AND fld_AnalysisGroup_ID= " + (analysisGroupId)+"");
            // An empty result means no link. The 0 returned then is the value InsertOrUpdate tests
            // for.
            if (result.Length > 0)
            {
                return Convert.ToInt32(result);
            }
            return 0;
        }
        #endregion

    }
}
