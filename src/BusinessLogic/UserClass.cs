using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Text;
using System.Security.Cryptography;
using Products.DataLayer;

namespace Products.BusinessLogic
{

    /// <summary>
    /// Each instance holds one user's fields and its own DatabaseAccessClass, and every method
    /// reads or writes the database immediately.
    /// </summary>
    public class UserClass
    {
        private Int32 _userId;
        private String _userName;
        private String _lastName;
        private String _firstName;
        private String _telephone;
        private String _fax;
        private String _cellPhone;
        private String _email;
        private String _designation;
        private String _password;
        private String _addressLine1;
        private String _addressLine2;
        private String _addressLine3;
        private String _suburb;
        private String _city;
        private String _country;
        private String _postalCode;
        private String _createdBy;
        private String _modifiedBy;
        private DateTime _createdDate;
        private DateTime _modifiedDate;
        private Boolean _isUser;
        private Boolean _isActive;
        /// <summary>
        /// Only the property and MakeGeneralUser use this flag: GetUserFromDb never loads it, and
        /// InsertUser always writes 'True'.
        /// </summary>
        private Boolean _isTALDARENRecord;

        DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        public Int32 UserId { get { return _userId; } set { _userId = value; } }
        public String UserName { get { return _userName; } set { _userName = value; } }
        public String LastName { get { return _lastName; } set { _lastName = value; } }
        public String FirstName { get { return _firstName; } set { _firstName = value; } }
        public String Telephone { get { return _telephone; } set { _telephone = value; } }
        public String Fax { get { return _fax; } set { _fax = value; } }
        public String CellPhone { get { return _cellPhone; } set { _cellPhone = value; } }
        public String Email { get { return _email; } set { _email = value; } }
        public String Designation { get { return _designation; } set { _designation = value; } }
        public String Password { get { return _password; } set { _password = value; } }
        public String AddressLine1 { get { return _addressLine1; } set { _addressLine1 = value; } }
        public String AddressLine2 { get { return _addressLine2; } set { _addressLine2 = value; } }
        public String AddressLine3 { get { return _addressLine3; } set { _addressLine3 = value; } }
        public String Suburb { get { return _suburb; } set { _suburb = value; } }
        public String City { get { return _city; } set { _city = value; } }
        public String Country { get { return _country; } set { _country = value; } }
        public String PostalCode { get { return _postalCode; } set { _postalCode = value; } }
        public String CreatedBy { get { return _createdBy; } set { _createdBy = value; } }
        public String ModifiedBy { get { return _modifiedBy; } set { _modifiedBy = value; } }
        public DateTime CreatedDate { get { return _createdDate; } set { _createdDate = value; } }
        public DateTime ModifiedDate { get { return _modifiedDate; } set { _modifiedDate = value; } }
        public Boolean IsUser { get { return _isUser; } set { _isUser = value; } }
        public Boolean IsActive { get { return _isActive; } set { _isActive = value; } }
        public Boolean IsTALDARENRecord { get { return _isTALDARENRecord; } set { _isTALDARENRecord = value; } }

