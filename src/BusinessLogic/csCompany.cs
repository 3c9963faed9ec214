using System;
using System.Linq;
using Products.DataLayer;
using System.Data;
using System.Globalization;

namespace Products.BusinessLogic
{
    /// <summary>
    /// Each instance owns its own DatabaseAccessClass. The audit values (CreatedBy, ModifiedBy,
    /// DateCreated, DateModified) have no setters, so they change only when a row is read back or
    /// the fields are reset.
    /// </summary>
    public class csCompany
    {
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);

        private int _id;
        /// <summary>
        /// Same convention as the tax rate: values of 0 or below go out as NULL, and an empty
        /// column comes back as 0.
        /// </summary>
        private int _pricing;
        private string _name;
        private string _companyCode;
        private string _companyRegNo;
        private string _address1;
        private string _address2;
        private string _address3;
        private string _phone;
        private string _fax;
        private string _city;
        private string _post;
        private string _suburb;
        private string _country;
	    private string _finAdd1;
        private string _finAdd2;
        private string _finAdd3;
        private string _finPhone;
        private string _finFax;
        private string _finCity;
        private string _finPost;
        private string _finSuburb;
        private string _finCountry;
	    private string _tax;
        private string _report;
        private string _zone;
        private string _payment;
        private string _createdBy;
        private string _modifiedBy;
        private string _salesCode;
        /// <summary>
        /// Starts as an empty string rather than null, so the user argument passed to
        /// DBFormatString is defined before CurrentUser is set. ResetFields does not touch it, so
        /// the user survives every reload.
        /// </summary>
        private string _user="";

        private bool _isLab;
        private bool _isActive;
        private bool _isListed;
        private bool _orderRequired;

        /// <summary>
        /// Sent to the database as NULL when 0 or negative, and read back as 0 when the column is
        /// empty, so 0 means no rate on both sides.
        /// </summary>
        private double _taxPercent;

        /// <summary>
        /// Neither date is cleared by ResetFields; both are overwritten only in GetDetails, which
        /// substitutes the current time when the column is empty.
        /// </summary>
        private DateTime _dateModified;
        private DateTime _dateCreated;

