/*
 * Holds one calendar appointment and sends it to two stored procedures and a scalar function as
 * text built from its properties. Callers set the properties first, since each method reads them
 * at the moment it runs. Flag is the last argument of both procedures. InsertUpdateDeleteRecord
 * also uses Flag to decide whether to read a new key back into Id, so the same object can be used
 * for later calls on that appointment.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Products.BusinessObjects;
using Products.DataLayer;


namespace Products.BusinessObjects
{
    public class CalendarClass
    {

        #region Declaration

        /// <summary>
        /// Each CalendarClass object creates its own access object, shared by its three methods.
        /// </summary>
        DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        int _id;
        int _staffId;
        int _userId;
        int _primaryPersonId;
        int _companyId;
        int _contactId;
        /// <summary>
        /// StaffId, Month and Year are read only by SelectMultipleRecords.
        /// </summary>
        int _month;
        int _year;
        string _subject;
        string _location;
        string _description;
        string _cancelReason;
        /// <summary>
        /// Dates are sent as MM/dd/yyyy text while times travel as separate strings, so any time of
        /// day held in StartDate or EndDate is dropped.
        /// </summary>
        DateTime _startDate;
        string _startTime;
        DateTime _endDate;
        string _endTime;
        bool _allDay;
        char _status;
        char _flag;

        #endregion

        #region Properties

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int StaffId
        {
            get { return _staffId; }
            set { _staffId = value; }
        }

        public int UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        public int PrimaryPersonId
        {
            get { return _primaryPersonId; }
            set { _primaryPersonId = value; }
        }

        public int CompanyId
        {
            get { return _companyId; }
            set { _companyId = value; }
        }

        public int ContactId
        {
            get { return _contactId; }
            set { _contactId = value; }
        }

        public int Month
        {
            get { return _month; }
            set { _month = value; }
        }

        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }


        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string CancelReason
        {
            get { return _cancelReason; }
            set { _cancelReason = value; }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        public string StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        public string EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        public bool AllDay
        {
            get { return _allDay; }
            set { _allDay = value; }
        }

        public char Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public char Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        #endregion


        #region Method
         
        /// <summary>
        /// Arguments are Id, Year, Month, StartDate, StaffId and Flag, in that order. In .NET
        /// custom formats the slash is replaced by the current culture's date separator, so the
        /// date text follows the running culture.
        /// </summary>
        public DataTable SelectMultipleRecords()
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("stp_TALDAREN_Select_Calendar ");
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(Year));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(Month));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(StartDate.ToString("MM/dd/yyyy")));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(StaffId));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));

            // The last two characters are removed before the call runs, and only the first result
            // table is returned.
            return _dbAccessClass.DBDataset(sqlString.Remove(sqlString.Length - 2, 2).ToString().Trim()).Tables[0];
        }

        /// <summary>
        /// Writes the appointment with sixteen positional arguments, ending in Flag. Their order
        /// must match the procedure's parameter list.
        /// </summary>
        public void InsertUpdateDeleteRecord()
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.Append("stp_TALDAREN_DIU_Calendar ");
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(UserId));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(PrimaryPersonId));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(CompanyId));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(ContactId));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(Subject));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(Location));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(Description));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(CancelReason));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(StartDate.ToString("MM/dd/yyyy")));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(EndDate.ToString("MM/dd/yyyy")));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(StartTime));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(EndTime));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(Status));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(AllDay));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(Flag));

            if (Flag == 'I')
            {
                string newId = _dbAccessClass.DBGetValue(sqlString.Remove(sqlString.Length - 2, 2).ToString().Trim());
                Id = newId.Length > 0 ? Convert.ToInt32(newId) : -1;
            }
            else
                _dbAccessClass.DBInsert(sqlString.Remove(sqlString.Length - 2, 2).ToString().Trim());
        }

        /// <summary>
        /// Calls the scalar function with Id, PrimaryPersonId, StartDate, EndDate, AllDay,
        /// StartTime and EndTime, in that order, and returns its single value as an int.
        /// </summary>
        public int CheckAppointmentAvailability()
        {
            StringBuilder sqlString = new StringBuilder();

            sqlString.Append("SELECT dbo.func_TALDAREN_CalendarAppointmentExists (");
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(Id));
            sqlString.Append(DatabaseAccessClass.DBValidateNumericInput(PrimaryPersonId));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(StartDate.ToString("MM/dd/yyyy")));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(EndDate.ToString("MM/dd/yyyy")));
            sqlString.Append(DatabaseAccessClass.DBValidateOtherInput(AllDay));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(StartTime));
            sqlString.Append(DatabaseAccessClass.DBValidateStringInput(EndTime));

            // The last two characters are removed before ")" closes the function call.
            // Convert.ToInt32 gives 0 for a null string and throws on empty or non-numeric text.
            return Convert.ToInt32(_dbAccessClass.DBGetValue(sqlString.Remove(sqlString.Length - 2, 2).ToString().Trim() + ")"));
        } 

        #endregion
    }
}