        /// <summary>
        /// Fills the properties from the row whose id is UserId. The two subqueries turn
        /// fld_CreatedBy and fld_ModifiedBy into user names. When no row matches, the properties
        /// keep their previous values.
        /// </summary>
        public void GetUserFromDb()
        {
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("SELECT *, ");
            sbQuery.Append("(SELECT u.fld_user_Name ");
            sbQuery.Append("FROM tblUser [d] INNER JOIN ");
            sbQuery.Append("tblUser [u] ON ");
            sbQuery.Append("d.fld_CreatedBy = u.fld_User_ID ");
            sbQuery.Append("WHERE d.fld_User_ID = " + this.UserId + ") [CreatedBy], ");
            sbQuery.Append("(SELECT u.fld_user_Name ");
            sbQuery.Append("FROM tblUser [d] INNER JOIN ");
            sbQuery.Append("tblUser [u] ON ");
            sbQuery.Append("d.fld_ModifiedBy = u.fld_User_ID ");
            sbQuery.Append("WHERE d.fld_User_ID = " + this.UserId + ") [ModifiedBy] ");
            sbQuery.Append("FROM tblUser ");
            sbQuery.Append("WHERE fld_User_ID = " + this.UserId);


            DataTable dtbl = _dbAccessClass.DBDataset(sbQuery.ToString().Trim()).Tables[0];

            if (dtbl.Rows.Count > 0)
            {

                // DateTime.TryParse sets its out value to DateTime.MinValue when parsing fails, so
                // a null or unreadable date ends up as MinValue, not the current time.
                DateTime dtCreated = DateTime.Now;
                DateTime dtModified = DateTime.Now;
                Boolean isUser = false;
                Boolean isActive = false;

                DateTime.TryParse(dtbl.Rows[0]["fld_DateCreated"].ToString(), out dtCreated);
                DateTime.TryParse(dtbl.Rows[0]["fld_ModifiedDate"].ToString(), out dtModified);
                // Only "Y" makes IsUser true. Any other value, including null, gives false.
                Boolean.TryParse((dtbl.Rows[0]["fld_Is_User"].ToString() == "Y" ? true : false).ToString(), out isUser);
                // IsActive is the inverse of the deleted flag: "Y" gives false, and anything else
                // gives true.
                Boolean.TryParse((dtbl.Rows[0]["fld_Is_Deleted"].ToString() == "Y" ? false : true).ToString(), out isActive);

                this.UserName = dtbl.Rows[0]["fld_User_Name"].ToString().Trim();
                this.LastName = dtbl.Rows[0]["fld_Last_Name"].ToString().Trim();
                this.FirstName = dtbl.Rows[0]["fld_First_Name"].ToString().Trim();
                this.Telephone = dtbl.Rows[0]["ContTelephone"].ToString().Trim();
                this.Fax = dtbl.Rows[0]["ContFax"].ToString().Trim();
                this.CellPhone = dtbl.Rows[0]["ContCellPhone"].ToString().Trim();
                this.Email = dtbl.Rows[0]["ContEmail"].ToString().Trim();
                // This is the stored value, which may be a PBKDF2 string rather than the password
                // a user types. Saving it back through ChangePassword would hash it again.
                this.Password = dtbl.Rows[0]["fld_Password"].ToString().Trim();
                this.AddressLine1 = dtbl.Rows[0]["Add1"].ToString().Trim();
                this.AddressLine2 = dtbl.Rows[0]["Add2"].ToString().Trim();
                this.AddressLine3 = dtbl.Rows[0]["Add3"].ToString().Trim();
                this.Suburb = dtbl.Rows[0]["Suburb"].ToString().Trim();
                this.City = dtbl.Rows[0]["City"].ToString().Trim();
                this.Country = dtbl.Rows[0]["country"].ToString().Trim();
                this.PostalCode = dtbl.Rows[0]["postCode"].ToString().Trim();
                this.Designation = dtbl.Rows[0]["ContDesignation"].ToString().Trim();
                this.CreatedDate = dtCreated;
                this.ModifiedDate = dtModified;
                this.CreatedBy = dtbl.Rows[0]["CreatedBy"].ToString().Trim();
                this.ModifiedBy = dtbl.Rows[0]["ModifiedBy"].ToString().Trim();
                this.IsUser = isUser;
                this.IsActive = isActive;


            }
        }

