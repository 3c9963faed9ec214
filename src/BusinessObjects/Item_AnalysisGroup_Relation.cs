using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    /// <summary>
    /// Links one item (ItemID) to one analysis group (GroupId). Writes and reads go through
    /// sp_UIR_Item_AnalysisGroup_Relation, and the extra methods work directly on the group,
    /// relation and result tables.
    /// </summary>
    public class Item_AnalysisGroup_Relation
    {
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);
        int _id = 0;
        int _itemID = 0;
        int _groupID = 0;
        string _QA = "";
        string _batchedBy = "";
        string _groupOrder = "";
        string _createdBy = "";
        string _batchSequence = "";
        char _flag;

        public Item_AnalysisGroup_Relation()
        {    }

        public int Id
        { get { return _id; } set { _id = value; } }

        public int ItemID
        { get { return _itemID; } set { _itemID = value; } }

        public int GroupId
        { get { return _groupID; } set { _groupID = value; } }

        public string QA
        { get { return _QA; } set { _QA = value; } }

        public string BatchedBy
        { get { return _batchedBy; } set { _batchedBy = value; } }

        public string GroupOrder
        { get { return _groupOrder; } set { _groupOrder = value; } }

        public string CreatedBy
        { get { return _createdBy; } set { _createdBy = value; } }

        public string BatchSequence
        { get { return _batchSequence; } set { _batchSequence = value; } }
        public char Flag
        { get { return _flag; } set { _flag = value; } }


        /// <summary>
        /// Flag is not set here, so it keeps its previous value, which is '\0' on a new object.
        /// </summary>
        public void Initialize(int id, int itemId, int groupId, string QA, string batchedBy, string groupOrder, string createdBy, string batchSequence)
        {
            _id = id;
            _itemID = itemId;
            _groupID = groupId;
            _QA = QA;
            _batchedBy = batchedBy;
            _groupOrder = groupOrder;
            _createdBy = createdBy;
            _batchSequence = batchSequence;
        }

        /// <summary>
        /// The values are appended in the order the procedure expects its parameters. Moving or
        /// adding one shifts every later argument.
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            StringBuilder strInsertStatement = new StringBuilder();
            strInsertStatement.Append("sp_UIR_Item_AnalysisGroup_Relation ");
            strInsertStatement.Append(DatabaseAccessClass.DBValidateNumericInput(this.Id));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateNumericInput(this.ItemID));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateNumericInput(this.GroupId));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateStringInput(this.QA));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateStringInput(this.BatchedBy));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateStringInput(this.GroupOrder));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateStringInput(this.CreatedBy));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateStringInput(this.BatchSequence));
            strInsertStatement.Append(DatabaseAccessClass.DBValidateOtherInput(this.Flag));
       
            // Cuts the last two characters of the command, which the helper calls are expected to
            // leave as a trailing separator. If the last appended helper changes its output, this
            // cut will trim real data instead.
            strInsertStatement.Remove(strInsertStatement.Length - 2, 2);
            _db.DBInsert(strInsertStatement.ToString());
        }

        /// <summary>
        /// Id is set before BuildSqlString runs, so the "R" call looks up this id. With several
        /// rows the last one wins. With no rows, the other fields keep their old values.
        /// </summary>
        public void InitializeById(int id)
        {
            Id = id;
            String transType = "R";
            String strSql = BuildSqlString(transType, "");

            DataTable dt = _db.DBDataset(strSql).Tables[0];
            // A DBNull item or group id makes Convert.ToInt32 throw, so the row must carry both
            // ids.
            foreach (DataRow dr in dt.Rows)
                Initialize(id, Convert.ToInt32(dr["fld_ItemDetail_ID"]), Convert.ToInt32(dr["fld_Group_ID"]), dr["fld_QA"].ToString().Trim(), dr["fld_BatchedBy"].ToString().Trim(), dr["fld_GroupOrder"].ToString().Trim(), dr["fld_CreatedBy"].ToString().Trim(), dr["fld_BatchSequence"].ToString().Trim());
        }

        private string BuildSqlString(String transType, String guid)
        {
            String strSql;
            // Argument order matches UpdateInsertRetrieveRecord up to BatchSequence. The last
            // argument here is the transaction type, where the write sends Flag.
            strSql = "sp_UIR_Item_AnalysisGroup_Relation " + _id + "," + _itemID + "," + _groupID;
            strSql = strSql + "," + _db.DBFormatString(_QA) + "," + _db.DBFormatString(_batchedBy) + "," + _db.DBFormatString(_groupOrder) + "," + _db.DBFormatString(_createdBy);
            strSql = strSql + "," + _db.DBFormatString(_batchSequence) + "," + _db.DBFormatString(transType);

            return strSql;
        }


        /// <summary>
        /// Only the first returned row is used. An unknown code leaves no row, and Rows[0] then
        /// throws.
        /// </summary>
        public Int32 GetGroupId(string analysisCode)
        {
            StringBuilder strGetSqlStatement = new StringBuilder();
            strGetSqlStatement.Append("SELECT DISTINCT fld_AnalysisGroup_ID FROM tblAnalysis_Group WHERE fld_AnalysisGroup_Code IN (@code)");
            SqlParametersClass parameters = new SqlParametersClass();
            parameters.ParamName.Add("@code");
            parameters.SqlDataType.Add(SqlDbType.NVarChar);
            parameters.ParamValue.Add(analysisCode);
            return Convert.ToInt32(_db.GetDataFile(false, strGetSqlStatement.ToString().Trim(), parameters).Rows[0][0]);
        }

        public void DeleteLinkedTest(int itemId, int groupId)
        {
            // Removes every relation row for this item and group pair.
            string strSql = "DELETE tblItem_AnalysisGroup_Relation WHERE fld_ItemDetail_ID= " + itemId + " AND fld_Group_ID = " + groupId;
            _db.DBInsert(strSql);
        }

        /// <summary>
        /// Copies each active analysis of the code's group into tblResult for the item. An existing
        /// row for the same item and analysis is updated, not duplicated.
        /// </summary>
        public void Insert_Test(string AnalysisCode, int Item_ID)
        {
            string sql;

           // get group id based on analysis code
            String Sql = "SELECT fld_AnalysisGroup_ID FROM tblAnalysis_Group WHERE fld_AnalysisGroup_Code = '" + _db.DBFormat(AnalysisCode) + "'";          
            // Sql now holds the group id itself, which is joined into the next query.
            Sql = _db.DBGetValue(Sql);
       
            // get all analyses that are in this group
            string strSqlS = "SELECT a.fld_Analysis_ID,a.fld_Unit,a.fld_Price,a.fld_Analysis_Value,a.fld_Method,a.fld_Is_Accredited FROM tblAnalysis a INNER JOIN tblAnalysisGroup_Relation agr ";
            strSqlS = strSqlS + " ON a.fld_Analysis_ID = agr.fld_Analysis_ID AND a.fld_Is_Deleted='N' AND agr.fld_AnalysisGroup_ID = " + Sql;
            DataTable dt = _db.DBDataset(strSqlS).Tables[0];

            foreach (DataRow dR in dt.Rows)
            {
                string sUnit = "";
                string sCRLimit = "";
                string sMethod = "";
                string sAcc = "";
                // "NULL" goes into the SQL unquoted, so a blank price stores a database NULL. Any
                // non-blank price must be numeric text, because it is also inserted without
                // quotes.
                string sPrice = "NULL";
                string sAId = dR["fld_Analysis_ID"].ToString();

                if (sCRLimit == "")
                {
                    sCRLimit = dR["fld_Analysis_Value"].ToString().Trim();
                }

                if (sUnit == "")
                {
                    sUnit = dR["fld_Unit"].ToString().Trim();
                }

                if (sMethod == "")
                {
                    sMethod = dR["fld_Method"].ToString().Trim();
                }

                if (sAcc == "")
                {
                    sAcc = dR["fld_Is_Accredited"].ToString().Trim();
                }

                if (dR["fld_Price"].ToString().Trim() != "")
                {
                    sPrice = dR["fld_Price"].ToString().Trim();
                }

                // check for duplicates
                String strDup = "SELECT fld_Analysis_ID FROM tblResult WHERE fld_ItemDetail_ID = " + Item_ID + " AND fld_Analysis_ID=" + sAId;
                if (_db.DBDataset(strDup).Tables[0].Rows.Count == 0)
                {
                    // Only a new row gets the analysis value as fld_Result, the entry date and
                    // status '1'.
                    sql = "INSERT INTO tblResult (fld_Result,fld_Unit,fld_Price,fld_ItemDetail_Id, fld_Analysis_ID,fld_MethodR,fld_Is_AccreditedR,fld_Entered_Datel,fld_Status) VALUES ('" + _db.DBFormat(sCRLimit) + "','";
                    sql = sql + _db.DBFormat(sUnit) + "' , " + sPrice + "," + Item_ID + " , " + sAId + ",'" + _db.DBFormat(sMethod) + "','" + _db.DBFormat(sAcc) + "'," + "GETDATE()" + ",'1')";
                    _db.DBInsert(sql);
                }
                else
                {
                    // The update leaves fld_Result, the entry date and the status as they are, so
                    // results already entered survive a re-run.
                    sql = "UPDATE tblResult SET fld_Unit='" + _db.DBFormat(sUnit) + "',fld_Price=" + sPrice + ",fld_MethodR='" + _db.DBFormat(sMethod) + "',fld_Is_AccreditedR='" + _db.DBFormat(sAcc) + "' WHERE fld_ItemDetail_Id=" + Item_ID + " AND fld_Analysis_ID=" + sAId;
                    _db.DBInsert(sql);
                }
            }
        }    
    }
}
