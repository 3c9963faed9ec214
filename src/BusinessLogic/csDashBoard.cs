/*
 * Wraps one stored procedure behind three calls: one reads a to-do table and two send updates.
 * Each call builds a command string and passes user text through the data layer's formatting
 * helper. Flag and Id only store values; these methods never read them.
 */
using System.Data;
using System.Web;
using System.Data.SqlClient;
using Products.BusinessLogic;

namespace Products.BusinessLogic
{
    public class csDashBoard
    {
        private Products.DataLayer.DatabaseAccessClass _db = new Products.DataLayer.DatabaseAccessClass(true);

        private string _flag;
        public string Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        private int _id;
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public csDashBoard() { }

        public DataTable LoadToDoList(string currentUser,char transType)
        {
            // The first argument is 0 here, where the updates pass a record id. Only the first
            // table of the returned set is used.
            return _db.DBDataset("sp_TALDAREN_DashBoard 0," + _db.DBFormatString(currentUser) + "," + transType).Tables[0];
        }

        public void UpdateCalendar(int id,string currentUser,string flag)
        {
            _db.DBInsert("sp_TALDAREN_DashBoard " + id + "," + _db.DBFormatString(currentUser) + ",'CC'," + _db.DBFormatString(flag));
        }

        public void UpdateForum(int id, string currentUser)
        {
            _db.DBInsert("sp_TALDAREN_DashBoard " + id + "," + _db.DBFormatString(currentUser) + ",'CM'");
        }
    }
}