        /// <summary>
        /// Writes every editable field back to the row with id UserId, turning null strings into
        /// empty ones. The password, the user flags and the created fields are left alone.
        /// </summary>
        public Boolean UpdateUser()
        {
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("UPDATE tblUser SET fld_User_Name = '" + (this.UserName == null ? "" : _dbAccessClass.DBFormat(this.UserName)) + "', ");
            sbQuery.Append("fld_First_Name = '" + (this.FirstName == null ? "" : _dbAccessClass.DBFormat(this.FirstName)) + "', ");
            sbQuery.Append("fld_Last_Name = '" + (this.LastName == null ? "" : _dbAccessClass.DBFormat(this.LastName)) + "', ");
            // ModifiedBy must hold a numeric user id: Convert.ToInt32 turns null into 0 and throws
            // FormatException for any other non-numeric text. The modified date comes from the
            // server's GETDATE().
            sbQuery.Append("fld_ModifiedDate = GETDATE()," + "fld_ModifiedBy = " + (Convert.ToInt32(this.ModifiedBy)) + ", ");
            sbQuery.Append("ContTelephone = '" + (this.Telephone == null ? "" : _dbAccessClass.DBFormat(this.Telephone)) + "', ");
            sbQuery.Append("ContFax = '" + (this.Fax == null ? "" : _dbAccessClass.DBFormat(this.Fax)) + "', ");
            sbQuery.Append("ContEmail = '" + (this.Email == null ? "" : _dbAccessClass.DBFormat(this.Email)) + "', ");
            sbQuery.Append("ContCellPhone = '" + (this.CellPhone == null ? "" : _dbAccessClass.DBFormat(this.CellPhone)) + "', ");
            sbQuery.Append("ContDesignation = '" + (this.Designation == null ? "" : _dbAccessClass.DBFormat(this.Designation)) + "', ");
            sbQuery.Append("Add1 = '" + (this.AddressLine1 == null ? "" : _dbAccessClass.DBFormat(this.AddressLine1)) + "', ");
            sbQuery.Append("Add2 = '" + (this.AddressLine2 == null ? "" : _dbAccessClass.DBFormat(this.AddressLine2)) + "', ");
            sbQuery.Append("Add3 = '" + (this.AddressLine3 == null ? "" : _dbAccessClass.DBFormat(this.AddressLine3)) + "', ");
            sbQuery.Append("Suburb = '" + (this.Suburb == null ? "" : _dbAccessClass.DBFormat(this.Suburb)) + "', ");
            sbQuery.Append("city = '" + (this.City == null ? "" : _dbAccessClass.DBFormat(this.City)) + "', ");
            sbQuery.Append("postCode = '" + (this.PostalCode == null ? "" : _dbAccessClass.DBFormat(this.PostalCode)) + "', ");
            sbQuery.Append("country = '" + (this.Country == null ? "" : _dbAccessClass.DBFormat(this.Country)) + "'  WHERE fld_User_ID = " + this.UserId);

            _dbAccessClass.DBInsert(sbQuery.ToString().Trim());

            // The method returns true after the call, and no result of DBInsert is checked.
            return true;
        }
        //Insert in the relation table with taldaren, company etc. 
        public void InsertMultipleContacts(int id, string userIds, string user, string module, int flag)
        {
            // One batch of two statements brings the relations for this id, flag and module into
            // line with the list. The INSERT adds listed users that exist in tblUser and are not
            // yet linked; the DELETE removes linked users missing from the list. For example,
            // existing {3,5} and userIds "5,7" insert 7 and delete 3.
            string strQuery = "INSERT INTO tbl_TALDAREN_ContactRelation(fld_UserId,fld_DateCreated,fld_CreatedBy,fld_Identity,fld_Module,fld_Type)"
                             + "SELECT fld_User_ID,GETDATE(),"
                             + _dbAccessClass.DBFormatString(user) + ","
                             + id + ","
                             + _dbAccessClass.DBFormatString(module) + ","
                             + flag + " FROM tblUser WHERE fld_User_ID IN("
                             + CleanIdList(userIds) + ") AND fld_User_ID NOT IN (SELECT fld_UserId FROM tbl_TALDAREN_ContactRelation WHERE fld_Identity="
                             + id + " AND fld_Type=" + flag + " AND fld_Module="
                             + _dbAccessClass.DBFormatString(module) + ");DELETE tbl_TALDAREN_ContactRelation WHERE fld_Identity=" + id
                             + " AND fld_UserId NOT IN(" + CleanIdList(userIds)
                             + ") AND fld_Type=" + flag + " AND fld_Module="
                             + _dbAccessClass.DBFormatString(module);

            _dbAccessClass.DBInsert(strQuery);

        }

        /// <summary>
        /// Keeps only the parts that parse as Int32, trimmed, in their original order: " 4, x,12"
        /// gives "4,12". Duplicates and negative numbers stay, and values too large for Int32 are
        /// dropped.
        /// </summary>
        private static String CleanIdList(String ids)
        {
            List<String> cleanIds = new List<String>();

            if (ids != null)
            {
                foreach (String part in ids.Split(','))
                {
                    Int32 idValue;
                    if (Int32.TryParse(part.Trim(), out idValue))
                        cleanIds.Add(idValue.ToString());
                }
            }

            // An empty list keeps the SQL valid: no user has the id 0, so all contacts are removed.
            return cleanIds.Count > 0 ? String.Join(",", cleanIds.ToArray()) : "0";
        }

