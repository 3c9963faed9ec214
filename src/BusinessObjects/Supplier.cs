/*
 * Carries one supplier as private fields behind plain get/set properties, with no check in any
 * setter. UpdateInsertRetrieveRecord reads every property and appends it, after the procedure
 * name, to a local StringBuilder, picking the DatabaseAccessClass helper by kind: the numeric one
 * for int and double, the string one for strings, and DBValidateOtherInput for chars and for dates
 * already turned into text. Properties should be set before the call, because the builder reads
 * them at that moment.
 */
using System;
using System.Text;

using Products.DataLayer;

namespace Products.BusinessObjects
{
    public class Supplier
    {
        #region Private Variables
        /// <summary>
        /// Sent first, through the numeric helper, directly after the procedure name.
        /// </summary>
        private int _id;
        private string _code;
        private string _name;
        /// <summary>
        /// Address_1 to Address_3, Suburb, City, PostalCode and Country are declared and appended
        /// in exactly this order.
        /// </summary>
        private string _address_1;
        private string _address_2;
        private string _address_3;
        private string _suburb;
        private string _city;
        private string _postalCode;
        private string _country;
        private string _teleCode;
        private string _telephone;
        private string _fax;
        /// <summary>
        /// Char fields such as this one hold '\0' until set, and that value is what the builder
        /// passes on; the same holds for Lab, Listed, OrderRequired, AccountOnHold, CompanyType,
        /// InvoiceableC and Flag.
        /// </summary>
        private char _active;
        private string _tax;
        private char _lab;
        /// <summary>
        /// The Fin fields repeat the address and contact set, but FinCountry comes before
        /// FinPostalCode, the reverse of Country and PostalCode in the main set, both here and in
        /// the builder.
        /// </summary>
        private string _finAddress_1;
        private string _finAddress_2;
        private string _finAddress_3;
        private string _finSuburb;
        private string _finCity;
        private string _finCountry;
        private string _finPostalCode;
        private string _finTelephone;
        private string _finFax;
        /// <summary>
        /// Pricing, VatPercentage and Id are the only numeric fields; each is 0 until set and goes
        /// through the numeric helper.
        /// </summary>
        private int _pricing;
        private char _listed;
        private char _orderRequired;
        /// <summary>
        /// ReportCode through AccountTemp are plain strings and go through the string helper in
        /// this same order.
        /// </summary>
        private string _reportCode;
        private string _zone;
        private string _payment;
        private string _registration;
        private string _salesCode;
        /// <summary>
        /// CreditLimit and ClientDiscount are kept as strings, so they use the string helper and no
        /// parsing or range check happens here.
        /// </summary>
        private string _creditLimit;
        private string _remark;
        private string _accountTemp;
        private double _vatPercentage;
        private string _clientDiscount;
        private string _taldarenRecord;
        /// <summary>
        /// IndustryType, ServiceType, PaymentType and Listing are free text; no list of allowed
        /// values is checked here.
        /// </summary>
        private string _industryType;
        private string _serviceType;
        private string _paymentType;
        private string _listing;
        private string _createdBy;
        private string _modifiedBy;
        /// <summary>
        /// An unset DateTime holds DateTime.MinValue, which the builder formats as 01/01/0001.
        /// </summary>
        private DateTime _dateCreated;
        private DateTime _modifiedDate;
        private char _accountOnHold;
        private char _companyType;
        private char _invoiceableC;
        /// <summary>
        /// Area and Website are appended after the three char values AccountOnHold, CompanyType and
        /// InvoiceableC.
        /// </summary>
        private string _area;
        private string _website;
        private char _flag;
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);
        #endregion

