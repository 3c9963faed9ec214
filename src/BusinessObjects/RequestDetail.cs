/*
 * Holds one request-detail record in memory and moves it to and from the database through the
 * stored procedure sp_UIR_RequestDetail, plus a set of SELECT queries that feed pick lists and
 * lookups. To write, a caller fills the fields through Initialize or the setters and then calls
 * UpdateInsertRetrieveRecord with a transaction flag. To read, InitializeById sends the same
 * procedure the code "R" and copies a subset of columns from the first returned table back into
 * the properties. Both command builders must list the arguments in the procedure's parameter
 * order. The lookup methods return a query's first table without touching the instance fields, and
 * every query and command runs through the one DatabaseAccessClass instance each object creates.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    /// <summary>
    /// An instance is tied to no row until Id is set, and every field keeps its declared default
    /// (zero, empty string or construction time) until assigned. Those defaults go into any command
    /// sent before then.
    /// </summary>
    public class RequestDetail
    {
        /// <summary>
        /// Created with each object. The insert command, the read call, the pick-list queries and
        /// the scalar lookups all run through this instance, while the DBValidate helpers are
        /// called on the type itself.
        /// </summary>
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);
        /// <summary>
        /// Convert.ToChar(0) yields the null character U+0000, which these char fields hold until
        /// something assigns them.
        /// </summary>
        private char _isDeleted = Convert.ToChar(0);
        private char _reportable = Convert.ToChar(0);
        private char _isAccredited = Convert.ToChar(0);
        private char _invoiceable = Convert.ToChar(0);
        private char _reportGroup = Convert.ToChar(0);
        private int _id = 0;
        private int _labId = 0;
        private int _requestor = 0;
        private int _charge = 0;
        private int _status = 0;
        private int _age = 0;
        private int _temp = 0;
        private int _productId = 0;
        private int _companyId = 0;
        private int _quoteId = 0;
        private int _invId = 0;
        private int _user4 = 0;
        private int _sourceId = 0;
        private int _supplierID = 0;
        private int _revenue = 0;
        private int _parentCompanyId = 0;
        private int _collectedBy = 0;
        private string _labRef = "";
        private string _itemId = "";
        private string _itemDescription = "";
        private string _itemDepartment = "";
        private string _company = "";
        private string _email = "";
        private string _supplier = "";
        private string _supplierId = "";
        private string _condition = "";
        private string _loginUser = "";
        private string _remark = "";
        private string _instruction = "";
        private string _disposal = "";
        private string _attachment = "";
        private string _container = "";
        private string _modifier = "";
        private string _user1 = "";
        private string _user2 = "";
        private string _user3 = "";
        private string _rptVersion = "";
        private string _complaintNo = "";
        private string _specialDesc = "";
        private string _certificate = "";
        private string _coaType = "";
        private string _coa = "";
        private string _user = "";
        private string _secondarySign = "";
        private string _source = "";
        private string _productCode = "";
        private string _createdBy = "";
        private string _modifiedBy = "";
        private string _externalSystemRequest = "";
        private string _accountingNote = "";
        private string _deliveryMethod = "";
        private string _zone = "";
        private string _discountJob = "";
        private string _invoiceInfo = "";
        private string _requestorName = "";
        private string _requestorTelNo = "";
        private string _chargeCollection = "";
        /// <summary>
        /// Each DateTime field starts at the moment the object is constructed. An insert or update
        /// sent before a date is assigned therefore carries that time, not an empty value.
        /// </summary>
        private DateTime _dateCreated = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;
        private DateTime _requestDate = DateTime.Now;
        private DateTime _dueDate = DateTime.Now;
        private DateTime _dateCompleted = DateTime.Now;
        private DateTime _dateProcessed = DateTime.Now;

        #region RequestDetail Properties

        /// <summary>
        /// Setting Id and then calling InitializeById is the read path. UpdateInsertRetrieveRecord
        /// sends Id as the first procedure argument.
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string LabRef
        {
            get { return _labRef; }
            set { _labRef = value; }
        }
        /// <summary>
        /// Refreshed from fld_Lab_ID by InitializeById.
        /// </summary>
        public int LabId
        {
            get { return _labId; }
            set { _labId = value; }
        }
        public string ItemId
        {
            get { return _itemId; }
            set { _itemId = value; }
        }
        public string ItemDescription
        {
            get { return _itemDescription; }
            set { _itemDescription = value; }
        }
        public string ItemDepartment
        {
            get { return _itemDepartment; }
            set { _itemDepartment = value; }
        }
        public string Company
        {
            get { return _company; }
            set { _company = value; }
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
        /// <summary>
        /// An integer user id, refreshed from fld_Requestor by InitializeById. It is the kind of id
        /// GetRequestorDetails takes.
        /// </summary>
        public int Requestor
        {
            get { return _requestor; }
            set { _requestor = value; }
        }
        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }
        public string Supplier
        {
            get { return _supplier; }
            set { _supplier = value; }
        }
        /// <summary>
        /// A string property distinct from the integer SupplierID, differing only in letter case.
        /// Both are sent to the procedure, this one as the eleventh argument and SupplierID as the
        /// fortieth.
        /// </summary>
        public string SupplierId
        {
            get { return _supplierId; }
            set { _supplierId = value; }
        }
        public int Charge
        {
            get { return _charge; }
            set { _charge = value; }
        }
        public string Condition
        {
            get { return _condition; }
            set { _condition = value; }
        }
        public string LoginUser
        {
            get { return _loginUser; }
            set { _loginUser = value; }
        }
        public int Status
        {
            get { return _status; }
            set { _status = value; }
        }
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        public DateTime RequestDate
        {
            get { return _requestDate; }
            set { _requestDate = value; }
        }
        public string Instruction
        {
            get { return _instruction; }
            set { _instruction = value; }
        }
        public string Disposal
        {
            get { return _disposal; }
            set { _disposal = value; }
        }
        public string Attachment
        {
            get { return _attachment; }
            set { _attachment = value; }
        }
        /// <summary>
        /// UpdateInsertRetrieveRecord sends this value, but BuildSqlString sends an empty string in
        /// its place. GetDetails overwrites it from fld_Due_Date.
        /// </summary>
        public DateTime DueDate
        {
            get { return _dueDate; }
            set { _dueDate = value; }
        }
        public int Age
        {
            get { return _age; }
            set { _age = value; }
        }
        public int Temp
        {
            get { return _temp; }
            set { _temp = value; }
        }
        public string Container
        {
            get { return _container; }
            set { _container = value; }
        }
        /// <summary>
        /// Refreshed from fld_Product_ID by GetDetails. It is the kind of id GetProductDefinition,
        /// GetProductSpecification and GetProductLocation take.
        /// </summary>
        public int ProductId
        {
            get { return _productId; }
            set { _productId = value; }
        }
        public int CompanyId
        {
            get { return _companyId; }
            set { _companyId = value; }
        }
        public string Modifier
        {
            get { return _modifier; }
            set { _modifier = value; }
        }
        public int QuoteId
        {
            get { return _quoteId; }
            set { _quoteId = value; }
        }
        public int InvId
        {
            get { return _invId; }
            set { _invId = value; }
        }
        public string User1
        {
            get { return _user1; }
            set { _user1 = value; }
        }
        public string User2
        {
            get { return _user2; }
            set { _user2 = value; }
        }
        public string User3
        {
            get { return _user3; }
            set { _user3 = value; }
        }
        public int User4
        {
            get { return _user4; }
            set { _user4 = value; }
        }
        public string RPTVersion
        {
            get { return _rptVersion; }
            set { _rptVersion = value; }
        }
        public DateTime DateCompleted
        {
            get { return _dateCompleted; }
            set { _dateCompleted = value; }
        }
        public string SecondarySign
        {
            get { return _secondarySign; }
            set { _secondarySign = value; }
        }
        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }
        public int SourceId
        {
            get { return _sourceId; }
            set { _sourceId = value; }
        }
        /// <summary>
        /// Integer counterpart filled from fld_SupplierID by GetDetails. GetDetails leaves the
        /// string SupplierId as it was.
        /// </summary>
        public int SupplierID
        {
            get { return _supplierID; }
            set { _supplierID = value; }
        }
        public string ProductCode
        {
            get { return _productCode; }
            set { _productCode = value; }
        }
        /// <summary>
        /// Backed by _complaintNo, which Initialize and BuildSqlString use directly. The property
        /// name differs from both the field and the Initialize parameter name.
        /// </summary>
        public string CustomerComplaintNo
        {
            get { return _complaintNo; }
            set { _complaintNo = value; }
        }
        public string SpecialDesc
        {
            get { return _specialDesc; }
            set { _specialDesc = value; }
        }
        public string Certificate
        {
            get { return _certificate; }
            set { _certificate = value; }
        }
        public string COAType
        {
            get { return _coaType; }
            set { _coaType = value; }
        }
        public string COA
        {
            get { return _coa; }
            set { _coa = value; }
        }
        public int Revenue
        {
            get { return _revenue; }
            set { _revenue = value; }
        }
        public string ExternalSystemRequest
        {
            get { return _externalSystemRequest; }
            set { _externalSystemRequest = value; }
        }
        public string AccountingNote
        {
            get { return _accountingNote; }
            set { _accountingNote = value; }
        }
        public int ParentCompanyId
        {
            get { return _parentCompanyId; }
            set { _parentCompanyId = value; }
        }
        public int CollectedBy
        {
            get { return _collectedBy; }
            set { _collectedBy = value; }
        }
        public string DeliveryMethod
        {
            get { return _deliveryMethod; }
            set { _deliveryMethod = value; }
        }
        public string Zone
        {
            get { return _zone; }
            set { _zone = value; }
        }
        public DateTime DateProcessed
        {
            get { return _dateProcessed; }
            set { _dateProcessed = value; }
        }
        public string DiscountJob
        {
            get { return _discountJob; }
            set { _discountJob = value; }
        }
        public string InvoiceInfo
        {
            get { return _invoiceInfo; }
            set { _invoiceInfo = value; }
        }
        public string RequestorName
        {
            get { return _requestorName; }
            set { _requestorName = value; }
        }
        public string RequestorTelNo
        {
            get { return _requestorTelNo; }
            set { _requestorTelNo = value; }
        }
        public string ChargeCollection
        {
            get { return _chargeCollection; }
            set { _chargeCollection = value; }
        }
        private char _flag;
        /// <summary>
        /// UpdateInsertRetrieveRecord sends its flag argument, not this property, so setting Flag
        /// alone does not change the transaction code that reaches the procedure.
        /// </summary>
        public char Flag { get { return _flag; } set { _flag = value; } }
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every field at its declared default. The object is filled afterwards through
        /// Initialize, the setters or InitializeById.
        /// </summary>
        public RequestDetail()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Assigns 59 fields in one call, in the same order the stored procedure receives them.
        /// That order covers every value the procedure takes except the transaction code. Nothing
        /// is checked, so a null string argument replaces the empty-string default. DateCreated and
        /// the char fields are not set here.
        /// </summary>
        public void Initialize(int id, string labRef, int labId, string itemId,
            string itemDescription, string itemDepartment, string company,
            int requestor, string email,
            string supplier, string supplierId, int charge, string condition, string loginUser,
            int status, string remark, DateTime requestDate, string instruction, string disposal, string attachment,
            DateTime dueDate, int age, int temp, string container, int productId, int companyId,
            string modifier, DateTime modifiedDate, int quoteId, int invId, string user1, string user2,
            string user3, int user4, string rptVersion, DateTime dateCompleted, string secondarySign,
            string source, int sourceId, int supplierID, string productCode, string complaintNo,
            string specialDesc, string certificate, string coaType, string coa, int revenue,
            string externalSystemRequest, string accountingNote, int parentCompanyId, int collectedBy,
            string deliveryMethod, string zone, DateTime dateProcessed, string discountJob, string invoiceInfo,
            string requestorName, string requestorTelNo, string chargeCollection)
        {
            #region Initialize Properties
            _id = id;
            _labRef = labRef;
            _labId = labId;
            _itemId = itemId;
            _itemDescription = itemDescription;
            _itemDepartment = itemDepartment;
            _company = company;
            _requestor = requestor;
            _email = email;
            _supplier = supplier;
            _supplierId = supplierId;
            _charge = charge;
            _condition = condition;
            _loginUser = loginUser;
            _status = status;
            _remark = remark;
            _requestDate = requestDate;
            _instruction = instruction;
            _disposal = disposal;
            _attachment = attachment;
            _dueDate = dueDate;
            _age = age;
            _temp = temp;
            _container = container;
            _productId = productId;
            _companyId = companyId;
            _modifier = modifier;
            _modifiedDate = modifiedDate;
            _quoteId = quoteId;
            _invId = invId;
            _user1 = user1;
            _user2 = user2;
            _user3 = user3;
            _user4 = user4;
            _rptVersion = rptVersion;
            _dateCompleted = dateCompleted;
            _secondarySign = secondarySign;
            _source = source;
            _sourceId = sourceId;
            _supplierID = supplierID;
            _productCode = productCode;
            _complaintNo = complaintNo;
            _specialDesc = specialDesc;
            _certificate = certificate;
            _coaType = coaType;
            _coa = coa;
            _revenue = revenue;
            _externalSystemRequest = externalSystemRequest;
            _accountingNote = accountingNote;
            _parentCompanyId = parentCompanyId;
            _collectedBy = collectedBy;
            _deliveryMethod = deliveryMethod;
            _zone = zone;
            _dateProcessed = dateProcessed;
            _discountJob = discountJob;
            _invoiceInfo = invoiceInfo;
            _requestorName = requestorName;
            _requestorTelNo = requestorTelNo;
            _chargeCollection = chargeCollection;
            #endregion
        }

        /// <summary>
        /// Builds one text command from the current property values: the procedure name followed by
        /// 59 formatted values and the caller's flag. It runs the command through DBInsert and
        /// reads nothing back.
        /// </summary>
        public void UpdateInsertRetrieveRecord(char flag)
        {
            StringBuilder sb = new StringBuilder();
            #region Insert Values
            // The trailing space separates the procedure name from the first argument. No commas
            // are added in this method, so the separators between values come from the DBValidate
            // helpers' output, and the Remove below relies on that.
            sb.Append("sp_UIR_RequestDetail ");
            // Integers go through DBValidateNumericInput, strings through DBValidateStringInput,
            // and dates and the flag through DBValidateOtherInput. Using a different helper for a
            // column changes how its value is written into the command.
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(LabRef));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(LabId));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(ItemId));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(ItemDescription));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(ItemDepartment));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Company));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(Requestor));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Email));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Supplier));

            sb.Append(DatabaseAccessClass.DBValidateStringInput(SupplierId));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(Charge));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Condition));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(LoginUser));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(Status));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Remark));

            // The real RequestDate is sent here, while BuildSqlString puts an empty string literal
            // in this same position.
            sb.Append(DatabaseAccessClass.DBValidateOtherInput(RequestDate));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Instruction));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Disposal));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Attachment));
            sb.Append(DatabaseAccessClass.DBValidateOtherInput(DueDate));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(Age));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(Temp));

            sb.Append(DatabaseAccessClass.DBValidateStringInput(Container));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(ProductId));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(CompanyId));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Modifier));
            sb.Append(DatabaseAccessClass.DBValidateOtherInput(ModifiedDate));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(QuoteId));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(InvId));

            sb.Append(DatabaseAccessClass.DBValidateStringInput(User1));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(User2));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(User3));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(User4));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(RPTVersion));
            sb.Append(DatabaseAccessClass.DBValidateOtherInput(DateCompleted));

            sb.Append(DatabaseAccessClass.DBValidateStringInput(SecondarySign));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Source));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(SourceId));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(SupplierID));

            sb.Append(DatabaseAccessClass.DBValidateStringInput(ProductCode));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(CustomerComplaintNo));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(SpecialDesc));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Certificate));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(COAType));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(COA));

            #region New Fields
            // Revenue through ChargeCollection are the last data arguments, and their order
            // mirrors BuildSqlString and Initialize. Inserting an argument anywhere shifts every
            // later value onto the wrong procedure parameter.
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(Revenue));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(ExternalSystemRequest));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(AccountingNote));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(ParentCompanyId));
            sb.Append(DatabaseAccessClass.DBValidateNumericInput(CollectedBy));

            sb.Append(DatabaseAccessClass.DBValidateStringInput(DeliveryMethod));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(Zone));
            sb.Append(DatabaseAccessClass.DBValidateOtherInput(DateProcessed));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(DiscountJob));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(InvoiceInfo));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(RequestorName));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(RequestorTelNo));
            sb.Append(DatabaseAccessClass.DBValidateStringInput(ChargeCollection));
            #endregion

            // The caller's flag fills the final position, the same slot where InitializeById
            // places "R".
            sb.Append(DatabaseAccessClass.DBValidateOtherInput(flag));
            #endregion
            // Strips the two trailing characters left after the flag value, so the command does
            // not end in a dangling separator.
            sb.Remove((sb.Length - 2), 2);
            // Only the command is executed; any rows the procedure might return for a read code
            // are not captured here, so reading goes through InitializeById.
            _dbAccessClass.DBInsert(sb.ToString());

        }
        /// <summary>
        /// Sets Id, then builds the procedure call with transaction code "R" and every other field
        /// at its current value. It runs the call as a query and maps columns of the first returned
        /// table into the properties.
        /// </summary>
        public void InitializeById(int id)
        {
            Id = id;
            // "R" becomes the last procedure argument, formatted by DBFormatString like the other
            // strings. On a fresh object, all the other arguments are zeros and empty strings.
            string strSql = BuildSqlString("R", "");
            DataTable dt = _dbAccessClass.DBDataset(strSql).Tables[0];
            // Only the columns GetDetails maps are refreshed. Every other property keeps whatever
            // value it held before the call.
            GetDetails(dt);
        }


        /// <summary>
        /// Builds the same 60-argument call as UpdateInsertRetrieveRecord, with its own formatting.
        /// Integers are concatenated as decimal text and strings pass through the instance's
        /// DBFormatString. Each of the five date positions is sent as the empty literal '' instead
        /// of a date. Every value after the first is prefixed by its own comma, so no trailing
        /// separator needs removing.
        /// </summary>
        private string BuildSqlString(string transType, string guid)
        {
            // The procedure name and Id are joined by a single space: Id 42 gives
            // "sp_UIR_RequestDetail 42", and each following argument begins with a comma.
            string strSql = ("sp_UIR_RequestDetail " + _id);
            strSql += ("," + _dbAccessClass.DBFormatString(_labRef));
            strSql += ("," + _labId);
            strSql += ("," + _dbAccessClass.DBFormatString(_itemId));
            strSql += ("," + _dbAccessClass.DBFormatString(_itemDescription));
            strSql += ("," + _dbAccessClass.DBFormatString(_itemDepartment));
            strSql += ("," + _dbAccessClass.DBFormatString(_company));
            strSql += ("," + _requestor);
            strSql += ("," + _dbAccessClass.DBFormatString(_email));
            strSql += ("," + _dbAccessClass.DBFormatString(_supplier));
            strSql += ("," + _dbAccessClass.DBFormatString(_supplierId));
            strSql += ("," + _charge);
            strSql += ("," + _dbAccessClass.DBFormatString(_condition));
            strSql += ("," + _dbAccessClass.DBFormatString(_loginUser));
            strSql += ("," + _status);
            strSql += ("," + _dbAccessClass.DBFormatString(_remark));
            // Empty literal in the RequestDate position. The same '' stands in for DueDate,
            // ModifiedDate, DateCompleted and DateProcessed below.
            strSql += (",''");
            strSql += ("," + _dbAccessClass.DBFormatString(_instruction));
            strSql += ("," + _dbAccessClass.DBFormatString(_disposal));
            strSql += ("," + _dbAccessClass.DBFormatString(_attachment));
            strSql += ",''";
            strSql += ("," + _age);
            strSql += ("," + _temp);
            strSql += ("," + _dbAccessClass.DBFormatString(_container));
            strSql += ("," + _productId);
            strSql += ("," + _companyId);
            strSql += ("," + _dbAccessClass.DBFormatString(_modifier));
            strSql += ",''";
            strSql += ("," + _quoteId);
            strSql += ("," + _invId);
            strSql += ("," + _dbAccessClass.DBFormatString(_user1));
            strSql += ("," + _dbAccessClass.DBFormatString(_user2));
            strSql += ("," + _dbAccessClass.DBFormatString(_user3));
            strSql += ("," + _user4);
            strSql += ("," + _dbAccessClass.DBFormatString(_rptVersion));
            strSql += ",''";
            strSql += ("," + _dbAccessClass.DBFormatString(_secondarySign));
            strSql += ("," + _dbAccessClass.DBFormatString(_source));
            strSql += ("," + _sourceId);
            strSql += ("," + _supplierID);
            strSql += ("," + _dbAccessClass.DBFormatString(_productCode));
            strSql += ("," + _dbAccessClass.DBFormatString(_complaintNo));
            strSql += ("," + _dbAccessClass.DBFormatString(_specialDesc));
            strSql += ("," + _dbAccessClass.DBFormatString(_certificate));
            strSql += ("," + _dbAccessClass.DBFormatString(_coaType));
            strSql += ("," + _dbAccessClass.DBFormatString(_coa));
            // Revenue closes the numeric block before ExternalSystemRequest, the same position it
            // has in UpdateInsertRetrieveRecord.
            strSql += ("," + _revenue);

            #region New Fields
            strSql += ("," + _dbAccessClass.DBFormatString(_externalSystemRequest));
            strSql += ("," + _dbAccessClass.DBFormatString(_accountingNote));
            strSql += ("," + _parentCompanyId);
            strSql += ("," + _collectedBy);

            strSql += ("," + _dbAccessClass.DBFormatString(_deliveryMethod));
            strSql += ("," + _dbAccessClass.DBFormatString(_zone));
            strSql += ",''";
            strSql += ("," + _dbAccessClass.DBFormatString(_discountJob));
            strSql += ("," + _dbAccessClass.DBFormatString(_invoiceInfo));
            strSql += ("," + _dbAccessClass.DBFormatString(_requestorName));
            strSql += ("," + _dbAccessClass.DBFormatString(_requestorTelNo));
            strSql += ("," + _dbAccessClass.DBFormatString(_chargeCollection));

            #endregion

            #region Transaction Code
            // transType fills the final position, the one the flag occupies in
            // UpdateInsertRetrieveRecord.
            strSql += ("," + _dbAccessClass.DBFormatString(transType));
            #endregion
            return strSql;
        }
        /// <summary>
        /// Copies 11 columns from the result into properties. With zero rows nothing changes; with
        /// several rows each row overwrites the one before, so the last row wins.
        /// </summary>
        private void GetDetails(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // A DBNull column turns into an empty string through ToString, and
                    // Convert.ToInt32 throws FormatException on empty text. The four integer
                    // columns therefore need a value in every returned row.
                    ProductId = Convert.ToInt32(dr["fld_Product_ID"].ToString().Trim());
                    SupplierID = Convert.ToInt32(dr["fld_SupplierID"].ToString().Trim());
                    LabId = Convert.ToInt32(dr["fld_Lab_ID"].ToString().Trim());
                    Requestor = Convert.ToInt32(dr["fld_Requestor"].ToString().Trim());
                    // String columns are trimmed of surrounding whitespace, and a DBNull here
                    // simply becomes an empty string.
                    Email = dr["fld_Email"].ToString().Trim();
                    RequestorTelNo = dr["fld_RequestorTelNo"].ToString().Trim();
                    DiscountJob = dr["fld_DiscountJob"].ToString().Trim();
                    InvoiceInfo = dr["fld_InvoiceInfo"].ToString().Trim();
                    DeliveryMethod = dr["fld_DeliveryMethod"].ToString().Trim();
                    Zone = dr["fld_Zone"].ToString().Trim();
                    // Convert.ToDateTime parses the text under the current culture, so the string
                    // form of fld_Due_Date must be readable in it. An empty value throws
                    // FormatException.
                    DueDate = Convert.ToDateTime(dr["fld_Due_Date"].ToString().Trim());
                }
            }
        }
        /// <summary>
        /// Returns every product as ID and Product columns, in no fixed order. DISTINCT removes
        /// only rows that are identical in both columns.
        /// </summary>
        public DataTable LoadProducts()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT fld_Id [ID], ");
            sb.Append("fld_name [Product] ");
            sb.Append("FROM tblProduct ");
            #endregion
            // Trim removes the trailing space left by the last Append and otherwise leaves the
            // query as written.
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        /// <summary>
        /// Lists every company in tblCompany, whether or not it supplies stock. GetLinkedSupplierId
        /// narrows the list to companies referenced by tblStock.
        /// </summary>
        public DataTable LoadSuppliers()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT fld_Company_ID [ID], ");
            sb.Append("fld_Company_Name [Supplier] ");
            sb.Append("FROM tblCompany ");
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        /// <summary>
        /// The inner join keeps only companies whose id appears in tblStock.fld_SupplierId. The
        /// join yields one row per matching stock entry, and DISTINCT collapses those rows, so a
        /// company with many stock rows appears once.
        /// </summary>
        public DataTable GetLinkedSupplierId()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT C.fld_Company_ID [ID], ");
            sb.Append("C.fld_Company_Name [Supplier] ");
            sb.Append("FROM tblCompany C INNER JOIN tblStock S ");
            sb.Append("ON C.fld_Company_ID =  S.fld_SupplierId ");
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        /// <summary>
        /// Id and name of each lab, in the two-column ID/name shape the other pick lists use.
        /// </summary>
        public DataTable LoadLabs()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT fld_ID [ID], ");
            sb.Append("fld_Name [Lab] ");
            sb.Append("FROM tblLab ");
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }


        /// <summary>
        /// LoadDelivery, LoadCostCenter, LoadTestCategory and LoadClientZone all read tblPickList.
        /// They differ only in the fld_Category filter and the alias given to the displayed column.
        /// A category spelled differently in the table returns an empty result, not an error.
        /// </summary>
        public DataTable LoadDelivery()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT fld_ID [ID], ");
            sb.Append("fld_Name [Delivery] ");
            sb.Append("FROM tblPickList ");
            sb.Append("WHERE fld_Category = 'SAMPLE_DELIVERY_METHOD'");
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        public DataTable LoadCostCenter()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT fld_ID [ID], ");
            sb.Append("fld_Name [CostCenter] ");
            sb.Append("FROM tblPickList ");
            sb.Append("WHERE fld_Category = 'COST_CENTER' ");
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        public DataTable LoadTestCategory()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT fld_ID [ID], ");
            sb.Append("fld_Name [TestCategory] ");
            sb.Append("FROM tblPickList ");
            sb.Append("WHERE fld_Category = 'PRODUCT_TEST_CATEGORY'");
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        /// <summary>
        /// Unlike the other pick lists, this one returns fld_Code rather than fld_Name as the
        /// displayed Zone value.
        /// </summary>
        public DataTable LoadClientZone()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT fld_Id [ID], ");
            sb.Append("fld_Code [Zone] ");
            sb.Append("FROM tblPickList ");
            sb.Append("WHERE fld_Category = 'CLIENT_LOCATION_ZONE'");
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        /// <summary>
        /// GetDivisionLevel, GetDepartmentLevel and GetClassLevel filter tblHierarchy on the text
        /// in fld_Level. Each returns the id and name of the nodes at one level.
        /// </summary>
        public DataTable GetDivisionLevel()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT fld_Id [ID], ");
            sb.Append("fld_Name [Division] ");
            sb.Append("FROM tblHierarchy ");
            sb.Append("WHERE fld_Level = 'Division'");
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        public DataTable GetDepartmentLevel()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT fld_Id [ID], ");
            sb.Append("fld_Name [Department] ");
            sb.Append("FROM tblHierarchy ");
            sb.Append("WHERE fld_Level = 'Department'");
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        public DataTable GetClassLevel()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT fld_Id [ID], ");
            sb.Append("fld_Name [Class] ");
            sb.Append("FROM tblHierarchy ");
            sb.Append("WHERE fld_Level = 'Class'");
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        /// <summary>
        /// Returns one row per tblHierarchyRelation row, together with that row's parent id. The
        /// left join keeps relations that have no matching tblHierarchy row, leaving their code,
        /// name and id columns null. Columns keep their database names, unlike the aliased pick
        /// lists.
        /// </summary>
        public DataTable GetAllHierarchies()
        {
            #region DB String
            string strSql = "SELECT H.fld_code, H.fld_name, H.fld_Id, HR.fld_Hierarchy_Id, HR.fld_Parent_Id FROM tblHierarchyRelation HR LEFT JOIN tblHierarchy H ON H.fld_Id = HR.fld_Hierarchy_Id";
            #endregion
            return _dbAccessClass.DBDataset(strSql).Tables[0];
        }
        /// <summary>
        /// One row per product-to-hierarchy link. The left join keeps links whose product id
        /// matches no tblProduct row, leaving that row's name and id null.
        /// </summary>
        public DataTable GetProductHierarchy()
        {
            #region DB String
            string strSql = "SELECT P.fld_name, P.fld_Id, PH.fld_ProductId, PH.fld_HierarchyId FROM tblProductHierarchy PH LEFT JOIN tblProduct P ON P.fld_Id = PH.fld_ProductId";
            #endregion
            return _dbAccessClass.DBDataset(strSql).Tables[0];
        }
        /// <summary>
        /// Joins through tblProduct.fld_DefinitionId, so a product with no linked definition, or an
        /// unknown prodId, gives an empty table. Because prodId is an int, its text is only digits
        /// with an optional minus sign.
        /// </summary>
        public DataTable GetProductDefinition(int prodId)
        {
            #region DB String
            string strSql = "SELECT D.fld_Id AS [ID], D.fld_definition AS [Definition], D.fld_reference AS [Reference], D.fld_comment AS [Comment] "
                + "FROM tblDefinition D INNER JOIN tblProduct P ON P.fld_DefinitionId = D.fld_Id WHERE P.fld_Id = " + prodId;
            #endregion
            return _dbAccessClass.DBDataset(strSql).Tables[0];
        }
        /// <summary>
        /// Same shape as GetProductDefinition, but it follows the product's fld_SpecificatioId
        /// column to tblSpecification. A missing link gives an empty table.
        /// </summary>
        public DataTable GetProductSpecification(int prodId)
        {
            #region DB String
            string strSql = "SELECT S.fld_Id AS [ID], S.fld_value AS [Value], S.fld_unit AS [Unit], S.fld_source AS [Source], S.fld_comment AS [Comment] "
                + "FROM tblSpecification S INNER JOIN tblProduct P ON P.fld_SpecificatioId = S.fld_Id WHERE P.fld_Id = " + prodId;
            #endregion
            return _dbAccessClass.DBDataset(strSql).Tables[0];
        }
        /// <summary>
        /// Follows the product's fld_LocationId to tblLocation, returning the location's first
        /// address line as ADDRESS.
        /// </summary>
        public DataTable GetProductLocation(int prodId)
        {
            #region DB String
            string strSql = "SELECT L.fld_Id AS [ID], L.fld_description AS [DESCRIPTION], L.fld_name AS [NAME], L.fld_code AS [CODE], L.fld_address1 AS [ADDRESS] "
                + "FROM tblLocation L INNER JOIN tblProduct P ON P.fld_LocationId = L.fld_Id WHERE P.fld_Id = " + prodId;
            #endregion
            return _dbAccessClass.DBDataset(strSql).Tables[0];
        }
        /// <summary>
        /// Lists users by id and first name only. Two users with the same first name still appear
        /// as separate rows because their ids differ.
        /// </summary>
        public DataTable GetRequestor()
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT fld_User_ID [ID], ");
            sb.Append("fld_First_Name [Requestor] ");
            sb.Append("FROM tblUser ");
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        /// <summary>
        /// Email and telephone for one user id. An id with no user returns an empty table, and
        /// DISTINCT folds duplicate rows into one.
        /// </summary>
        public DataTable GetRequestorDetails(int userId)
        {
            StringBuilder sb = new StringBuilder();
            #region DB String
            sb.Append("SELECT DISTINCT ContEmail [Email], ContTelephone [Telephone] ");
            sb.Append("FROM tblUser ");
            sb.Append("WHERE fld_User_ID = " + userId);
            #endregion
            return _dbAccessClass.DBDataset(sb.ToString().Trim()).Tables[0];
        }
        /// <summary>
        ///  Create Request by Due Date, where the first 2 digits are the DAY of the DueDate and the
        ///  remaining digits are the counter found in the Admin table.
        /// </summary>
        /// <param name="duedate"></param>
        /// <returns></returns>
        public string GenerateRequestNumber(string duedate)
        {
            // Takes the two characters at index 8 as the day, so the text must have at least ten
            // characters with the day in that place, as a year-month-day form with a four-digit
            // year does. A shorter string throws ArgumentOutOfRangeException.
            string dueDay = duedate.Substring(8, 2);
            // the counter is raised and read in one transaction, so that no two requests get the same number
            string sqlstr = "BEGIN TRANSACTION; UPDATE tblAdmin SET fld_Value = fld_Value + 1 WHERE fld_Code = 'REQUEST_NUMBER'; "
                + "SELECT CAST(fld_Value AS int) - 1 FROM tblAdmin WHERE fld_Code = 'REQUEST_NUMBER'; COMMIT";
            // The SELECT subtracts one after the increment, so the number handed out is the value
            // the counter held before this call. For example, a stored 500 becomes 501 and 500 is
            // returned.
            int counter = Convert.ToInt32(_dbAccessClass.DBGetValue(sqlstr));
            // Joined without padding: day "14" with counter 500 gives "14500". The length grows
            // with the counter, and the day is always the first two characters.
            string requestno = dueDay + counter;
            return requestno;

        }
        /// <summary>
        /// Returns the fld_Request_ID of the tblRequest_Detail row whose fld_Item_Id equals itemID.
        /// The result when no row matches depends on what DBGetValue hands to Convert.ToInt32.
        /// </summary>
        public int GetID(int itemID)
        {
            String strSql = "SELECT fld_Request_ID FROM tblRequest_Detail WHERE fld_Item_Id = " + itemID;
            return Convert.ToInt32(_dbAccessClass.DBGetValue(strSql));
        }
        #endregion
    }
}