        public int Id
        {
            get 
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string Name
        {
            get 
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string CompanyCode
        {
            get 
            {
                return _companyCode;
            }
            set
            {
                _companyCode = value;
            }
        }

        public string CompanyRegNo
        {
            get 
            {
                return _companyRegNo;
            }
            set
            {
                _companyRegNo = value;
            }
        }

        public string Address1
        {
            get 
            {
                return _address1;
            }
            set
            {
                _address1 = value;
            }
        }

        public string Address2
        {
            get
            {
                return _address2;
            }
            set
            {
                _address2 = value;
            }
        }

        public string Address3
        {
            get
            {
                return _address3;
            }
            set
            {
                _address3 = value;
            }
        }

        public string Phone
        {
            get 
            {
                return _phone;
            }
            set
            {
                _phone = value;
            }
        }

        public string Fax
        {
            get 
            {
                return _fax;
            }
            set
            {
                _fax = value;
            }
        }

        public string City
        {
            get 
            {
                return _city;
            }
            set
            {
                _city = value;
            }
        }

        public string Post
        {
            get 
            {
                return _post;
            }
            set
            {
                _post = value;
            }
        }

        public string Suburb
        {
            get 
            {
                return _suburb;
            }
            set
            {
                _suburb = value;
            }
        }

        public string Country
        {
            get 
            {
                return _country;
            }
            set
            {
                _country = value;
            }
        }

        public string FinAdd1
        {
            get
            {
                return _finAdd1;
            }
            set
            {
                _finAdd1 = value;
            }
        }

        public string FinAdd2
        {
            get
            {
                return _finAdd2;
            }
            set
            {
                _finAdd2 = value;
            }
        }

        public string FinAdd3
        {
            get
            {
                return _finAdd3;
            }
            set
            {
                _finAdd3 = value;
            }
        }

        public string FinPhone
        {
            get 
            {
                return _finPhone;
            }
            set
            {
                _finPhone = value;
            }
        }

        public string FinFax
        {
            get 
            {
                return _finFax;
            }
            set
            {
                _finFax = value;
            }
        }

        public string FinCity
        {
            get 
            {
                return _finCity;
            }
            set
            {
                _finCity = value;
            }
        }

        public string FinPost
        {
            get 
            {
                return _finPost;
            }
            set
            {
                _finPost = value;
            }
        }

        public string FinSuburb
        {
            get 
            {
                return _finSuburb;
            }
            set
            {
                _finSuburb = value;
            }
        }

        public string FinCountry
        {
            get 
            {
                return _finCountry;
            }
            set
            {
                _finCountry = value;
            }
        }

        public string Tax
        {
            get
            {
                return _tax;
            }
            set
            {
                _tax = value;
            }
        }

        public string Report
        {
            get
            {
                return _report;
            }
            set
            {
                _report = value;
            }
        }

        public int Pricing
        {
            get
            {
                return _pricing;
            }
            set
            {
                _pricing = value;
            }
        }

        public bool IsLab
        {
            get 
            {
                return _isLab;
            }
            set
            {
                _isLab = value;
            }
        }

        public bool IsActive
        {
            get 
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
            }
        }

        public bool IsListed
        {
            get
            {
                return _isListed;
            }
            set
            {
                _isListed = value;
            }
        }

        public bool OrderRequired
        {
            get
            {
                return _orderRequired;
            }
            set
            {
                _orderRequired = value;
            }
        }

        public string Zone
        {
            get 
            {
                return _zone;
            }
            set
            {
                _zone = value;
            }
        }

        public string Payment
        {
            get 
            {
                return _payment;
            }
            set
            {
                _payment = value;
            }
        }

        public string SalesCode
        {
            get 
            {
                return _salesCode;
            }
            set
            {
                _salesCode = value;
            }
        }

        /// <summary>
        /// Passed as the user argument of every call built by BuildSqlString, including reads and
        /// listings, not only saves.
        /// </summary>
        public string CurrentUser
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        public double TaxPercent
        {
            get 
            {
                return _taxPercent;
            }
            set
            {
                _taxPercent = value;
            }
        }

        /// <summary>
        /// Read-only from outside; filled only from fld_CreatedBy in GetDetails and blanked by
        /// ResetFields.
        /// </summary>
        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
        }

        public string ModifiedBy
        {
            get
            {
                return _modifiedBy;
            }
        }

        public DateTime DateCreated
        {
            get
            {
                return _dateCreated;
            }
        }

        public DateTime DateModified
        {
            get
            {
                return _dateModified;
            }
        }

        public csCompany()
        {
        }

        /// <summary>
        /// Copies all editable values at once without touching the database, the audit fields or
        /// CurrentUser. Because it is private, callers outside the class set the same values
        /// through the properties.
        /// </summary>
        private void Initialize(int id, int pricing, string name, string companyCode, string companyRegNo, string address1, string address2, string address3, string phone, string fax, string city, string post, string suburb, string country, string finAdd1, string finAdd2, string finAdd3, string finPhone, string finFax, string finCity, string finPost, string finSuburb, string finCountry, string tax, string report, string zone, string payment, string salesCode, bool isLab, bool isActive, bool isListed, bool orderRequired, double taxPercent)
        {
            _id = id;
            _pricing = pricing;
            _name = name;
            _companyCode = companyCode;
            _companyRegNo = companyRegNo;
            _address1 = address1;
            _address2 = address2;
            _address3 = address3;
            _phone = phone;
            _fax = fax;
            _city = city;
            _post = post;
            _suburb = suburb;
            _country = country;
            _finAdd1 = finAdd1;
            _finAdd2 = finAdd2;
            _finAdd3 = finAdd3;
            _finPhone = finPhone;
            _finFax = finFax;
            _finCity = finCity;
            _finPost = finPost;
            _finSuburb = finSuburb;
            _finCountry = finCountry;
            _tax = tax;
            _report = report;
            _zone = zone;
            _payment = payment;
            _salesCode = salesCode;
            _isLab = isLab;
            _isActive = isActive;
            _isListed = isListed;
            _orderRequired = orderRequired;
            _taxPercent = taxPercent;
        }