        #region Properties
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Address_1
        {
            get { return _address_1; }
            set { _address_1 = value; }
        }
        public string Address_2
        {
            get { return _address_2; }
            set { _address_2 = value; }
        }
        public string Address_3
        {
            get { return _address_3; }
            set { _address_3 = value; }
        }
        public string Suburb
        {
            get { return _suburb; }
            set { _suburb = value; }
        }
        public string City
        {
            get { return _city; }
            set { _city = value; }
        }
        public string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }
        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }
        public string TeleCode
        {
            get { return _teleCode; }
            set { _teleCode = value; }
        }
        public string Telephone
        {
            get { return _telephone; }
            set { _telephone = value; }
        }
        public string Fax
        {
            get { return _fax; }
            set { _fax = value; }
        }
        public char Active
        {
            get { return _active; }
            set { _active = value; }
        }
        public string Tax
        {
            get { return _tax; }
            set { _tax = value; }
        }
        public char Lab
        {
            get { return _lab; }
            set { _lab = value; }
        }
        public string FinAddress_1
        {
            get { return _finAddress_1; }
            set { _finAddress_1 = value; }
        }
        public string FinAddress_2
        {
            get { return _finAddress_2; }
            set { _finAddress_2 = value; }
        }
        public string FinAddress_3
        {
            get { return _finAddress_3; }
            set { _finAddress_3 = value; }
        }
        public string FinSuburb
        {
            get { return _finSuburb; }
            set { _finSuburb = value; }
        }
        public string FinCity
        {
            get { return _finCity; }
            set { _finCity = value; }
        }
        public string FinCountry
        {
            get { return _finCountry; }
            set { _finCountry = value; }
        }
        public string FinPostalCode
        {
            get { return _finPostalCode; }
            set { _finPostalCode = value; }
        }
        public string FinTelephone
        {
            get { return _finTelephone; }
            set { _finTelephone = value; }
        }
        public string FinFax
        {
            get { return _finFax; }
            set { _finFax = value; }
        }
        public int Pricing
        {
            get { return _pricing; }
            set { _pricing = value; }
        }
        public char Listed
        {
            get { return _listed; }
            set { _listed = value; }
        }
        public char OrderRequired
        {
            get { return _orderRequired; }
            set { _orderRequired = value; }
        }
        public string ReportCode
        {
            get { return _reportCode; }
            set { _reportCode = value; }
        }
        public string Zone
        {
            get { return _zone; }
            set { _zone = value; }
        }
        public string Payment
        {
            get { return _payment; }
            set { _payment = value; }
        }
        public string Registration
        {
            get { return _registration; }
            set { _registration = value; }
        }
        public string SalesCode
        {
            get { return _salesCode; }
            set { _salesCode = value; }
        }
        public string CreditLimit
        {
            get { return _creditLimit; }
            set { _creditLimit = value; }
        }
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        public string AccountTemp
        {
            get { return _accountTemp; }
            set { _accountTemp = value; }
        }
        /// <summary>
        /// The setter stores any double unchanged; no range is enforced here.
        /// </summary>
        public double VatPercentage
        {
            get { return _vatPercentage; }
            set { _vatPercentage = value; }
        }
        public string ClientDiscount
        {
            get { return _clientDiscount; }
            set { _clientDiscount = value; }
        }
        public string TALDARENRecord
        {
            get { return _taldarenRecord; }
            set { _taldarenRecord = value; }
        }
        public string IndustryType
        {
            get { return _industryType; }
            set { _industryType = value; }
        }
        public string ServiceType
        {
            get { return _serviceType; }
            set { _serviceType = value; }
        }
        public string PaymentType
        {
            get { return _paymentType; }
            set { _paymentType = value; }
        }
        public string Listing
        {
            get { return _listing; }
            set { _listing = value; }
        }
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
        /// <summary>
        /// Passed on as day-first text, not as a DateTime.
        /// </summary>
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
        public char AccountOnHold
        {
            get { return _accountOnHold; }
            set { _accountOnHold = value; }
        }
        public char CompanyType
        {
            get { return _companyType; }
            set { _companyType = value; }
        }
        public char InvoiceableC
        {
            get { return _invoiceableC; }
            set { _invoiceableC = value; }
        }
        public string Area
        {
            get { return _area; }
            set { _area = value; }
        }
        public string Website
        {
            get { return _website; }
            set { _website = value; }
        }
        public char Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Appends 53 values, one per property, in the same order as the field declarations; a new
        /// field has to be added to both places to keep them aligned.
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            // Only the procedure name and the helper return values are appended, so any spacing or
            // commas between the parts come solely from what the helpers return.
            System.Text.StringBuilder sqlQry = new System.Text.StringBuilder();
            sqlQry.Append("sp_UIR_Suppliers");
            sqlQry.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Code));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Name));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Address_1));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Address_2));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Address_3));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Suburb));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(City));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(PostalCode));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Country));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(TeleCode));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Telephone));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Fax));
            // Active is a char, so it goes through DBValidateOtherInput rather than the string
            // helper.
            sqlQry.Append(DatabaseAccessClass.DBValidateOtherInput(Active));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Tax));
            sqlQry.Append(DatabaseAccessClass.DBValidateOtherInput(Lab));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(FinAddress_1));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(FinAddress_2));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(FinAddress_3));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(FinSuburb));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(FinCity));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(FinCountry));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(FinPostalCode));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(FinTelephone));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(FinFax));
            // Pricing is an int and shares the numeric helper with Id.
            sqlQry.Append(DatabaseAccessClass.DBValidateNumericInput(Pricing));
            sqlQry.Append(DatabaseAccessClass.DBValidateOtherInput(Listed));
            sqlQry.Append(DatabaseAccessClass.DBValidateOtherInput(OrderRequired));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(ReportCode));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Zone));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Payment));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Registration));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(SalesCode));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(CreditLimit));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Remark));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(AccountTemp));
            // VatPercentage is the one double sent; it uses the same numeric helper as the int
            // values.
            sqlQry.Append(DatabaseAccessClass.DBValidateNumericInput(VatPercentage));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(ClientDiscount));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(TALDARENRecord));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(IndustryType));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(ServiceType));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(PaymentType));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Listing));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(CreatedBy));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(ModifiedBy));
            // Dates become dd/MM/yyyy text before the helper sees them. Because '/' in a custom
            // format is the current culture's date separator, a culture using '-' or '.' changes
            // these strings.
            sqlQry.Append(DatabaseAccessClass.DBValidateOtherInput(DateCreated.ToString("dd/MM/yyyy")));
            sqlQry.Append(DatabaseAccessClass.DBValidateOtherInput(ModifiedDate.ToString("dd/MM/yyyy")));
            sqlQry.Append(DatabaseAccessClass.DBValidateOtherInput(AccountOnHold));
            sqlQry.Append(DatabaseAccessClass.DBValidateOtherInput(CompanyType));
            sqlQry.Append(DatabaseAccessClass.DBValidateOtherInput(InvoiceableC));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Area));
            sqlQry.Append(DatabaseAccessClass.DBValidateStringInput(Website));
            sqlQry.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));
        }

        #endregion
    }
}
