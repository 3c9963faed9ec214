/*
 * Holds one stock record's ids and a flag character, and sends them to the sp_UIR_Stock stored
 * procedure as one SQL command built from DatabaseAccessClass helper output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Products.DataLayer;
using System.Text;

namespace Products.BusinessObjects
{
    public class Stock
    {
        /// <summary>
        /// Each Stock creates its own data access object.
        /// </summary>
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        public int Id
        {
            get;
            set;
        }

        public int SupplierId
        {
            get;
            set;
        }

        public int ProductId
        {
            get;
            set;
        }

        public char Flag
        {
            get;
            set;
        }

        public void UpdateInsertRetrieveRecord()
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("sp_UIR_Stock ");
            // Values are appended as Id, SupplierId, ProductId, Flag, the positional order the
            // procedure receives.
            strSql.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            strSql.Append(DatabaseAccessClass.DBValidateNumericInput(SupplierId));
            strSql.Append(DatabaseAccessClass.DBValidateNumericInput(ProductId));
            strSql.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));

            if (Flag.Equals('I'))
            {
                // The last two characters of the built text are removed before it runs.
                _dbAccessClass.DBInsert(strSql.Remove(strSql.Length - 2, 2).ToString().Trim());
            }
            else
                _dbAccessClass.DBInsert(strSql.Remove(strSql.Length - 2, 2).ToString().Trim());
        }
    }
}
