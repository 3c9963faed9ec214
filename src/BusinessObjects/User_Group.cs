/*
 * Returns every user group as ID and Name columns, sorted by name, as a DataTable for binding.
 */
using System;
using System.Data;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    public class User_Group
    {
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);

        public User_Group() { }

        public DataTable GetRecords()
        {
            return _db.DBDataset("SELECT fld_Group_ID [ID],fld_Group_Name [Name] FROM tblUser_Group ORDER BY fld_Group_Name").Tables[0];
        }
    }
}