        // This is used for loading multiple contact list with taldaren,company,report.. etc
        public DataTable LoadMultipleContacts(int id, string module, int flag)
        {
            // Returns one fld_UserId column holding the users linked by InsertMultipleContacts for
            // the same id, flag and module.
            string strQuery = "SELECT fld_UserId FROM tbl_TALDAREN_ContactRelation WHERE fld_Identity=" + id
                            + "  AND fld_Type=" + flag + " AND fld_Module=" + _dbAccessClass.DBFormatString(module);

            return _dbAccessClass.DBDataset(strQuery).Tables[0];
        }


        /// <summary>
        /// Inserts a new active user, with fld_Is_Deleted set to 'N'. The password is hashed, and a
        /// null password is hashed as an empty one. UserId is not filled in afterwards.
        /// </summary>
        public Boolean InsertUser()
        {
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("INSERT INTO tblUser (fld_User_Name,fld_First_Name,fld_Last_Name,fld_Password,fld_DateCreated,fld_CreatedBy,");
            sbQuery.Append("ContTelephone,ContFax,ContEmail,ContCellPhone,Add1,Add2,Add3,Suburb,City,postCode,country,");
            sbQuery.Append("fld_Is_Deleted,fld_Is_User,fld_IsTALDARENRecord,ContDesignation) VALUES(");
            sbQuery.Append("'" + (this.UserName == null ? "" : _dbAccessClass.DBFormat(this.UserName)) + "', ");
            sbQuery.Append("'" + (this.FirstName == null ? "" : _dbAccessClass.DBFormat(this.FirstName)) + "', ");
            sbQuery.Append("'" + (this.LastName == null ? "" : _dbAccessClass.DBFormat(this.LastName)) + "', ");
            sbQuery.Append("'" + HashPassword(this.Password == null ? "" : this.Password) + "', ");
            // CreatedBy follows the same rule as ModifiedBy in UpdateUser: it must hold a numeric
            // id, and null gives 0.
            sbQuery.Append("GETDATE()," + (Convert.ToInt32(this.CreatedBy)) + ", ");
            sbQuery.Append("'" + (this.Telephone == null ? "" : _dbAccessClass.DBFormat(this.Telephone)) + "', ");
            sbQuery.Append("'" + (this.Fax == null ? "" : _dbAccessClass.DBFormat(this.Fax)) + "', ");
            sbQuery.Append("'" + (this.Email == null ? "" : _dbAccessClass.DBFormat(this.Email)) + "', ");
            sbQuery.Append("'" + (this.CellPhone == null ? "" : _dbAccessClass.DBFormat(this.CellPhone)) + "', ");
            sbQuery.Append("'" + (this.AddressLine1 == null ? "" : _dbAccessClass.DBFormat(this.AddressLine1)) + "', ");
            sbQuery.Append("'" + (this.AddressLine2 == null ? "" : _dbAccessClass.DBFormat(this.AddressLine2)) + "', ");
            sbQuery.Append("'" + (this.AddressLine3 == null ? "" : _dbAccessClass.DBFormat(this.AddressLine3)) + "', ");
            sbQuery.Append("'" + (this.Suburb == null ? "" : _dbAccessClass.DBFormat(this.Suburb)) + "', ");
            sbQuery.Append("'" + (this.City == null ? "" : _dbAccessClass.DBFormat(this.City)) + "', ");
            sbQuery.Append("'" + (this.PostalCode == null ? "" : _dbAccessClass.DBFormat(this.PostalCode)) + "', ");
            sbQuery.Append("'" + (this.Country == null ? "" : _dbAccessClass.DBFormat(this.Country)) + "', ");
            // The user flag is written as Y or N, which is the form GetUserFromDb reads back.
            // fld_IsTALDARENRecord is always 'True', whatever the property holds.
            sbQuery.Append("'N'," + "'" + (this.IsUser == true ? "Y" : "N") + "', ");
            sbQuery.Append("'True'," + "'" + (this.Designation == null ? "" : _dbAccessClass.DBFormat(this.Designation)) + "')");

            _dbAccessClass.DBInsert(sbQuery.ToString().Trim());

            return true;
        }