        /// <summary>
        /// Loads a company by id with transaction type R. ResetFields runs first so every other
        /// argument in the call is blank and only the id comes from the caller. If nothing matches,
        /// GetDetails clears the fields again, so Id drops back to 0 instead of keeping the
        /// requested value.
        /// </summary>
        public void InitializeByID(int id)
        {
            ResetFields();
            string transType = "R";
            _id = id;

            string sqlStr = BuildSqlString(transType);

            // The Select filter keeps only rows whose fld_Company_ID is above 0, so a row with id
            // 0 or below is treated as not found.
            DataRow[] rows = _db.DBDataset(sqlStr).Tables[0].Select("fld_Company_ID>0");

            GetDetails(rows);
        }

        /// <summary>
        /// Same flow as InitializeByID but with transaction type C, sending the code while the id
        /// is 0. A code that matches nothing leaves the object fully reset.
        /// </summary>
        public void InitializeByCode(string code)
        {
            ResetFields();
            string transType = "C";
            _companyCode = code;
            string sqlStr = BuildSqlString(transType);

            DataRow[] rows = _db.DBDataset(sqlStr).Tables[0].Select("fld_Company_ID>0");

            GetDetails(rows);
        }

        /// <summary>
        /// Builds the procedure call as plain text with positional arguments, so their order here
        /// must match the procedure's parameter list exactly; adding or moving a field means
        /// changing both. Strings pass through DBFormatString, numbers are written raw, and the
        /// transaction type is quoted by hand at the end. Example with Id 7, Pricing 0, TaxPercent
        /// 15.5 and IsLab true: the text starts "stp_UIR_Company 7," and carries NULL for pricing,
        /// 15.5 for the rate and 'Y' for the lab flag.
        /// </summary>
        private string BuildSqlString(string transType)
        {
            string outString;

            // The rate uses invariant culture because a culture with a comma decimal separator
            // would turn 15.5 into 15,5, which the comma-separated call would split into two
            // arguments. Boolean flags go out as the quoted letters 'Y' or 'N'.
            outString = "stp_UIR_Company " + _id + "," +
                        _db.DBFormatString(_name) + "," +
                        _db.DBFormatString(_companyCode) + "," +
                        _db.DBFormatString(_companyRegNo) + "," +
                        _db.DBFormatString(_address1) + "," +
                        _db.DBFormatString(_address2) + "," +
                        _db.DBFormatString(_address3) + "," +
                        _db.DBFormatString(_phone) + "," +
                        _db.DBFormatString(_fax) + "," +
                        _db.DBFormatString(_city) + "," +
                        _db.DBFormatString(_post) + "," +
                        _db.DBFormatString(_suburb) + "," +
                        _db.DBFormatString(_country) + "," +
                        _db.DBFormatString(_finAdd1) + "," +
                        _db.DBFormatString(_finAdd2) + "," +
                        _db.DBFormatString(_finAdd3) + "," +
                        _db.DBFormatString(_finPhone) + "," +
                        _db.DBFormatString(_finFax) + "," +
                        _db.DBFormatString(_finCity) + "," +
                        _db.DBFormatString(_finPost) + "," +
                        _db.DBFormatString(_finSuburb) + "," +
                        _db.DBFormatString(_finCountry) + "," +
                        _db.DBFormatString(_tax) + "," +
                        _db.DBFormatString(_report) + "," +
                        ((_pricing > 0) ? _pricing.ToString() : "NULL") + "," +
                        _db.DBFormatString(_zone) + "," +
                        _db.DBFormatString(_payment) + "," +
                        _db.DBFormatString(_salesCode) + "," +
                        ((_taxPercent > 0) ? _taxPercent.ToString(CultureInfo.InvariantCulture) : "NULL") + "," +
                        ((_isLab) ? "'Y'" : "'N'") + "," +
                        ((_isActive) ? "'Y'" : "'N'") + "," +
                        ((_isListed) ? "'Y'" : "'N'") + "," +
                        ((_orderRequired) ? "'Y'" : "'N'") + "," +
                        _db.DBFormatString(_user) + ",'" +
                        transType + "'";

            return outString;
        }

