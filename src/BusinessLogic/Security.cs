/*
 * Reads a user's rights and the contacts linked to a module, given by its code, through the
 * module, right, group and user tables. LoginSuccessful and GetEmailAddresses first look up the
 * module's fld_ID and return an empty string when there is none. Only then do they put that id
 * into a join over the group-right and user-group relations. ModuleRightsList runs the same join
 * for a comma-separated list of module codes in a single query and hands back the rows it finds.
 * All three share one DatabaseAccessClass instance.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using Products.DataLayer;

namespace Products.BusinessLogic
{
    public class Security
    {
        /// <summary>
        /// One data-access object, created with true, serves every query made through this
        /// instance.
        /// </summary>
        DatabaseAccessClass _db = new DatabaseAccessClass(true);

        public string LoginSuccessful(string UserName, string Module)
        {
            string sql = "SELECT fld_ID FROM tblModule WHERE fld_Code ='"
            + _db.DBFormat(Module.Trim()) + "'";

            // The value is trimmed, so an unknown module code has length 0 here, and only a found
            // id reaches the rights query.
            string moduleId = _db.DBGetValue(sql).Trim();

            if (moduleId.Length > 0)
            {
                // The module id is placed unquoted because it comes straight from the fld_ID
                // lookup above; DISTINCT gives one row per right code, however many of the user's
                // groups grant it.
                sql = "SELECT DISTINCT M.fld_Right_Code as Code "
                    + "FROM tblUserGroup_Rights M INNER JOIN tblUserGroup_Right_Relation UR ON M.fld_Right_ID=UR.fld_Right_ID "
                    + "INNER JOIN tblUser_Group_Relation ugr ON UR.fld_Group_ID =ugr.fld_Group_ID "
                    + "INNER JOIN tblUser u ON u.fld_User_ID=ugr.fld_User_ID "
                    + "WHERE u.fld_User_Name='" + _db.DBFormat(UserName.Trim()) + "' "
                    + "AND UR.fld_Module_ID=" + moduleId;

                DataTable Rights = _db.DBDataset(sql).Tables[0];

                // WRITE outranks READ, so a user whose groups grant both gets WRITE. No matching
                // code returns the same empty string as an unknown module.
                if (Rights.Select("Code='WRITE'").Length > 0)
                    return "WRITE";
                else if (Rights.Select("Code='READ'").Length > 0)
                    return "READ";
                else
                    return "";
            }
            else
                return "";

        }

        public DataTable ModuleRightsList(string usr, string Module)
        {
            DataTable Rights = new DataTable();

            // The length is tested before trimming, so an empty Module skips the query and returns
            // a new DataTable with no columns or rows.
            if (Module.Length > 0)
            {
                // After formatting, each comma becomes ',' so that every code gets its own
                // literal: A,B gives IN('A','B'). Only the whole string is trimmed, so a space
                // after a comma stays part of the next code.
                string modules = _db.DBFormat(Module.Trim()).Replace(",", "','");

                // DBFormatString's result is placed with no quotes around it, so the literal's
                // quotes must come from that call.
                string sql = "" +
                "SELECT DISTINCT M.fld_Right_Code as Code,Mo.fld_Code as Module "
                    + "FROM tblUserGroup_Rights M INNER JOIN tblUserGroup_Right_Relation UR ON M.fld_Right_ID=UR.fld_Right_ID "
                    + "INNER JOIN tblUser_Group_Relation ugr ON UR.fld_Group_ID =ugr.fld_Group_ID "
                    + "INNER JOIN tblUser u ON u.fld_User_ID=ugr.fld_User_ID "
                    + "INNER JOIN tblModule Mo ON Mo.fld_ID=UR.fld_Module_ID "
                    + "WHERE Mo.fld_Code IN('" + modules + "') "
                    + "AND u.fld_User_Name=" + _db.DBFormatString(usr);

                Rights = _db.DBDataset(sql).Tables[0];
            }

            return Rights;
        }

        public string GetEmailAddresses(string Module)
        {
            string EmailAdds = "";

            string sql = "SELECT fld_ID FROM tblModule WHERE fld_Code ='"
            + _db.DBFormat(Module.Trim()) + "'";

            string moduleId = _db.DBGetValue(sql).Trim();

            if (moduleId.Length > 0)
            {
                // This join ignores which right a group holds. Every user in any group related to
                // the module is listed, and DISTINCT drops repeated addresses.
                sql = "SELECT DISTINCT u.ContEmail as email "
                    + "FROM tblUserGroup_Right_Relation UR "
                    + "INNER JOIN tblUser_Group_Relation ugr ON UR.fld_Group_ID =ugr.fld_Group_ID "
                    + "INNER JOIN tblUser u ON u.fld_User_ID=ugr.fld_User_ID "
                    + "WHERE UR.fld_Module_ID=" + moduleId;

                // Empty addresses are filtered out and the rest are joined with commas, so a@x and
                // b@y give "a@x,b@y". When there are no rows the result stays "".
                foreach (DataRow drw in _db.DBDataset(sql).Tables[0].Select("email<>''"))
                    EmailAdds += (EmailAdds.Length > 0 ? "," + drw["email"].ToString().Trim() : drw["email"].ToString().Trim());
            }

            return EmailAdds;
        }

    } 
}
