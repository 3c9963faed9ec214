/*
 * Fetches a leave report table by running a stored procedure command built as text.
 */
using System;
using System.Data;

using Products.DataLayer;

namespace Products.BusinessObjects
{
    /// <summary>
    /// Summary description for csLeaveReport
    /// </summary>
    public class csLeaveReport
    {
        #region Private Variables
        private DateTime _dateToo;
        private char _flag;
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);
        #endregion

        #region Properties
        public DateTime DateToo
        {
            get { return _dateToo; }
            set { _dateToo = value; }
        }
        public char Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Uses its parameters, not the DateToo and Flag properties. The date is quoted
        /// month-first, single quotes in flag are doubled, and only the first table of the result
        /// is returned.
        /// </summary>
        public DataTable SelectMultipleRecords(DateTime dateToo, char flag)
        {
            return _dbAccessClass.DBDataset("sp_TALDAREN_LeaveReport '" + dateToo.ToString("MM/dd/yyyy") + "', '" + flag.ToString().Replace("'", "''") + "'").Tables[0];
        }    
        #endregion
    }
}
