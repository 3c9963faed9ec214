/*
 * Holds one product's fields and moves them to and from the database through its own
 * DatabaseAccessClass instance. Writes and single-record reads both call the stp_UIR_Products
 * procedure. UpdateInsertRetrieveRecord sends the current property values plus a caller-supplied
 * flag. InitializeById sets Id, builds the same positional call with transaction type "R" and
 * copies the returned row back into the properties through GetDetails. The other methods run fixed
 * SELECT statements and return either the first DataTable for binding or one integer for a
 * product's supplier or hierarchy, which GetDetails does not fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Products.DataLayer;
using System.Data;

namespace Products.BusinessObjects
{
    public class Product
    {
        #region Member Variables

        /// <summary>
        /// Each Product creates its own access object, and every query in this class goes through
        /// it.
        /// </summary>
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);
        /// <summary>
        /// Convert.ToChar(0) gives the null character '\0', so a new product has no type code until
        /// Initialize, the Type setter or GetDetails supplies one such as 'P' or 'C'.
        /// </summary>
        private char _type = Convert.ToChar(0);
        private int _id = 0;
        private int _uniqueId = 0;
        private int _locationId = 0;
        private int _definitionId = 0;
        private int _specificationId = 0;
        private int _quantity = 0;
        private int _hierarchyId = 0;
        private int _supplierId = 0;
        private string _name = "";
        private string _description = "";
        private string _code = "";
        private string _user = "";
        /// <summary>
        /// Backs the Flag property only; UpdateInsertRetrieveRecord takes its flag as a parameter
        /// and does not read this field.
        /// </summary>
        private char _flag;
        /// <summary>
        /// Both dates are stamped with local time when the object is constructed; neither is sent
        /// by UpdateInsertRetrieveRecord or filled by GetDetails.
        /// </summary>
        private DateTime _dateCreated = DateTime.Now;
        private DateTime _modifiedDate = DateTime.Now;

        #endregion

        #region Public Members
        public int Id
        {
            get { return _id; }
            set { this._id = value; }
        }
        public int UniqueId
        {
            get { return _uniqueId; }
            set { this._uniqueId = value; }
        }
        public int HierarchyId
        {
            get { return _hierarchyId; }
            set { this._hierarchyId = value; }
        }
        public int SupplierId
        {
            get { return _supplierId; }
            set { this._supplierId = value; }
        }
        public string Name
        {
            get { return _name; }
            set { this._name = value; }
        }
        public string Description
        {
            get { return _description; }
            set { this._description = value; }
        }
        public string Code
        {
            get { return _code; }
            set { this._code = value; }
        }
        public int Quantity
        {
            get { return _quantity; }
            set { this._quantity = value; }
        }
        public char Type
        {
            get { return _type; }
            set { this._type = value; }
        }
        public int LocationId
        {
            get { return _locationId; }
            set { this._locationId = value; }
        }
        public int DefinitionId
        {
            get { return _definitionId; }
            set { this._definitionId = value; }
        }
        public int SpecificationId
        {
            get { return _specificationId; }
            set { this._specificationId = value; }
        }
        public DateTime DateCreated
        {
            get { return _dateCreated; }
            set { this._dateCreated = value; }
        }
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { this._modifiedDate = value; }
        }

        public string User
        {
            get { return _user; }
            set { this._user = value; }
        }

        public char Flag { get => _flag; set => _flag = value; }
        #endregion
        

        public Product()
        {

        }

        #region Constructor

        /// <summary>
        /// Sets every stored field except the two dates and Flag in one call. The argument order
        /// differs from the procedure's parameter order, so match arguments by name.
        /// </summary>
        public void Initialize(int id, int uniqueId, string name, string description, string code,int quantity, int locationId, int definitionId,int specificationId, string user, char type,int supplierId,int hierarchyId)
        {
            _id = id;
            _uniqueId = uniqueId;
            _name = name;
            _description = description;
            _code = code;
            _quantity = quantity;
            _locationId = locationId;
            _definitionId = definitionId;
            _specificationId = specificationId;
            _user = user;
            _type = type;
            _supplierId = supplierId;
            _hierarchyId = hierarchyId;
        }

        /// <summary>
        /// Builds a text call to stp_UIR_Products with 14 positional values: Id, Name, Code,
        /// UniqueId, Description, Quantity, Type, LocationId, DefinitionId, SpecificationId,
        /// HierarchyId, SupplierId, User and flag. That order has to stay in step with both the
        /// procedure and BuildSqlString. Strings, numbers and char values each go through their own
        /// formatting helper.
        /// </summary>
        public void UpdateInsertRetrieveRecord(char flag)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            strBuilder.Append("stp_UIR_Products ");
            strBuilder.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            strBuilder.Append(DatabaseAccessClass.DBValidateStringInput(Name));
            strBuilder.Append(DatabaseAccessClass.DBValidateStringInput(Code));
            strBuilder.Append(DatabaseAccessClass.DBValidateNumericInput(UniqueId));
            strBuilder.Append(DatabaseAccessClass.DBValidateStringInput(Description));
            strBuilder.Append(DatabaseAccessClass.DBValidateNumericInput(Quantity));
            strBuilder.Append(DatabaseAccessClass.DBValidateOtherInput(Type));
            strBuilder.Append(DatabaseAccessClass.DBValidateNumericInput(LocationId));
            strBuilder.Append(DatabaseAccessClass.DBValidateNumericInput(DefinitionId));
            strBuilder.Append(DatabaseAccessClass.DBValidateNumericInput(SpecificationId));
            strBuilder.Append(DatabaseAccessClass.DBValidateNumericInput(HierarchyId));
            strBuilder.Append(DatabaseAccessClass.DBValidateNumericInput(SupplierId));
            strBuilder.Append(DatabaseAccessClass.DBValidateStringInput(User));
            strBuilder.Append(DatabaseAccessClass.DBValidateOtherInput( flag));
            // Drops the last two characters of the built text, which come from the value appended
            // for the flag, then trims. Whatever value is appended last loses those two
            // characters, so the flag needs to stay at the end.
            string strQuery = strBuilder.Remove(strBuilder.Length - 2, 2).ToString().Trim();

            // The text goes to DBInsert whatever the flag is, and no rows are read back here;
            // InitializeById is the path that reads a record.
            _dbAccessClass.DBInsert(strQuery);
        }

        /// <summary>
        /// Lists every product, highest fld_ID first, with its location joined in. The LEFT JOIN
        /// keeps products with no matching location, and their LocationID and Location come back
        /// NULL. TYPE maps 'P' to Product, 'C' to Component and any other code to an empty string.
        /// </summary>
        public DataTable GetAllProducts()
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            strBuilder.Append("SELECT P.fld_ID AS [ID],P.fld_uniqueId AS [SKU],P.fld_name AS [NAME],P.fld_description AS [DESC], P.fld_code AS [PRODUCT CODE],L.fld_ID AS [LocationID],L.fld_Name AS [Location],P.fld_quantity AS [Quantity], CASE WHEN P.fld_type='P' ");
            strBuilder.Append("THEN 'Product' ELSE CASE WHEN P.fld_type='C' THEN 'Component' ELSE '' END END  AS[TYPE] FROM tblProduct P Left JOIN tblLocation L ON L.fld_Id = P.fld_LocationId order by P.fld_Id desc ");
            return _dbAccessClass.DBDataset(strBuilder.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// Uses the same columns as GetAllProducts, restricted by an INNER JOIN to products linked
        /// to one hierarchy in tblProductHierarchy. A product linked to that hierarchy more than
        /// once appears once per link.
        /// </summary>
        public DataTable GetProductsPerHierarchy(string hierarchyId)
        {
            int parsedHierarchyId;
            // TryParse leaves 0 when the text is not an integer, so "abc" or null queries
            // hierarchy 0 instead of throwing. Only the parsed integer reaches the SQL text.
            int.TryParse(hierarchyId, out parsedHierarchyId);
            string sqlString = "SELECT P.fld_ID AS [ID],P.fld_uniqueId AS [SKU],P.fld_name AS [NAME],P.fld_description AS [DESC],P.fld_code AS [PRODUCT CODE],L.fld_ID AS [LocationID],L.fld_Name AS [Location],P.fld_quantity AS [Quantity],CASE WHEN P.fld_type='P' THEN 'Product' ELSE CASE WHEN P.fld_type='C' THEN 'Component' ELSE '' END END  AS[TYPE] FROM tblProduct P INNER JOIN tblProductHierarchy PH ON P.fld_Id=PH.fld_ProductId Left JOIN tblLocation L ON L.fld_Id = P.fld_LocationId  WHERE PH.fld_HierarchyId=" + parsedHierarchyId + " order by P.fld_Id desc ";
            return _dbAccessClass.DBDataset(sqlString).Tables[0];
        }
        public DataTable LoadHierarchies()
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            // Only hierarchy rows whose fld_level is 'Class' are returned, and DISTINCT removes
            // duplicate ID and name pairs.
            strBuilder.Append("SELECT DISTINCT fld_Id [ID],fld_name [Hierarchy Name] FROM tblHierarchy WHERE fld_level = 'Class' ");
            return _dbAccessClass.DBDataset(strBuilder.ToString().Trim()).Tables[0];
        }

        public DataTable LoadDefinition()
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            // Returns distinct definition ID and text pairs, aliased as ID and Definition for
            // binding.
            strBuilder.Append("SELECT DISTINCT fld_Id [ID], ");
            strBuilder.Append("fld_definition [Definition] ");
            strBuilder.Append("FROM tblDefinition ");
            return _dbAccessClass.DBDataset(strBuilder.ToString().Trim()).Tables[0];
        }

        public DataTable LoadSuppliers()
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            // Suppliers come from tblCompany and are aliased as ID and Supplier Name.
            strBuilder.Append("SELECT DISTINCT fld_Company_ID [ID], fld_Company_Name [Supplier Name] FROM tblCompany ");
            return _dbAccessClass.DBDataset(strBuilder.ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// The call is built from the current field values with only Id replaced. On a fresh
        /// instance, the other arguments are the field defaults.
        /// </summary>
        public void InitializeById(int id)
        {
            //create sql string to retrieve records
            this.Id = id;

            string transactionType = "R";
            // Passes "R" as the final transaction-type argument. Unlike
            // UpdateInsertRetrieveRecord, the result is read back as a DataSet, and only its first
            // table reaches GetDetails.
            string sqlString = this.BuildSqlString(transactionType, "");

            //retrieve record from the database
            DataTable dt = _dbAccessClass.DBDataset(sqlString).Tables[0];
            this.GetDetails(dt);

        }

        #endregion
        #region PrivateMethods

        /// <summary>
        /// Produces the same 14-argument positional call as UpdateInsertRetrieveRecord, using
        /// DBFormatString for text and plain concatenation for numbers. Formatted empty strings
        /// fill the Type, HierarchyId and SupplierId positions, and transType fills the flag
        /// position. For example, with Id 5 on a fresh object, the call starts "stp_UIR_Products
        /// 5," followed by the formatted empty name and code and 0 for UniqueId, and ends with the
        /// formatted "R".
        /// </summary>
        private string BuildSqlString(string transType, string guid)
        {
            //build the SQL string
            string sqlString = "stp_UIR_Products " + this._id + "," + _dbAccessClass.DBFormatString(this._name) + "," + _dbAccessClass.DBFormatString(this._code) + "," + this._uniqueId + "," + _dbAccessClass.DBFormatString(this._description) + "," + this._quantity;
            sqlString = sqlString + "," + _dbAccessClass.DBFormatString("") + "," + this._locationId + "," + this._definitionId + "," + this._specificationId + "," + _dbAccessClass.DBFormatString("") + "," +  _dbAccessClass.DBFormatString("");
            sqlString = sqlString + "," + _dbAccessClass.DBFormatString(this._user) + "," + _dbAccessClass.DBFormatString(transType);

            return sqlString;
        }

        /// <summary>
        /// Copies the row's columns into the properties, trimming each value. If more than one row
        /// arrives, each pass overwrites the previous one, so the final row wins.
        /// </summary>
        private void GetDetails(DataTable dt)
        {
            //set member variables to values in the datatable - presumes only one row!!
            //code only allows for 1 row due to the intialise being on Id..
            if (dt.Rows.Count > 0)
            {
                //just one row
                foreach (DataRow dr in dt.Rows)
                {
                    this.Name = dr["fld_name"].ToString().Trim();
                    this.Code = dr["fld_code"].ToString().Trim();
                    // Convert.ToInt32 and Convert.ToChar throw FormatException on an empty string,
                    // which is what a NULL column becomes after ToString. ToChar also throws on
                    // text longer than one character, so these columns need values.
                    this.UniqueId = Convert.ToInt32(dr["fld_uniqueId"].ToString().Trim());
                    this.Description = dr["fld_description"].ToString().Trim();
                    this.Quantity = Convert.ToInt32(dr["fld_quantity"].ToString().Trim());
                    this.Type = Convert.ToChar(dr["fld_type"].ToString().Trim());
                    this.LocationId = Convert.ToInt32(dr["fld_locationId"].ToString().Trim());
                    this.DefinitionId = Convert.ToInt32(dr["fld_definitionId"].ToString().Trim());
                    this.SpecificationId = Convert.ToInt32(dr["fld_SpecificatioId"].ToString().Trim());
                    
                }
            }
            else
            {
                //no records found
                this.ResetDetails();
            }

        }
        /// <summary>
        /// Reset details
        /// </summary>
        private void ResetDetails()
        {

        }

        #endregion

        /// <summary>
        /// Returns the largest fld_supplierID among the product's tblstock rows, or -1 when there
        /// are none; for example, stock rows with suppliers 3 and 7 give 7.
        /// </summary>
        public int GetSupplierId(int id)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            strBuilder.Append("Select ISNULL(MAX(fld_supplierID),-1) ");
            strBuilder.Append("FROM tblstock ");
            strBuilder.Append("WHERE fld_productId = " + id + " ");

            return Convert.ToInt32(_dbAccessClass.DBGetValue(strBuilder.ToString().Trim()));
        }


        /// <summary>
        /// Uses the same pattern on tblproducthierarchy: the highest linked hierarchy ID, or -1
        /// with no link. A product in several hierarchies reports only the largest ID.
        /// </summary>
        public int GetHierarchyId(int id)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            strBuilder.Append("Select ISNULL(MAX(fld_hierarchyId),-1) ");
            strBuilder.Append("FROM tblproducthierarchy ");
            strBuilder.Append("WHERE fld_productId = " + id + " ");

            return Convert.ToInt32(_dbAccessClass.DBGetValue(strBuilder.ToString().Trim()));
        }
    }
}
