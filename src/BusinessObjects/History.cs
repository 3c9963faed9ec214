/*
 * Keeps one history entry, which links a product, a location, a category and a responsible user
 * (by tblUser ID) with a description, a comment and a status. Writes and single-record reads both
 * call sp_UIR_History with the same ten arguments, and the trailing flag tells the procedure what
 * to do: 'I' or 'U' from UpdateInsertRetrieveRecord, 'R' from InitializeById. The remaining
 * methods return DataTables for grids and drop-down lists: the joined history list, and lookup
 * lists of locations, categories, products and users.
 */
using System;
using System.Data;
using System.Text;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    public class History
    {
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        private int _id = 0;
        private string _description = "";
        private int _responsible = 0;
        private string _comment = "";
        private string _status = "";
        private int _locationId = 0;
        private int _categoryId = 0;
        private int _productId = 0;
        private string _user = "";

        public int Id { get { return _id; } set { _id = value; } }
        public string Description { get { return _description; } set { _description = value; } }
        public int Responsible { get { return _responsible; } set { _responsible = value; } }
        public string Comment { get { return _comment; } set { _comment = value; } }
        public string Status { get { return _status; } set { _status = value; } }
        public int LocationId { get { return _locationId; } set { _locationId = value; } }
        public int CategoryId { get { return _categoryId; } set { _categoryId = value; } }
        public int ProductId { get { return _productId; } set { _productId = value; } }
        public string User { get { return _user; } set { _user = value; } }
        public char Flag { get; set; }

        public History() { }

        /// <summary>
        /// To Insert or Update the record of the History
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            StringBuilder strbSQLQuery = new StringBuilder();

            // Argument order is Id, Description, Responsible, Comment, Status, LocationId,
            // CategoryId, ProductId, User, Flag. The read at InitializeById passes placeholders in
            // this same order, so both must change together.
            strbSQLQuery.Append("sp_UIR_History ");
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Description));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateNumericInput(Responsible));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Comment));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(Status));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateNumericInput(LocationId));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateNumericInput(CategoryId));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateNumericInput(ProductId));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateStringInput(User));
            strbSQLQuery.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));

            // Only 'I' or 'U' are sent from here; 'R' is used only by InitializeById. The last two
            // characters removed are the trailing ", ".
            if (Flag == 'I' || Flag == 'U')
                _dbAccessClass.DBInsert(strbSQLQuery.Remove(strbSQLQuery.Length - 2, 2).ToString().Trim());
        }

        /// <summary>
        /// To Intialize the class members via class ID
        /// </summary>
        public void InitializeById(int id)
        {
            // Placeholders fill the nine data arguments: empty strings for text and 0 for numbers,
            // with 'R' last. Only the id matters for the read.
            DataTable dtbl = _dbAccessClass.DBDataset("sp_UIR_History " + id + ",'',0,'','',0,0,0,'','R'").Tables[0];
            if (dtbl.Rows.Count > 0)
            {
                DataRow dr = dtbl.Rows[0];
                // Convert.ToInt32 throws on DBNull, so these integer columns must hold values in
                // the returned row. User is not read back and keeps its previous value.
                Id = Convert.ToInt32(dr["fld_Id"]);
                Description = dr["fld_Description"].ToString().Trim();
                Responsible = Convert.ToInt32(dr["fld_Responsible"]);
                Comment = dr["fld_Comment"].ToString().Trim();
                Status = dr["fld_Status"].ToString().Trim();
                LocationId = Convert.ToInt32(dr["fld_LocationId"]);
                CategoryId = Convert.ToInt32(dr["fld_CategoryId"]);
                ProductId = Convert.ToInt32(dr["fld_ProductId"]);
            }
            else
                Id = 0;
        }

        /// <summary>
        /// LEFT JOINs keep history rows whose product, user, location or category is missing; those
        /// names come back NULL. RTRIM removes the trailing space left when the last name is empty.
        /// Newest entries come first, by Id descending.
        /// </summary>
        public DataTable GetHistory()
        {
            return _dbAccessClass.DBDataset("SELECT H.fld_Id [ID],P.fld_name [Product],H.fld_Description [Description],H.fld_Status [Status]," +
                                            "RTRIM(U.fld_First_Name + ' ' + U.fld_Last_Name) [Assigned To],L.fld_name [Location],C.fld_name [Category] " +
                                            "FROM tblHistory H LEFT JOIN tblProduct P ON P.fld_Id=H.fld_ProductId LEFT JOIN tblUser U ON U.fld_User_ID=H.fld_Responsible " +
                                            "LEFT JOIN tblLocation L ON L.fld_Id=H.fld_LocationId LEFT JOIN tblCategory C ON C.fld_Id=H.fld_CategoryId ORDER BY H.fld_Id DESC").Tables[0];
        }

        public DataTable LoadAllLocations()
        {
            return _dbAccessClass.DBDataset("SELECT fld_Id [ID],fld_name [Location Name] FROM tblLocation ORDER BY fld_name").Tables[0];
        }

        public DataTable LoadAllCategory()
        {
            return _dbAccessClass.DBDataset("SELECT fld_Id [ID],fld_name [Category Name] FROM tblCategory ORDER BY fld_name").Tables[0];
        }

        public DataTable LoadProducts()
        {
            return _dbAccessClass.DBDataset("SELECT fld_Id [ID],fld_name [Product Name] FROM tblProduct ORDER BY fld_name").Tables[0];
        }

        public DataTable LoadUsers(bool activeOnly)
        {
            // Only rows with fld_Is_User='Y' are listed. activeOnly adds the fld_Is_Deleted='N'
            // filter. ORDER BY 2 sorts by the second column, the full name.
            return _dbAccessClass.DBDataset("SELECT fld_User_ID [ID],RTRIM(fld_First_Name + ' ' + fld_Last_Name) [Full Name] FROM tblUser " +
                                            "WHERE fld_Is_User='Y'" + (activeOnly ? " AND fld_Is_Deleted='N'" : "") + " ORDER BY 2").Tables[0];
        }
    }
}