        /// <summary>
        /// Sets every editable and audit string to empty, numbers to 0 and flags to false, so the
        /// next BuildSqlString call carries blank values. CurrentUser and both dates are left as
        /// they are.
        /// </summary>
        private void ResetFields()
        {
            _id = 0;
            _pricing = 0;
            _name = "";
            _companyCode = "";
            _companyRegNo = "";
            _address1 = "";
            _address2 = "";
            _address3 = "";
            _phone = "";
            _fax = "";
            _city = "";
            _post = "";
            _suburb = "";
            _country = "";
            _finAdd1 = "";
            _finAdd2 = "";
            _finAdd3 = "";
            _finPhone = "";
            _finFax = "";
            _finCity = "";
            _finPost = "";
            _finSuburb = "";
            _finCountry = "";
            _tax = "";
            _report = "";
            _zone = "";
            _payment = "";
            _salesCode = "";
            _createdBy = "";
            _modifiedBy = "";
            _isLab = false;
            _isActive = false;
            _isListed = false;
            _orderRequired = false;
            _taxPercent = 0.0;
        }

        /// <summary>
        /// Copies result rows into the fields, trimming every column value. Each row in the array
        /// is copied in turn, so with several rows the last one wins. An empty array resets the
        /// object instead.
        /// </summary>
        private void GetDetails(DataRow[] rows)
        {
            if (rows.Length > 0)
            {
                foreach (DataRow row in rows)
                {
                    // Unlike pricing and the rate, the id has no empty check, so the column must
                    // hold a number or Convert.ToInt32 throws.
                    _id = Convert.ToInt32(row["fld_Company_ID"].ToString().Trim());
                    _pricing = (row["fld_Pricing"].ToString().Trim().Length > 0) ? Convert.ToInt32(row["fld_Pricing"].ToString().Trim()) : 0;
                    _companyCode = row["fld_Company_Code"].ToString().Trim();
                    _name = row["fld_Company_Name"].ToString().Trim();
                    _companyRegNo = row["fld_Registration"].ToString().Trim();
                    _address1 = row["fld_Address_1"].ToString().Trim();
                    _address2 = row["fld_Address_2"].ToString().Trim();
                    _address3 = row["fld_Address_3"].ToString().Trim();
                    _phone = row["fld_Telephone"].ToString().Trim();
                    _fax = row["fld_Fax"].ToString().Trim();
                    _city = row["fld_City"].ToString().Trim();
                    _post = row["fld_Postal_Code"].ToString().Trim();
                    _suburb = row["fld_Suburb"].ToString().Trim();
                    _country = row["fld_Country"].ToString().Trim();
                    _finAdd1 = row["fld_FinAddress1"].ToString().Trim();
                    _finAdd2 = row["fld_FinAddress2"].ToString().Trim();
                    _finAdd3 = row["fld_FinAddress3"].ToString().Trim();
                    _finPhone = row["fld_FinTelephone"].ToString().Trim();
                    _finFax = row["fld_FinFax"].ToString().Trim();
                    _finCity = row["fld_FinCity"].ToString().Trim();
                    _finPost = row["fld_FinPostCode"].ToString().Trim();
                    _finSuburb = row["fld_FinSuburb"].ToString().Trim();
                    _finCountry = row["fld_FinCountry"].ToString().Trim();
                    _tax = row["fld_Tax"].ToString().Trim();
                    _report = row["fld_ReportCode"].ToString().Trim();
                    _zone = row["fld_Zone"].ToString().Trim();
                    _payment = row["fld_Payment"].ToString().Trim();
                    _salesCode = row["fld_SalesCode"].ToString().Trim();
                    _createdBy = row["fld_CreatedBy"].ToString().Trim();
                    _modifiedBy = row["fld_ModifiedBy"].ToString().Trim();
                    // A non-empty value is parsed with Convert.ToDateTime in the current culture;
                    // an empty one becomes the time of loading.
                    _dateCreated = (row["fld_DateCreated"].ToString().Trim() != "") ? Convert.ToDateTime(row["fld_DateCreated"].ToString().Trim()) : DateTime.Now;
                    _dateModified = (row["fld_ModifiedDate"].ToString().Trim() != "") ? Convert.ToDateTime(row["fld_ModifiedDate"].ToString().Trim()) : DateTime.Now;
                    // Each flag is true only for an exact Y after trimming; any other text,
                    // including y or an empty value, reads as false.
                    _isLab = (row["fld_Is_Lab"].ToString().Trim() == "Y");
                    _isActive = (row["fld_Active"].ToString().Trim() == "Y");
                    _isListed = (row["fld_IsListed"].ToString().Trim() == "Y");
                    _orderRequired = (row["fld_OrderRequired"].ToString().Trim() == "Y");
                    _taxPercent = (row["fld_VatPercent"].ToString().Trim() != "") ? Convert.ToDouble(row["fld_VatPercent"].ToString().Trim()) : 0.00;
                }
            }
            else
                ResetFields();
        }

