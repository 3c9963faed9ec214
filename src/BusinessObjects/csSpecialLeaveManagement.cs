using System;
using System.Data;
using Products.DataLayer;
using System.Text;

namespace Products.BusinessObjects
{
    public class csSpecialLeaveManagement
    {
        private DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        private int _leaveTypeId;
        private int _employeeId;
        /// <summary>
        /// If never set, this is '\0', which is still sent inside the quotes.
        /// </summary>
        private char _flag;

        public int LeaveTypeId
        { get { return _leaveTypeId; } set { _leaveTypeId = value; } }

        public int EmployeeId
        { get { return _employeeId; } set { _employeeId = value; } }

        public char Flag
        { get { return _flag; } set { _flag = value; } }


        /// <summary>
        /// Reading and writing call the same procedure with the same three arguments, so only the
        /// flag can tell the two apart.
        /// </summary>
        public DataTable SelectMultipleRecords()
        {
            StringBuilder sqlSelect = new StringBuilder();
            sqlSelect.Append("sp_TALDAREN_UIR_SpecialLeaveManagement ");
            sqlSelect.Append(_leaveTypeId + ", " + _employeeId + ", '" + _flag + "'");
            return _dbAccessClass.DBDataset(sqlSelect.ToString().Trim()).Tables[0];
        }

        public void InsertUpdateRecord()
        {
            StringBuilder sqlInsert = new StringBuilder();
            sqlInsert.Append("sp_TALDAREN_UIR_SpecialLeaveManagement ");
            sqlInsert.Append(_leaveTypeId + ", " + _employeeId + ", '" + _flag + "'");
            _dbAccessClass.DBInsert(sqlInsert.ToString().Trim());
        }
    }
}
