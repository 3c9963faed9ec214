using Products.DataLayer;

namespace Products.BusinessLogic
{
    public class csForum
    {
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);

        public csForum() { }

        /// <summary>
        /// Marks the history entries of a product as completed ('C').
        /// </summary>
        public void CompleteForum(int productId)
        {
            // Sets every history row of the product, not a single entry. An unknown id updates no
            // rows and raises no error.
            _db.DBInsert("UPDATE tblHistory SET fld_Status='C' WHERE fld_ProductId=" + productId);
        }
    }
}