        /// <summary>
        /// Returns the whole first table from transaction type A. Because ResetFields runs first,
        /// any company already loaded in this object is cleared, Id included, so a later
        /// UpdateOrInsert would insert rather than update.
        /// </summary>
        public DataTable GetAllCompanies()
        {
            string transType = "A";
            ResetFields();

            string sqlStr = BuildSqlString(transType);

            return _db.DBDataset(sqlStr).Tables[0];

        }

        /// <summary>
        /// Looks the id up with a direct query on tblCompany instead of the stored procedure. A
        /// null or empty result gives 0, which UpdateOrInsert reads as the code not being in use.
        /// </summary>
        public int GetCompanyIdFromCode(string companyCode)
        {
            string result = _db.DBGetValue("SELECT fld_Company_ID FROM tblCompany WHERE fld_Company_Code =" + _db.DBFormatString(companyCode));
            return string.IsNullOrEmpty(result) ? 0 : Convert.ToInt32(result);
        }

        /// <summary>
        /// Saves the object: an Id above 0 means update (U), otherwise insert (I). The call text is
        /// built before the duplicate check and is not rebuilt, so on insert it carries Id 0.
        /// Returns SUCCESS or a message string rather than throwing, so callers must compare the
        /// text.
        /// </summary>
        public string UpdateOrInsert()
        {
            string transType = (_id > 0) ? "U" : "I";
            string sqlStr = BuildSqlString(transType);

            if (transType == "I")
            {
                // The insert runs only when no company already has this code; otherwise nothing is
                // written and the message is returned.
                if (GetCompanyIdFromCode(_companyCode) == 0)
                {
                    _db.DBInsert(sqlStr);
                    // The new id is found by reading the code back, which puts the object into
                    // update mode for its next save. This relies on codes being unique, which the
                    // check above keeps for inserts.
                    _id = GetCompanyIdFromCode(_companyCode);
                    return "SUCCESS";
                }
                else
                    return "The company code that you are trying to use is already being taken.";
            }
            else
            {
                // Updates run without the code lookup that inserts use.
                _db.DBInsert(sqlStr);
                return "SUCCESS";
            }
        }
    }
}