        /// <summary>
        /// Returns true when Password matches the value stored for UserName. An empty stored value
        /// returns false, and fld_Is_Deleted is not checked.
        /// </summary>
        public Boolean AuthorizeUser()
        {
            
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("SELECT fld_Password FROM tblUser ");
            sbQuery.Append("WHERE fld_User_Name = '" + _dbAccessClass.DBFormat(this.UserName) + "'");

            string storedPassword = _dbAccessClass.DBGetValue(sbQuery.ToString().Trim()).Trim();

            if(storedPassword != "")
            {
                if (storedPassword.StartsWith("e*/_"))
                {
                    EncryptDecryptClass objEncrypt = new EncryptDecryptClass();

                    if (objEncrypt.EncryptString(this.Password.ToUpper()).ToUpper().Equals(storedPassword.Substring(4).ToUpper()))
                    {
                        return true;
                    }
                }
                else
                {
                    // Any other value goes to PasswordMatches, which handles both PBKDF2 and
                    // clear-text values.
                    if (PasswordMatches(this.Password, storedPassword))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The stored form of a password: "PBKDF2$", a random salt and the PBKDF2 key of its trimmed upper-case text
        /// (passwords compare case-insensitively), both in base 64.
        /// </summary>
        private static String HashPassword(String password)
        {
            // Each call draws a new random 16-byte salt, so the same password hashes to a
            // different string each time. The text is trimmed and upper-cased first, so " abc" and
            // "ABC" derive the same key.
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password.Trim().ToUpper(), 16, 10000))
            {
                // Base 64 turns 16 bytes into 24 characters and 32 bytes into 44, giving a
                // 76-character value. Base 64 never uses '$', so the value always splits into
                // exactly three parts.
                return "PBKDF2$" + Convert.ToBase64String(pbkdf2.Salt) + "$" + Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }

        /// <summary>
        /// True when the password typed is the one stored: hashed, or in clear text as passwords saved before hashing (the seeded admin) are.
        /// </summary>
        private static Boolean PasswordMatches(String password, String stored)
        {
            // A value without the PBKDF2$ prefix is compared as text, trimmed and without regard
            // to case.
            if (!stored.StartsWith("PBKDF2$"))
                return password.Trim().ToUpper().Equals(stored.Trim().ToUpper());
            // parts[0] is "PBKDF2", parts[1] is the salt and parts[2] is the key.
            string[] parts = stored.Split('$');
            // The iteration count, key length and trimming and upper-casing must match
            // HashPassword, or no stored hash would ever match.
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password.Trim().ToUpper(), Convert.FromBase64String(parts[1]), 10000))
            {
                return Convert.ToBase64String(pbkdf2.GetBytes(32)).Equals(parts[2]);
            }
        }

        /// <summary>
        /// Returns the online, non-deleted rows for UserName whose password matches, or an empty
        /// table when none do. The name expression has no alias, and fld_Password is returned with
        /// the row.
        /// </summary>
        public DataTable GetUserInfo()
        {
            string strQuery = "SELECT fld_User_ID,RTRIM(fld_First_Name + ' ' + fld_Last_Name),fld_Is_User,fld_Password " 
                              + "FROM tblUser WHERE fld_User_Name ="
                              + _dbAccessClass.DBFormatString(this.UserName == null ? "" : this.UserName.Trim()) + 
                              " AND fld_OnlineUser='Y' AND fld_Is_Deleted='N'";

            DataTable users = _dbAccessClass.DBDataset(strQuery).Tables[0];
            // Select() returns an array of the rows, so removing rows inside the loop does not
            // disturb the iteration.
            foreach (DataRow user in users.Select())
                if (!PasswordMatches(this.Password == null ? "" : this.Password, user["fld_Password"].ToString()))
                    users.Rows.Remove(user);
            return users;
        }


        /// <summary>
        /// RTRIM removes the trailing space left when the last name is empty.
        /// </summary>
        public String GetUsersFullName()
        {
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("SELECT RTRIM(fld_First_Name + ' ' + fld_Last_Name) FROM tblUser WHERE fld_User_ID = " + this.UserId);

            return _dbAccessClass.DBGetValue(sbQuery.ToString().Trim()).Trim();
        }


        /// <summary>
        /// Writes the deleted flag from IsActive instead of always deleting. Set IsActive to false
        /// to mark the user deleted; with IsActive true, the call sets the flag back to 'N'.
        /// </summary>
        public void DeleteUser()
        {
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("UPDATE tblUser SET fld_Is_deleted = '" + (this.IsActive == true ? "N" : "Y") + "' ");
            sbQuery.Append("WHERE fld_User_ID = " + this.UserId);

            _dbAccessClass.DBInsert(sbQuery.ToString().Trim());
        }



