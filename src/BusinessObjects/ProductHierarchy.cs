/*
 * Holds one product-to-hierarchy link and writes it to the database by sending a stored-procedure
 * call built from its four properties, with Flag passed as the last argument.
 */
using System;
using Products.DataLayer;
using System.Text;

namespace Products.BusinessObjects
{
    public class ProductHierarchy
    {
        #region Declare private variables
        DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);
        #endregion

        #region Declare public properties

        public int Id { get; set; }
        public int HierarchyId { get; set; }
        public int ProductId { get; set; }
        public char Flag { get; set; }

        #region Declare methods

        /// <summary>
        /// The argument order Id, HierarchyId, ProductId, Flag must match the procedure's
        /// parameters; set Flag before calling, since a char left unset is '\0'.
        /// </summary>
        public void UpdateInsertRetrieveRecord()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("sp_UIR_ProductHierarchy ");
            sbSql.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            sbSql.Append(DatabaseAccessClass.DBValidateNumericInput(HierarchyId));
            sbSql.Append(DatabaseAccessClass.DBValidateNumericInput(ProductId));
            sbSql.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));

            if (Flag == 'I')
            {
                _dbAccessClass.DBInsert(sbSql.Remove(sbSql.Length - 2, 2).ToString().Trim());
            }
            else
                _dbAccessClass.DBInsert(sbSql.Remove(sbSql.Length - 2, 2).ToString().Trim());
        }
        #endregion
        #endregion
    }
}
