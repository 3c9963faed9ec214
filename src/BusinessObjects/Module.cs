using System;
using System.Text;
using System.Data;
using Products.DataLayer;


namespace Products.BusinessObjects
{
    public class Module
    {
        DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);
        private int _id = 0;
        /// <summary>
        /// '\0' marks name and code as not set.
        /// </summary>
        private char _name = System.Convert.ToChar(0);
        private char _code = System.Convert.ToChar(0);


        
        
        
        public Module()
        {
            
         
        }

        public int Id
        { get { return _id; } set { _id = value; } }

        public Char Name
        { get { return _name; } set { _name = value; } }

        public Char Code
        { get { return _code; } set { _code = value; } }

        public void Initialize(int id, char name, char code)
        {
            _id = id;
            _name = name;
            _code = code;
        }
       
        private string BuildSqlString(String transType)
        {
            String strSql;
            // The DBValidateOtherInput pieces are appended without commas between them. The
            // separators must come from those helpers, unlike the DBFormatString value.
            strSql = "sp_UIR_Module " + _id + "," + DatabaseAccessClass.DBValidateOtherInput(_name) + DatabaseAccessClass.DBValidateOtherInput(_code) + _dbAccessClass.DBFormatString(transType);

            return strSql;
        }

        public DataTable LoadModules()
        {
            StringBuilder strGetSql = new StringBuilder();
            strGetSql.Append("SELECT DISTINCT fld_ID [ID], ");
            strGetSql.Append("fld_Name [Name] ");
            strGetSql.Append("FROM tblModule ");
            return _dbAccessClass.DBDataset(strGetSql.ToString().Trim()).Tables[0];
        }
        
        /// <summary>
        /// Uses the "NL" transaction type with the current id, name and code as the filter
        /// arguments.
        /// </summary>
        public DataTable GetNotLinkedEmployees()
        {
            string strTransType = "NL";

            String strSql = BuildSqlString(strTransType);

            return _dbAccessClass.DBDataset(strSql).Tables[0];

        }

        public DataTable Load_AccessRights()
        {
            StringBuilder strGetSql = new StringBuilder();
            strGetSql.Append("SELECT fld_Right_ID AS [ID], ");
            strGetSql.Append("fld_Right_Name AS [Name] ");
            strGetSql.Append("FROM tblUserGroup_Rights ");
            return _dbAccessClass.DBDataset(strGetSql.ToString().Trim()).Tables[0];
        }

    }
}