        /// <summary>
        /// Returns true when no row has the trimmed UserName. Rows marked deleted still count, so
        /// their names are not free again.
        /// </summary>
        public Boolean CheckUserNameAvailability()
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("SELECT COUNT(fld_User_ID) FROM tblUser WHERE fld_User_Name = '" + (this.UserName == null ? "" : _dbAccessClass.DBFormat(this.UserName.Trim())) + "'");

            if(Convert.ToInt32(_dbAccessClass.DBGetValue(sbQuery.ToString().Trim())) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes only fld_Is_User, as Y or N from IsUser.
        /// </summary>
        public void ChangeUserType()
        {
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("UPDATE tblUser SET ");
            sbQuery.Append("fld_Is_User = '" + (this.IsUser == true ? "Y" : "N") + "' ");
            sbQuery.Append("WHERE fld_User_ID = " + this.UserId);

            _dbAccessClass.DBInsert(sbQuery.ToString().Trim());
        }



        /// <summary>
        /// Adds a row linking UserId to companyId. The method does not check for an existing link
        /// first.
        /// </summary>
        public void AssignContactToCompany(Int32 companyId)
        {
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("INSERT INTO tblUser_Company_Relation ");
            sbQuery.Append("(fld_User_ID, ");
            sbQuery.Append("fld_Company_ID) VALUES ");
            sbQuery.Append("(" + this.UserId + ", ");
            sbQuery.Append(companyId + ")");

            _dbAccessClass.DBInsert(sbQuery.ToString().Trim());
        }

        /// <summary>
        /// The join to tblCompany means a link to a company missing from that table is not
        /// returned. The value read is converted to Int32.
        /// </summary>
        public Int32 GetCompanyId()
        {
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("SELECT uc.fld_Company_ID FROM tblUser [u] INNER JOIN tblUser_Company_Relation [uc] ON ");
            sbQuery.Append("u.fld_User_ID = uc.fld_User_ID INNER JOIN tblCompany [c] ON uc.fld_Company_ID = c.fld_Company_ID ");
            sbQuery.Append("WHERE u.fld_User_ID = " + this.UserId);

            return Convert.ToInt32(_dbAccessClass.DBGetValue(sbQuery.ToString().Trim()));
        }

        public void MakeGeneralUser()
        {
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("UPDATE tblUser SET ");
            // Interpolating the Boolean writes the text True or False, the same form InsertUser
            // stores.
            sbQuery.Append("fld_IsTALDARENRecord = '" + this.IsTALDARENRecord + "' ");
            sbQuery.Append("WHERE fld_User_ID = " + this.UserId);

            _dbAccessClass.DBInsert(sbQuery.ToString().Trim());
            
        }

        /// <summary>
        /// Returns the address of the manager of the leave group the user belongs to, as the single
        /// value DBGetValue reads.
        /// </summary>
        public String GetSupervisorsEmailAddress()
        {
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("SELECT U.ContEmail ");
            sbQuery.Append("FROM tbl_TALDAREN_LeaveGroupEmployeeRelation [LGER] INNER JOIN tbl_TALDAREN_LeaveGroup [LG]");
            sbQuery.Append("ON LGER.fld_LeaveGroupId = LG.fld_Id AND ");
            sbQuery.Append("LGER.fld_EmployeeId = " + this.UserId + " INNER JOIN tblUser [U]");
            sbQuery.Append("ON LG.fld_ManagerId = U.fld_User_ID");

            return _dbAccessClass.DBGetValue(sbQuery.ToString().Trim());
        }

        /// <summary>
        /// Replaces whatever form the stored password had with a new PBKDF2 value. A null password
        /// throws in HashPassword, and the method returns true after the write.
        /// </summary>
        public Boolean ChangePassword(String password)
        {
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("UPDATE tblUser SET fld_Password = '");
            sbQuery.Append(HashPassword(password));
            sbQuery.Append("' WHERE fld_User_ID = " + this.UserId);

            _dbAccessClass.DBInsert(sbQuery.ToString().Trim());

            return true;
        }

    }
}
