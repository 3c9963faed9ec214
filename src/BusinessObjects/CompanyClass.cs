/*
 * Holds one company record in memory and moves it to and from the database through a
 * DatabaseAccessClass instance, building each SQL command as text. Two parallel stores exist:
 * private fields, written only by Initialize and read by BuildSqlString, and public
 * auto-properties, which the loaders fill and UpdateInsertRetrieveRecord reads. Callers set
 * CompanyId before InitializeById or GetCompanyFromDb, since both use it to pick the row. Callers
 * also set the properties, User and Flag before UpdateInsertRetrieveRecord. GetAllCompanies and
 * LoadCountries return lookup tables without changing the object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Products.DataLayer;


namespace Products.BusinessObjects
{
    /// <summary>
    /// Neither a load nor a save copies values between the fields and the properties, so the two
    /// can disagree unless Initialize was the last writer.
    /// </summary>
    public class CompanyClass
    {

        #region Class Variables

        /// <summary>
        /// Each CompanyClass instance creates and keeps its own access object, and every query and
        /// command in the class goes through it.
        /// </summary>
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        /// <summary>
        /// These fields are read only by BuildSqlString and written only by Initialize, so
        /// properties set later or filled by a load never reach a command built from them.
        /// </summary>
        private int _companyId = 0;
        private string _companyCode = "";
        private string _user = "";
        private string _companyName = "";
        private string _addressLine1 = "";
        private string _addressLine2 = "";
        private string _addressLine3 = "";
        private string _suburb = "";
        private string _city = "";
        private string _country = "";
        private string _postalCode = "";
        private string _cellphone = "";
        private string _telephone = "";
        private string _fax = "";
        private string _tax = "";
        private string _finaddressLine1 = "";
        private string _finAddressLine2 = "";
        private string _finAddressLine3 = "";
        private string _finSuburb = "";
        private string _finCity = "";
        private string _finCountry = "";
        private string _finPostalCode = "";
        private string _finTelephone = "";
        private string _finFax = "";
        private string _area = "";
        private string _zone = "";
        private string _industryType = "";
        private string _serviceType = "";
        private string _paymentType = "";
        private string _listing = "";
        private string _createdBy = "";
        private string _modifiedBy = "";
        /// <summary>
        /// The two dates start at construction time and are not written or read by any method in
        /// the class.
        /// </summary>
        private DateTime _dateCreated = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;
        /// <summary>
        /// Uses the same 'Y'/'N' convention as the IsActive property.
        /// </summary>
        private char _isActive = 'N';

        #endregion

        #region Class Properties
        
        /// <summary>
        /// Auto-properties with their own storage, separate from the fields above; after the empty
        /// constructor the strings are null, CompanyId is 0 and the chars are '\0'.
        /// </summary>
        public int CompanyId { get; set; }
        public string CompanyCode { get; set; }
        public string CompanyName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string Suburb { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Telephone { get; set; }
        public string Fax { get; set; }
        public string Tax { get; set; }
        public string FinAddressLine1 { get; set; }
        public string FinAddressLine2 { get; set; }
        public string FinAddressLine3 { get; set; }
        public string FinSuburb { get; set; }
        public string FinCity { get; set; }
        public string FinCountry { get; set; }
        public string FinPostalCode { get; set; }
        public string FinTelephone { get; set; }
        public string FinFax { get; set; }
        public string Area { get; set; }
        public string Zone { get; set; }


        /// <summary>
        /// To check to see if company has an account.
        /// </summary>
        public bool IsCurrentClient { get; set; }

        /// <summary>
        /// Filled only by GetCompanyFromDb; InitializeById and Initialize leave this and the other
        /// classification properties below untouched.
        /// </summary>
        public string Website { get; set; }
        public string IndustryType { get; set; }
        public string ServiceType { get; set; }
        public string PaymentType { get; set; }
        public string Listing { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// 'Y' or 'N' when set by GetCompanyFromDb, which gives 'Y' only for an exact "Y" in
        /// fld_Active.
        /// </summary>
        public char IsActive { get; set; }
        /// <summary>
        /// True only when fld_IsTALDARENRecord holds exactly "Y" in the row read by
        /// GetCompanyFromDb.
        /// </summary>
        public bool IsTALDARENRecord { get; set; }

        /// <summary>
        /// The only property backed by a field; its value goes into the slot just before Flag in
        /// the stored-procedure call built by UpdateInsertRetrieveRecord.
        /// </summary>
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }
        /// <summary>
        /// Sent as the last argument of the save command, the slot where BuildSqlString puts its
        /// transaction type; the default is '\0' until a caller sets it.
        /// </summary>
        public char Flag { get; set; }

        #endregion

        #region Class Methods

        /// <summary>
        /// Leaves every property at its default, so callers load or assign values before saving.
        /// </summary>
        public CompanyClass()
        {
        }

        /// <summary>
        /// Copies each argument into both its field and its property, which makes this the only way
        /// to give BuildSqlString, and so InitializeById's read command, the values it sends.
        /// </summary>
        public void Initialize(int companyId, string code, string name, string address1,
                               string address2, string address3, string suburb, string fax, 
                               string finaddress1, string finaddress2, string finaddress3, 
                               string finTelephone, string finFax, string tax, string city, string postalCode, 
                               string country, string telephone, string finSuburb, 
                               string finPostalCode, string finCountry, string finCity, 
                               string createdBy, string modifiedBy, char isActive)
        {
            CompanyId = _companyId = companyId;
            CompanyCode = _companyCode = code;
            CompanyName = _companyName = name;
            AddressLine1 = _addressLine1 = address1;
            AddressLine2 = _addressLine2 = address2;
            AddressLine3 = _addressLine3 = address3;
            Suburb = _suburb = suburb;
            Fax = _fax = fax;
            FinAddressLine1 = _finaddressLine1 = finaddress1;
            FinAddressLine2 = _finAddressLine2 = finaddress2;
            FinAddressLine3 = _finAddressLine3 = finaddress3;
            FinTelephone = _finTelephone = finTelephone;
            FinFax = _finFax = finFax;
            Tax = _tax = tax;
            City = _city = city;
            PostalCode = _postalCode = postalCode;
            Country = _country = country;
            Telephone = _telephone = telephone;
            FinSuburb = _finSuburb = finSuburb;
            FinPostalCode = _finPostalCode = finPostalCode;
            FinCountry = _finCountry = finCountry;
            FinCity = _finCity = finCity;
            CreatedBy = _createdBy = createdBy;
            ModifiedBy = _modifiedBy = modifiedBy;
            IsActive = _isActive = isActive;
        }

        /// <summary>
        /// Function to Update or Insert company details into the Database
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {

            // Arguments are appended in the same order BuildSqlString uses, with User in the
            // creator slot and Flag in the transaction-type slot, so the two builders address the
            // same 24 procedure parameters.
            StringBuilder sqlCommand = new StringBuilder();

            sqlCommand.Append("sp_UIR_Suppliers ");
            // Only CompanyId goes through the numeric helper; the other values go through the
            // string or other helpers, whose output is appended as returned with no separator
            // added here.
            sqlCommand.Append(DatabaseAccessClass.DBValidateNumericInput(CompanyId));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(CompanyCode));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(CompanyName));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(AddressLine1));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(AddressLine2));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(AddressLine3));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(Suburb));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(City));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(PostalCode));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(Country));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(Telephone));
            sqlCommand.Append(DatabaseAccessClass.DBValidateOtherInput(Fax));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(Tax));
            sqlCommand.Append(DatabaseAccessClass.DBValidateOtherInput(FinAddressLine1));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(FinAddressLine2));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(FinAddressLine3));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(FinSuburb));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(FinCity));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(FinCountry));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(FinPostalCode));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(FinTelephone));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(FinFax));
            sqlCommand.Append(DatabaseAccessClass.DBValidateStringInput(User));
            sqlCommand.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));
            
            // Whatever Flag holds, the command is sent through DBInsert, and no result table is
            // read back.
            if(Flag.Equals('I'))
            {
                // Removes the last two characters of the assembled text and trims it before
                // execution; the procedure name keeps the builder long enough for Remove to
                // succeed.
                _dbAccessClass.DBInsert(sqlCommand.Remove(sqlCommand.Length - 2, 2).ToString().Trim());
            }
            else
                _dbAccessClass.DBInsert(sqlCommand.Remove(sqlCommand.Length - 2, 2).ToString().Trim());

        }

        /// <summary>
        /// Returns the first table of the result with eight display-named columns, highest company
        /// ID first; the object's own properties are not changed.
        /// </summary>
        public DataTable GetAllCompanies()
        {
            return _dbAccessClass.DBDataset("SELECT fld_Company_ID AS [ID]," +
                                            "fld_Company_Name AS [NAME]," +
                                            "fld_Address_1 AS [ADDRESS 1], " +
                                            "fld_Address_2 AS [ADDRESS 2], " +
                                            "fld_Address_3 AS [ADDRESS 3], " +
                                            "fld_Suburb AS [SUBURB], " +
                                            "fld_City AS [CITY], " +
                                            "fld_Telephone AS [TELEPHONE] " +
                                            "FROM tblCompany " +
                                            "ORDER BY fld_Company_ID DESC").Tables[0];
        }

        /// <summary>
        /// Sets CompanyId, runs the stored procedure in read mode and copies the returned row into
        /// the properties, so any earlier property values are overwritten when a row comes back.
        /// </summary>
        public void InitializeById(int id)
        {
            CompanyId = id;
            // "R" goes into the final parameter slot, which marks this call as a read.
            string transType = "R";
            // The remaining arguments come from the fields, so on an object built with the empty
            // constructor they carry the field initial values, empty strings, not the properties.
            string sqlComm = BuildSqlString(transType, "");

            DataTable dataTable = _dbAccessClass.DBDataset(sqlComm).Tables[0];

            GetDetails(dataTable);
        }

        /// <summary>
        /// CompanyId is written into the text as a bare number, each field is passed through
        /// DBFormatString and the pieces are joined with commas, ending with transType; for id 7
        /// the text starts "sp_UIR_Suppliers 7," followed by 23 formatted values.
        /// </summary>
        private string BuildSqlString(string transType, string guid)
        {
            string sqlComm = "sp_UIR_Suppliers " + CompanyId + "," +
                             _dbAccessClass.DBFormatString(_companyCode) + "," +
                             _dbAccessClass.DBFormatString(_companyName) + "," +
                             _dbAccessClass.DBFormatString(_addressLine1) + "," +
                             _dbAccessClass.DBFormatString(_addressLine2) + "," +
                             _dbAccessClass.DBFormatString(_addressLine3) + "," +
                             _dbAccessClass.DBFormatString(_suburb) + "," +
                             _dbAccessClass.DBFormatString(_city) + "," +
                             _dbAccessClass.DBFormatString(_postalCode) + "," +
                             _dbAccessClass.DBFormatString(_country) + "," +
                             _dbAccessClass.DBFormatString(_telephone) + "," +
                             _dbAccessClass.DBFormatString(_fax) + "," +
                             _dbAccessClass.DBFormatString(_tax) + "," +
                             _dbAccessClass.DBFormatString(_finaddressLine1) + "," +
                             _dbAccessClass.DBFormatString(_finAddressLine2) + "," +
                             _dbAccessClass.DBFormatString(_finAddressLine3) + "," +
                             _dbAccessClass.DBFormatString(_finSuburb) + "," +
                             _dbAccessClass.DBFormatString(_finCity) + "," +
                             _dbAccessClass.DBFormatString(_finCountry) + "," +
                             _dbAccessClass.DBFormatString(_finPostalCode) + "," +
                             _dbAccessClass.DBFormatString(_finTelephone) + "," +
                             _dbAccessClass.DBFormatString(_finFax) + "," +
                             _dbAccessClass.DBFormatString(_createdBy) + "," + 
                             _dbAccessClass.DBFormatString(transType);

            return sqlComm;
        }

        /// <summary>
        /// Copies named columns into the properties, trimming each; with several rows the loop
        /// overwrites on each pass, so the last row's values are kept.
        /// </summary>
        private void GetDetails(DataTable dt)
        {

           
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        CompanyCode = dr["fld_Company_Code"].ToString().Trim();
                        CompanyName = dr["fld_Company_Name"].ToString().Trim();
                        AddressLine1 = dr["fld_Address_1"].ToString().Trim();
                        AddressLine2 = dr["fld_Address_2"].ToString().Trim();
                        AddressLine3 = dr["fld_Address_3"].ToString().Trim();
                        Suburb = dr["fld_Suburb"].ToString().Trim();
                        City = dr["fld_City"].ToString().Trim();
                        PostalCode = dr["fld_Postal_Code"].ToString().Trim();
                        Country = dr["fld_Country"].ToString().Trim();
                        Telephone = dr["fld_Telephone"].ToString().Trim();
                        Fax = dr["fld_Fax"].ToString().Trim();
                        Tax = dr["fld_Tax"].ToString().Trim();
                        FinAddressLine1 = dr["fld_FinAddress1"].ToString().Trim();
                        FinAddressLine2 = dr["fld_FinAddress2"].ToString().Trim();
                        FinAddressLine3 = dr["fld_FinAddress3"].ToString().Trim();
                        FinSuburb = dr["fld_FinSuburb"].ToString().Trim();
                        FinCity = dr["fld_FinCity"].ToString().Trim();
                        FinCountry = dr["fld_FinCountry"].ToString().Trim();
                        FinPostalCode = dr["fld_FinPostCode"].ToString().Trim();
                        FinTelephone = dr["fld_FinTelephone"].ToString().Trim();
                        FinFax = dr["fld_FinFax"].ToString().Trim();
                        CreatedBy = dr["fld_CreatedBy"].ToString().Trim();
                        ModifiedBy = dr["fld_ModifiedBy"].ToString().Trim();
                        // Convert.ToDateTime on a string throws FormatException when the column is
                        // empty or not a date, which stops the copy part way through the row.
                        CreatedDate = Convert.ToDateTime(dr["fld_DateCreated"].ToString().Trim());
                        // Stored in a local only; ModifiedDate is not set by this method.
                        DateTime dateModified = Convert.ToDateTime(dr["fld_ModifiedDate"]);
                    }
                }
                else
                    ResetDetails();
        }

        /// <summary>
        /// Called by GetDetails when the read returns no rows.
        /// </summary>
        private void ResetDetails()
        {
        }

        /// <summary>
        /// Get company details from the database
        /// </summary>
        public void GetCompanyFromDb()
        {
            // The same CompanyId is written into the query text four times: the main filter and
            // three scalar subqueries.
            StringBuilder sqlComm = new StringBuilder();
            
            // The first two subqueries return the matching tblUser name for the creator and
            // modifier, exposed as the CreatedBy and ModifiedBy columns; they are NULL when no
            // user name matches.
            sqlComm.Append("SELECT *,(SELECT u.fld_user_Name FROM tblCompany [d] INNER JOIN ");
            sqlComm.Append("tblUser [u] ON d.fld_CreatedBy = u.fld_User_Name ");
            sqlComm.Append("WHERE d.fld_Company_ID = " + CompanyId + ") [CreatedBy], ");
            sqlComm.Append("(SELECT u.fld_user_Name FROM tblCompany [d] INNER JOIN tblUser [u] ON ");
            sqlComm.Append("d.fld_ModifiedBy = u.fld_User_Name WHERE d.fld_Company_ID = " + CompanyId + ") [ModifiedBy], ");
            // Account holds a company id from tblCompany_lab_Relation when at least one relation
            // row exists, otherwise NULL.
            sqlComm.Append("(SELECT top 1 fld_Company_Id FROM tblCompany_lab_Relation WHERE fld_Company_ID = " + CompanyId + ") [Account] " +
                " FROM tblCompany ");
            sqlComm.Append("WHERE fld_Company_ID = " + CompanyId);

            DataTable dataTable = _dbAccessClass.DBDataset(sqlComm.ToString().Trim()).Tables[0];

            

            // With no rows nothing is assigned, so the properties keep their earlier values; with
            // rows only the first is read.
            if (dataTable.Rows.Count > 0)
            {
                DateTime dateCreated = DateTime.Now, dateModified = DateTime.Now;
                bool isActive = false, isTALDARENRecord = false;
                // DateTime.TryParse sets the out value to DateTime.MinValue when parsing fails, so
                // an empty or bad date yields MinValue, not the current time set on the line
                // above.
                DateTime.TryParse(dataTable.Rows[0]["fld_DateCreated"].ToString(), out dateCreated);
                DateTime.TryParse(dataTable.Rows[0]["fld_ModifiedDate"].ToString(), out dateModified);
                // The comparison is exact and case-sensitive with no trimming, so "y" or "Y "
                // gives false; the bool is turned to "True" or "False" and parsed back, which
                // always succeeds.
                bool.TryParse((dataTable.Rows[0]["fld_Active"].ToString().Equals("Y") ? true : false).ToString(), out isActive);
                bool.TryParse((dataTable.Rows[0]["fld_IsTALDARENRecord"].ToString().Equals("Y") ? true : false).ToString(), out isTALDARENRecord);

                //gets all the information
                CompanyCode = dataTable.Rows[0]["fld_Company_Code"].ToString();
                // Unlike GetDetails, these values are copied without trimming, so any padding
                // stored in the columns is kept.
                CompanyName = dataTable.Rows[0]["fld_Company_Name"].ToString();
                AddressLine1 = dataTable.Rows[0]["fld_Address_1"].ToString();
                AddressLine2 = dataTable.Rows[0]["fld_Address_2"].ToString();
                AddressLine3 = dataTable.Rows[0]["fld_Address_3"].ToString();
                Suburb = dataTable.Rows[0]["fld_Suburb"].ToString();
                City = dataTable.Rows[0]["fld_City"].ToString();
                PostalCode = dataTable.Rows[0]["fld_Postal_Code"].ToString();
                Country = dataTable.Rows[0]["fld_Country"].ToString();
                Telephone = dataTable.Rows[0]["fld_Telephone"].ToString();
                Fax = dataTable.Rows[0]["fld_Fax"].ToString();
                Tax = dataTable.Rows[0]["fld_Tax"].ToString();
                FinAddressLine1 = dataTable.Rows[0]["fld_FinAddress1"].ToString();
                FinAddressLine2 = dataTable.Rows[0]["fld_FinAddress2"].ToString();
                FinAddressLine3 = dataTable.Rows[0]["fld_FinAddress3"].ToString();
                FinSuburb = dataTable.Rows[0]["fld_FinSuburb"].ToString();
                FinCity = dataTable.Rows[0]["fld_FinCity"].ToString();
                FinPostalCode = dataTable.Rows[0]["fld_FinPostCode"].ToString();
                FinCountry = dataTable.Rows[0]["fld_FinCountry"].ToString();
                FinTelephone = dataTable.Rows[0]["fld_FinTelephone"].ToString();
                FinFax = dataTable.Rows[0]["fld_FinFax"].ToString();
                Area = dataTable.Rows[0]["fld_Area"].ToString();
                Zone = dataTable.Rows[0]["fld_Zone"].ToString();
                // A NULL Account becomes an empty string, so IsCurrentClient is false; any related
                // company id makes it true.
                IsCurrentClient = dataTable.Rows[0]["Account"].ToString().Trim().Length > 0 ? true : false;
                Website = dataTable.Rows[0]["fld_Website"].ToString();
                IndustryType = dataTable.Rows[0]["fld_IndustryType"].ToString();
                ServiceType = dataTable.Rows[0]["fld_ServiceType"].ToString();
                PaymentType = dataTable.Rows[0]["fld_PaymentType"].ToString();
                Listing = dataTable.Rows[0]["fld_Listing"].ToString();
                // Takes the user-name columns from the subqueries rather than the raw
                // fld_CreatedBy and fld_ModifiedBy columns, so an unmatched creator or modifier
                // gives an empty string.
                CreatedBy = dataTable.Rows[0]["CreatedBy"].ToString();
                ModifiedBy = dataTable.Rows[0]["ModifiedBy"].ToString();
                CreatedDate = dateCreated;
                ModifiedDate = dateModified;
                // Converts back to the class's 'Y'/'N' char convention.
                IsActive = isActive ? 'Y' : 'N';
                IsTALDARENRecord = isTALDARENRecord;
            }
        }

        /// <summary>
        /// Get all existing countries in the database
        /// </summary>
        public DataTable LoadCountries()
        {
            // DISTINCT removes only rows where both id and name repeat, and with no ORDER BY the
            // row order is left to the database.
            StringBuilder sqlComm = new StringBuilder();

            sqlComm.Append("SELECT DISTINCT fld_id [ID], ");
            sqlComm.Append("fld_country_name [Country Name] ");
            sqlComm.Append("FROM tbl_Countries ");
            
            // Returns the first result table directly; the object's properties are not touched.
            return _dbAccessClass.DBDataset(sqlComm.ToString().Trim()).Tables[0];
        }

        
        #endregion
    }
}
