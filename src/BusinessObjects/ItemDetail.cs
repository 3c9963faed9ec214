/*
 * Holds the fields of one sample item row and moves them to and from the database through a shared
 * DatabaseAccessClass instance. Values reach the object through Initialize, the property setters,
 * or InitializeById, which calls the sp_UIR_ItemDetail procedure with a retrieve code and copies
 * the returned row into the fields. UpdateInsertRetrieveRecord sends the current field values
 * through the same procedure. The other methods are independent lookups that build SQL text, run
 * it through _db and return the first result table or a single value. These cover pick lists,
 * labs, companies, analysis groups and their parent links, request IDs and the next lab number or
 * sample code.
 */
using System;
using System.Text;
using System.Data;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    public class ItemDetail
    {
        /// <summary>
        /// One database helper per instance, created with the object and used by every query method
        /// below, so each ItemDetail talks to the database only through this field.
        /// </summary>
        DatabaseAccessClass _db = new DatabaseAccessClass(true);
        int _itemId = 0;
        int _requestId = 0;
        int _status = 0;
        int _productId = 0;
        int _categoryId = 0;
        int _componentId = 0;
        int _portionSize = 0;
        int _scheduleId = 0;
        int _processStatus = 0;
        string _sampleId = "";
        string _labNo = "";
        string _batchCode = "";
        string _sampleCondition = "";
        string _verifiedBy = "";
        string _recievedBy = "";
        string _modifier = "";
        string _sampleSerialNO = "";
        string _count = "";
        string _desc = "";
        string _otherDesc = "";
        string _catCount = "";
        string _scheduledBy = "";
        string _location = "";
        string _discarded = "";
        string _clientSampleId = "";
        string _sampleType = "";
        string _samplePriority = "";
        string _sampleDisposal = "";
        string _externalSystemItemRef = "";
        string _sampler = "";
        string _specRule = "";
        string _temperature = "";
        string _noSamples = "";
        string _samplingMatrix = "";
        string _barcode = "";
        string _loggedBy = "";
        string _samplingMethod="";
        /// <summary>
        /// Unlike the other DateTime fields, this one starts at the construction time rather than
        /// DateTime.MinValue, so a new object that never sets DateRecieved still sends a real
        /// timestamp.
        /// </summary>
        DateTime _dateRecieved = DateTime.Now;
        /// <summary>
        /// These DateTime fields start at DateTime.MinValue until set through a property or
        /// GetDetails; Initialize never touches them.
        /// </summary>
        DateTime _testDate;
        DateTime _sellByDate;
        DateTime _productionDate;
        DateTime _useByDate;
        DateTime _verifiedDate;
        DateTime _modifiedDate;
        DateTime _scheduledCompletion_dte;
        DateTime _scheduled_dte;
        DateTime _samplingDate;
        DateTime _bestBeforeDte;
        /// <summary>
        /// Defaults to the null character '\0'; it is sent as the last procedure argument by
        /// UpdateInsertRetrieveRecord.
        /// </summary>
        char _flag;

        public int ItemId
        {
            get { return _itemId; }
            set { _itemId = value; }
        }

        public int RequestId
        {
            get { return _requestId; }
            set { _requestId = value; }
        }

        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public int ProductId
        {
            get { return _productId; }
            set { _productId = value; }
        }

        public int CategoryId
        {
            get { return _categoryId; }
            set { _categoryId = value; }
        }

        public int ComponentID
        {
            get { return _componentId; }
            set { _componentId = value; }
        }

        public int PortionSize
        {
            get { return _portionSize; }
            set { _portionSize = value; }
        }

        public int ScheduledId
        {
            get { return _scheduleId; }
            set { _scheduleId = value; }
        }

        public int ProcessedStatus
        {
            get { return _processStatus; }
            set { _processStatus = value; }
        }

        public string SampleId
        {
            get { return _sampleId; }
            set { _sampleId = value; }
        }

        public string LabNo
        {
            get { return _labNo; }
            set { _labNo = value; }
        }

        public string SamplingMethod
        {
            get { return _samplingMethod; }
            set { _samplingMethod = value; }
        }

        public string BatchCode
        {
            get { return _batchCode; }
            set { _batchCode = value; }
        }

        public string SampleCondition
        {
            get { return _sampleCondition; }
            set { _sampleCondition = value; }
        }

        public string VerifiedBy
        {
            get { return _verifiedBy; }
            set { _verifiedBy = value; }
        }

        public string RecievedBy
        {
            get { return _recievedBy; }
            set { _recievedBy = value; }
        }

        public string Modifier
        {
            get { return _modifier; }
            set { _modifier = value; }
        }

        public string SampleSerialNo
        {
            get { return _sampleSerialNO; }
            set { _sampleSerialNO = value; }
        }

        public string Count
        {
            get { return _count; }
            set { _count = value; }
        }

        public string Desc
        {
            get { return _desc; }
            set { _desc = value; }
        }

        public string OtherDesc
        {
            get { return _otherDesc; }
            set { _otherDesc = value; }
        }

        public string CatCount
        {
            get { return _catCount; }
            set { _catCount = value; }
        }

        public string ScheduledBy
        {
            get { return _scheduledBy; }
            set { _scheduledBy = value; }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public string Discarded
        {
            get { return _discarded; }
            set { _discarded = value; }
        }

        public string ClientsampleId
        {
            get { return _clientSampleId; }
            set { _clientSampleId = value; }
        }

        public string SampleType
        {
            get { return _sampleType; }
            set { _sampleType = value; }
        }

        public string SamplePriority
        {
            get { return _samplePriority; }
            set { _samplePriority = value; }
        }

        public string SampleDisposal
        {
            get { return _sampleDisposal; }
            set { _sampleDisposal = value; }
        }

        public string ExternalSystemItemRef
        {
            get { return _externalSystemItemRef; }
            set { _externalSystemItemRef = value; }
        }

        public string Sampler
        {
            get { return _sampler; }
            set { _sampler = value; }
        }

        public string SpecRule
        {
            get { return _specRule; }
            set { _specRule = value; }
        }

        public string Temperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }

        public string NoSamples
        {
            get { return _noSamples; }
            set { _noSamples = value; }
        }

        public string SamplingMatrix
        {
            get { return _samplingMatrix; }
            set { _samplingMatrix = value; }
        }

        public string Barcode
        {
            get { return _barcode; }
            set { _barcode = value; }
        }

        public string LoggedBy
        {
            get { return _loggedBy; }
            set { _loggedBy = value; }
        }

        public DateTime TestDate
        {
            get { return _testDate; }
            set { _testDate = value; }
        }

        public DateTime DateRecieved
        {
            get { return _dateRecieved; }
            set { _dateRecieved = value; }
        }

        public DateTime SellByDate
        {
            get { return _sellByDate; }
            set { _sellByDate = value; }
        }

        public DateTime ProductionDate
        {
            get { return _productionDate; }
            set { _productionDate = value; }
        }

        public DateTime UseByDate
        {
            get { return _useByDate; }
            set { _useByDate = value; }
        }

        public DateTime VerifiedDate
        {
            get { return _verifiedDate; }
            set { _verifiedDate = value; }
        }

        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = value; }
        }

        public DateTime ScheduledCompletion
        {
            get { return _scheduledCompletion_dte; }
            set { _scheduledCompletion_dte = value; }
        }

        public DateTime ScheduledDate
        {
            get { return _scheduled_dte; }
            set { _scheduled_dte = value; }
        }

        public DateTime SamplingDate
        {
            get { return _samplingDate; }
            set { _samplingDate = value; }
        }

        public DateTime BestBeforeDate
        {
            get { return _bestBeforeDte; }
            set { _bestBeforeDte = value; }
        }

        public char Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        #region Constructors
        public ItemDetail()
        {
        }
        #endregion

        /// <summary>
        /// Copies its 35 arguments into the matching fields in one call. SampleId, SamplingMethod,
        /// every DateTime field and Flag are left untouched, so they keep their defaults or earlier
        /// values unless set through their properties before saving.
        /// </summary>
        public void Initialize(int itemId,
                               int requestId,
                               int status,
                               int productId,
                               int categoryId,
                               int componentId,
                               int portionSize,
                               int scheduledId,
                               int processStatus,
                               string labNo,
                               string batchCode,
                               string sampleCondition,
                               string verifiedBy,
                               string recievedBy,
                               string modifier,
                               string sampleSerialNo,
                               string count,
                               string desc,
                               string otherDesc,
                               string catCount,
                               string scheduledBy,
                               string location,
                               string discarded,
                               string clientSampleId,
                               string sampleType,
                               string samplePriority,
                               string sampleDisposal,
                               string externalSystemItemRef,
                               string sampler,
                               string specRule,
                               string temperature,
                               string noSamples,
                               string samplingMatrix,
                               string barcode,
                               string loggedBy
                              )
        {
            _itemId = itemId;
            _requestId = requestId;
            _status = status;
            _productId = productId;
            _categoryId = categoryId;
            _componentId = componentId;
            _portionSize = portionSize;
            _scheduleId = scheduledId;
            _processStatus = processStatus;
            _labNo = labNo;
            _batchCode = batchCode;
            _sampleCondition = sampleCondition;
            _verifiedBy = verifiedBy;
            _recievedBy = recievedBy;
            _modifier = modifier;
            _sampleSerialNO = sampleSerialNo;
            _count = count;
            _desc = desc;
            _otherDesc = otherDesc;
            _catCount = catCount;
            _scheduledBy = scheduledBy;
            _location = location;
            _discarded = discarded;
            _clientSampleId = clientSampleId;
            _sampleType = sampleType;
            _samplePriority = samplePriority;
            _sampleDisposal = sampleDisposal;
            _externalSystemItemRef = externalSystemItemRef;
            _sampler = sampler;
            _specRule = specRule;
            _temperature = temperature;
            _noSamples = noSamples;
            _samplingMatrix = samplingMatrix;
            _barcode = barcode;
            _loggedBy = loggedBy;
        }

        /// <summary>
        /// Builds one sp_UIR_ItemDetail call from 27 property values, each passed through a
        /// DatabaseAccessClass formatting helper chosen by kind (numeric, string or other), and
        /// runs it with DBInsert. The argument order must match the procedure's parameter order and
        /// the order used in BuildSqlString, which fills the same 27 positions.
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("sp_UIR_ItemDetail ");
            sbSql.Append(DatabaseAccessClass.DBValidateNumericInput(ItemId));
            sbSql.Append(DatabaseAccessClass.DBValidateNumericInput(RequestId));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(LabNo));
            sbSql.Append(DatabaseAccessClass.DBValidateNumericInput(Status));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(SampleId));
            sbSql.Append(DatabaseAccessClass.DBValidateNumericInput(BatchCode));
            sbSql.Append(DatabaseAccessClass.DBValidateOtherInput(TestDate));
            sbSql.Append(DatabaseAccessClass.DBValidateOtherInput(SellByDate));
            sbSql.Append(DatabaseAccessClass.DBValidateOtherInput(ProductionDate));
            sbSql.Append(DatabaseAccessClass.DBValidateOtherInput(UseByDate));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(SampleCondition));
            sbSql.Append(DatabaseAccessClass.DBValidateOtherInput(DateRecieved));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(RecievedBy));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(Modifier));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(Desc));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(ScheduledBy));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(ClientsampleId));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(SampleType));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(SamplePriority));
            sbSql.Append(DatabaseAccessClass.DBValidateOtherInput(SamplingDate));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(SpecRule));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(Temperature));
            sbSql.Append(DatabaseAccessClass.DBValidateOtherInput(BestBeforeDate));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(NoSamples));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(Barcode));
            sbSql.Append(DatabaseAccessClass.DBValidateStringInput(LoggedBy));
            // Flag takes the last position, the same slot where BuildSqlString passes its
            // transaction type code.
            sbSql.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));
            // Strips the final two characters of the assembled text. The string always begins with
            // "sp_UIR_ItemDetail ", so it is long enough for Remove. The chained ToString().Trim()
            // result is discarded, so only the Remove changes sbSql.
            sbSql.Remove(sbSql.Length - 2, 2).ToString().Trim();
            _db.DBInsert(sbSql.ToString());
        }

        /// <summary>
        /// Returns distinct name/code pairs from tblItem_Condition as columns Name and ID, for
        /// example to fill a condition picker.
        /// </summary>
        public DataTable LoadCondition()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT DISTINCT fld_Name [Name], ");
            sbSql.Append("fld_Code [ID] ");
            sbSql.Append("FROM tblItem_Condition ");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }

        public int GetRequestID(string labRef)
        {
            // Single quotes in the lab reference are doubled and null becomes an empty string
            // before it is embedded as a string literal; for example a'b is sent as 'a''b'. The
            // returned value is converted to int by Convert.ToInt32.
            int reqID = Convert.ToInt32(_db.DBGetValue("SELECT fld_Request_ID FROM tblRequest_Detail WHERE fld_lab_ref ='" + (labRef ?? "").Replace("'", "''") + "'"));
            return reqID;
        }

        /// <summary>
        /// Looks a user up by exact user name, with the same quote doubling and null handling as
        /// GetRequestID, and returns what DBGetValue gives for a SELECT * on that row as a string.
        /// </summary>
        public string GetUser(string user)
        {
            string users = _db.DBGetValue("SELECT * FROM tblUser WHERE fld_User_Name ='" + (user ?? "").Replace("'", "''") + "'");
            return users;
        }

        /// <summary>
        /// Reads the SAMPLECATEGORY pick list even though the method is named for sample types;
        /// LoadType below is the one that reads SAMPLETYPE.
        /// </summary>
        public DataTable LoadSampleType()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT fld_Name [Name] FROM tblPickList WHERE fld_Category = 'SAMPLECATEGORY'");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }
        /// <summary>
        /// Returns the Name column of tblPickList rows whose category is SAMPLETYPE.
        /// </summary>
        public DataTable LoadType()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT fld_Name [Name] FROM tblPickList WHERE fld_Category = 'SAMPLETYPE'");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// Same pick-list pattern as the loaders around it, filtered on the SAMPLEPRIORITY
        /// category.
        /// </summary>
        public DataTable LoadPriority()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT fld_Name [Name] FROM tblPickList WHERE fld_Category = 'SAMPLEPRIORITY'");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// Same pick-list pattern, filtered on the SPECIFICATION_RULES category.
        /// </summary>
        public DataTable LoadSpec()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT fld_Name [Name] FROM tblPickList WHERE fld_Category = 'SPECIFICATION_RULES'");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// Returns distinct lab ID/name pairs from tblLab with columns ID and Lab.
        /// </summary>
        public DataTable LoadLab()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT DISTINCT fld_ID [ID], ");
            sbSql.Append("fld_Name [Lab] ");
            sbSql.Append("FROM tblLab ");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// Lists every analysis group whose code, after leading spaces are removed, does not begin
        /// with the two letters QA. This is a broader test than the QA_ prefix used by GetAllTests,
        /// so a code like QAX1 is excluded here but kept there.
        /// </summary>
        public DataTable GetAnalysisList()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT fld_AnalysisGroup_Code, fld_AnalysisGroup_Name,fld_AnalysisGroup_ID FROM tblAnalysis_Group ");
            sbSql.Append("WHERE Left(Ltrim(fld_AnalysisGroup_Code),2)<>'QA'");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }
        //getting the sub node
        public DataTable GetSubNode()
        {
            // Returns every child/parent pair from tblAnalysisGroupToGroup_Relation with no
            // filter; callers can combine it with the group lists to build a tree.
            StringBuilder sbSql = new StringBuilder();
            //get the sub group list
            sbSql.Append("SELECT fld_Group_ID, fld_Parent_Group_ID FROM tblAnalysisGroupToGroup_Relation");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }
        //getting the top node
        public string GetTopNode(string info)
        {
            // The caller supplies the full query text. AppendLine adds a newline, which the Trim
            // below removes before the text is run.
            StringBuilder sbSql = new StringBuilder();
            //get the top most node -parent of all
            sbSql.AppendLine(info);
            // DBGetValue returns a single value as a string, so the caller's query is expected to
            // yield one value, such as the ID of the root group.
            string nodeTop = _db.DBGetValue(sbSql.ToString().Trim());
            return nodeTop;  
        }

        /// <summary>
        /// to get the selected group by using the item id.
        /// </summary>
        public DataTable GetSelectedGroup(int ItemId)
        {
            // Joins groups to the item relation table and keeps groups linked to the given item
            // whose code does not start with QA. The item ID is an int, so it is concatenated
            // directly as a number.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT AG.fld_AnalysisGroup_Code, AG.fld_AnalysisGroup_Name,fld_AnalysisGroup_ID FROM tblAnalysis_Group AG,");
            sbSql.Append(" tblItem_AnalysisGroup_Relation AGR WHERE Left(Ltrim(fld_AnalysisGroup_Code),2)<>'QA'");
            sbSql.Append("  AND AG.fld_AnalysisGroup_ID = AGR.fld_Group_ID AND AGR.fld_ItemDetail_ID=" + ItemId + "");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// sending an sql to get the list.
        /// </summary>
        public DataTable GetNewList(string sql)
        {
            // Runs the caller's SQL text unchanged apart from trimming, and returns the first
            // result table.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(sql);
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// Despite its name, this returns the company list from tblCompany as columns ID and Name,
        /// not item rows.
        /// </summary>
        public DataTable GetItemDetails()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("Select fld_company_Id [ID],fld_Company_Name [Name] from tblCompany");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];

        }

        /// <summary>
        /// Returns analysis groups with their parent ID, excluding codes that begin with QA_, B_ or
        /// P_ after leading spaces are trimmed, and groups not flagged fld_Is_Deleted = 'N'.
        /// Because of the LEFT JOIN, a group with no parent row has a null ParentId, and a group
        /// with several parent rows appears once per parent.
        /// </summary>
        public DataTable GetAllTests(int labId)
        {
            // Only a positive labId adds a lab filter: 3 yields " AND labId=3", while 0 or a
            // negative value leaves the text empty so groups from all labs are returned.
            string sqlstring = (labId > 0) ? " AND labId=" + labId : "";
            // The variable is reused: the filter text built above is spliced into the middle of
            // the full query before ORDER BY, and the result is sorted by group code.
            sqlstring = "SELECT A.fld_AnalysisGroup_Code GroupCode,A.ShortDesc,A.fld_AnalysisGroup_Name GroupName, A.fld_AnalysisGroup_ID ID,AG.fld_Parent_Group_ID ParentId FROM tblAnalysis_Group A LEFT JOIN tblAnalysisGroupToGroup_Relation AG ON A.fld_AnalysisGroup_ID=AG.fld_Group_ID WHERE Left(Ltrim(fld_AnalysisGroup_Code),3)<>'QA_' AND Left(Ltrim(fld_AnalysisGroup_Code),2)<>'B_' AND Left(Ltrim(fld_AnalysisGroup_Code),2)<>'P_' " + sqlstring + "  AND A.fld_Is_Deleted='N' ORDER BY A.fld_AnalysisGroup_Code ASC";
            return _db.DBDataset(sqlstring).Tables[0];
        }
        /// <summary>
        /// Same query and lab rule as GetAllTests(int), plus a NOT IN subquery that drops every
        /// group already linked to itemId. The result is the tests still available to add to that
        /// item.
        /// </summary>
        public DataTable GetAvailableTests(int labId, int itemId)
        {
            string sqlstring = (labId > 0) ? " AND labId=" + labId : "";
            sqlstring = "SELECT A.fld_AnalysisGroup_Code GroupCode,A.ShortDesc,A.fld_AnalysisGroup_Name GroupName, A.fld_AnalysisGroup_ID ID,AG.fld_Parent_Group_ID ParentId FROM tblAnalysis_Group A LEFT JOIN tblAnalysisGroupToGroup_Relation AG ON A.fld_AnalysisGroup_ID=AG.fld_Group_ID WHERE Left(Ltrim(fld_AnalysisGroup_Code),3)<>'QA_' AND Left(Ltrim(fld_AnalysisGroup_Code),2)<>'B_' AND Left(Ltrim(fld_AnalysisGroup_Code),2)<>'P_' " + sqlstring + "  AND A.fld_Is_Deleted='N' AND fld_AnalysisGroup_ID NOT IN(SELECT fld_Group_ID FROM tblItem_AnalysisGroup_Relation WHERE fld_ItemDetail_ID=" + itemId + ") ORDER BY A.fld_AnalysisGroup_Code ASC ";
            return _db.DBDataset(sqlstring).Tables[0];
        }

        /// <summary>
        /// Fetches selected columns of the item rows whose fld_barcode equals the given number. The
        /// barcode is compared as a number, since the int is concatenated without quotes.
        /// </summary>
        public DataTable GetSampleDetails(int barcode)
        {
            string sqlString = "SELECT fld_Desc, fld_ClientSample_ID, fld_NoSamples, fld_Batch_code, fld_Sample_Condition, fld_Temperature, fld_Test_Date, fld_Production_Date, fld_Sell_By_Date, ";
            sqlString += "fld_BestBeforeDte,fld_Use_By_date, fld_Date_Recieved, fld_samplingDate, fld_SpecRule,fld_Sample_Type,fld_Sample_Priority ";
            sqlString += "FROM tblItem_Detail WHERE fld_barcode = " + barcode + "";
            return _db.DBDataset(sqlString).Tables[0];
        }

        /// <summary>
        /// Returns the item detail ID for a numeric barcode, using the same unquoted comparison as
        /// GetSampleDetails.
        /// </summary>
        public int GetItemDetailID(int barcode)
        {
            string sqlString = "SELECT fld_ItemDetail_ID FROM tblItem_Detail WHERE fld_barcode = " + barcode + "";
            return Convert.ToInt32(_db.DBGetValue(sqlString));
        }

        /// <summary>
        /// This overload with no arguments lists item detail rows rather than tests: ID, request,
        /// description, batch code and condition, with the highest IDs first.
        /// </summary>
        public DataTable GetAllTests()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT DISTINCT fld_itemDetail_ID [ID], fld_Request_ID [Request ID], fld_Desc [Desc], fld_Batch_code [Code], fld_Sample_Condition[Condition] FROM tblItem_Detail ORDER BY ID DESC");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// Returns name and code of each analysis group linked to the item through
        /// tblItem_AnalysisGroup_Relation.
        /// </summary>
        public DataTable SelectedTests(int itemID)
        {
            return _db.DBDataset("SELECT fld_AnalysisGroup_Name, fld_AnalysisGroup_Code FROM tblAnalysis_Group WHERE fld_AnalysisGroup_ID IN(SELECT fld_Group_ID FROM tblItem_AnalysisGroup_Relation WHERE fld_ItemDetail_ID =" + itemID + ")").Tables[0];
        }

        /// <summary>
        /// Returns names of groups linked to no item at all, since the subquery has no item filter,
        /// unlike GetAvailableTests which excludes only one item's links.
        /// </summary>
        public DataTable LoadAvailableTests()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("SELECT fld_AnalysisGroup_Name/*, fld_AnalysisGroup_Code*/ FROM tblAnalysis_Group WHERE fld_AnalysisGroup_ID NOT IN(SELECT fld_Group_ID FROM tblItem_AnalysisGroup_Relation)");
            return _db.DBDataset(sbSql.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// Loads an item by ID through the stored procedure with transaction type "R" and copies
        /// the first result table into the properties.
        /// </summary>
        public void InitializeById(int id)
        {
            // Must be set before BuildSqlString, which reads _itemId as the procedure's first
            // argument. The other arguments come from whatever the fields currently hold.
            ItemId = id;
            string sTranType = "R";
            string sSqlString = BuildSqlString(sTranType, "");
            DataTable dt = _db.DBDataset(sSqlString).Tables[0];
            GetDetails(dt);
        }

        /// <summary>
        /// Builds the sp_UIR_ItemDetail call as a comma-separated list of 27 arguments, in the same
        /// positions as UpdateInsertRetrieveRecord. Integers are appended as they are and strings
        /// go through DBFormatString.
        /// </summary>
        private string BuildSqlString(string transType, string guid)
        {
            string returnString = "sp_UIR_ItemDetail " + _itemId;
            returnString += "," + _requestId;
            returnString += "," + _db.DBFormatString(_labNo);
            returnString += "," + _status;
            returnString += "," + _db.DBFormatString(_sampleId);
            returnString += "," + _db.DBFormatString(_batchCode);
            // Each DBFormatString("") fills the slot of a date or user field at the same position
            // as in UpdateInsertRetrieveRecord. These four stand for test, sell-by, production and
            // use-by dates.
            returnString += "," + _db.DBFormatString("");
            returnString = returnString + "," + _db.DBFormatString("");
            returnString = returnString + "," + _db.DBFormatString("");
            returnString = returnString + "," + _db.DBFormatString("");
            returnString = returnString + "," + _db.DBFormatString(_sampleCondition);
            returnString = returnString + "," + _db.DBFormatString("");
            returnString = returnString + "," + _db.DBFormatString(_recievedBy);
            returnString = returnString + "," + _db.DBFormatString("");
            returnString = returnString + "," + _db.DBFormatString(_desc);
            returnString = returnString + "," + _db.DBFormatString("");
            returnString = returnString + "," + _db.DBFormatString(_clientSampleId);
            returnString = returnString + "," + _db.DBFormatString(_sampleType);
            returnString = returnString + "," + _db.DBFormatString(_samplePriority);
            returnString = returnString + "," + _db.DBFormatString("");
            returnString = returnString + "," + _db.DBFormatString(_specRule);
            returnString = returnString + "," + _db.DBFormatString(_temperature);
            returnString = returnString + "," + _db.DBFormatString("");
            returnString = returnString + "," + _db.DBFormatString(_noSamples);
            returnString = returnString + "," + _db.DBFormatString(_barcode);
            returnString = returnString + "," + _db.DBFormatString("");
            // The final slot, where UpdateInsertRetrieveRecord sends Flag, carries transType, for
            // example "R" from InitializeById.
            returnString = returnString + "," + _db.DBFormatString(transType);
            
            return returnString;
        }

        /// <summary>
        /// Copies procedure result columns into the properties. It fills only the fields listed
        /// here, so RequestId, LabNo, user names and similar fields keep their earlier values.
        /// </summary>
        private void GetDetails(DataTable dt)
        {
            // An empty table leaves every property unchanged, so InitializeById on an unknown ID
            // keeps the previous values apart from ItemId.
            if (dt.Rows.Count > 0)
            {
                // Every row is copied in turn, so if the procedure returns several rows the last
                // row's values are the ones that remain.
                foreach (DataRow dr in dt.Rows)
                {
                    Desc = dr["fld_Desc"].ToString().Trim();
                    NoSamples = dr["fld_NoSamples"].ToString().Trim();
                    ClientsampleId = dr["fld_ClientSample_ID"].ToString().Trim();
                    // Convert.ToInt32 on the trimmed text throws FormatException if the status
                    // column is empty or null, because DBNull turns into an empty string.
                    Status = Convert.ToInt32(dr["fld_Status"].ToString().Trim());
                    SampleId = dr["fld_Sample_ID"].ToString().Trim();
                    BatchCode = dr["fld_Batch_code"].ToString().Trim();
                    // Convert.ToDateTime on a DBNull value throws InvalidCastException, so each of
                    // these date columns must be non-null for the copy to finish.
                    TestDate = Convert.ToDateTime(dr["fld_test_date"]);
                    SellByDate = Convert.ToDateTime(dr["fld_Sell_By_Date"]);
                    ProductionDate = Convert.ToDateTime(dr["fld_Production_Date"]);
                    UseByDate = Convert.ToDateTime(dr["fld_Use_By_Date"]);
                    SampleCondition = dr["fld_Sample_Condition"].ToString().Trim();
                    DateRecieved = Convert.ToDateTime(dr["fld_Date_Recieved"]);
                    SampleType = dr["fld_Sample_Type"].ToString().Trim();
                    SamplePriority = dr["fld_Sample_Priority"].ToString().Trim();
                    SamplingDate = Convert.ToDateTime(dr["fld_SamplingDate"]);
                    SpecRule = dr["fld_SpecRule"].ToString().Trim();
                    Temperature = dr["fld_Temperature"].ToString().Trim();
                    BestBeforeDate = Convert.ToDateTime(dr["fld_BestBeforeDte"]);
                    Barcode = dr["fld_Barcode"].ToString().Trim();
                }
            }
        }

        /// <summary>
        /// Returns the highest item detail ID; ISNULL turns the NULL of an empty table into 0, so
        /// the first call on an empty table returns 0.
        /// </summary>
        public int GetLastItemId()
        {
            string sqlString = "SELECT ISNULL(MAX(fld_ItemDetail_ID),0) FROM tblItem_Detail";
            return Convert.ToInt32(_db.DBGetValue(sqlString));
        }

        /// <summary>
        /// Returns one more than the current highest fld_Lab_NO in tblItem_Detail, computed in SQL;
        /// for example, a maximum of 57 gives 58.
        /// </summary>
        public int CreateLabNo()
        {
            string sqlString = "SELECT DATEPART(yy,GETDATE())" + (-2000);
            Int32 curYear = Convert.ToInt32(_db.DBGetValue(sqlString));

            // The + 1 is concatenated into the text, so the query sent reads MAX(fld_Lab_NO)+1.
            string sqlm = "SELECT MAX(fld_Lab_NO)+" + 1 + " FROM tblItem_Detail";
            return Convert.ToInt32(_db.DBGetValue(sqlm));
        }

        /// <summary>
        /// Builds a sample code from the day part of testDate and the next counter value.
        /// Characters 8 and 9 are used, which hold the day when the date text is year-month-day
        /// with a four-digit year and one-character separators. A null string or one shorter than
        /// 10 characters makes Substring throw.
        /// </summary>
        public string CreateSampleCode(string testDate)
        {
            string day = testDate.Substring(8, 2);

            // the counter is taken and moved on in one transaction, so that no two samples get the same code
            int nextID = Convert.ToInt32(_db.DBGetValue("BEGIN TRANSACTION; UPDATE tblAdmin SET fld_Value = fld_Value + 1 WHERE fld_Code = 'SAMPLE_ID'; SELECT fld_Value FROM tblAdmin WHERE fld_Code = 'SAMPLE_ID'; COMMIT TRANSACTION")) - 1;

            // nextID is the counter value from before the increment, since the read comes after
            // the update and 1 is subtracted. For example, a stored 41 becomes 42, is read back as
            // 42, and gives nextID 41.
            string newID;
            // The day text and counter are joined with no separator: day "15" and counter 41 give
            // "1541".
            newID = (day + Convert.ToString(nextID));
            return newID;
        }
    }
}
