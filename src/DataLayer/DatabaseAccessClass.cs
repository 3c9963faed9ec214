using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace Products.DataLayer
{
    /// <summary>
    /// Runs SQL against the TALDARENConnectionString entry. Each call opens and closes its own
    /// connection.
    /// </summary>
    public class DatabaseAccessClass
    {
        /// <summary>
        /// EncryptDecryptClass derives its cipher key from this value, so changing it makes earlier
        /// ciphertext undecryptable.
        /// </summary>
        public static string EncryptionKey { get { return "TALDAREN"; } }

        private string _connectionString;

        public DatabaseAccessClass(bool useDefaultConnection)
        {
            // The indexer returns null when the entry is missing, so construction then throws.
            _connectionString = ConfigurationManager.ConnectionStrings["TALDARENConnectionString"].ConnectionString;
        }

        #region Formatting of SQL values
        private static string Quote(string value)
        {
            // Doubling single quotes keeps the value inside one literal, so it's becomes 'it''s'.
            // Null gives an unquoted NULL.
            return value == null ? "NULL" : "'" + value.Replace("'", "''") + "'";
        }

        public static string DBValidateStringInput(string value)
        {
            // The leading space and trailing comma let these pieces be joined straight into an
            // argument list.
            return " " + Quote(value) + ", ";
        }

        public static string DBValidateNumericInput(int value)
        {
            return " " + value.ToString(CultureInfo.InvariantCulture) + ", ";
        }

        public static string DBValidateNumericInput(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return " NULL, ";
            // The "R" round-trip format keeps every digit. NaN and infinity have no SQL literal
            // and become NULL.
            return " " + value.ToString("R", CultureInfo.InvariantCulture) + ", ";
        }

        public static string DBValidateNumericInput(string value)
        {
            double number;
            if (string.IsNullOrEmpty(value))
                return " NULL, ";
            // Numeric text goes in trimmed and unquoted; anything else is quoted as a string.
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return " " + value.Trim() + ", ";
            return " " + Quote(value) + ", ";
        }

        public static string DBValidateOtherInput(char value)
        {
            return value == '\0' ? " NULL, " : " " + Quote(value.ToString()) + ", ";
        }

        public static string DBValidateOtherInput(string value)
        {
            return " " + Quote(value) + ", ";
        }

        public static string DBValidateOtherInput(bool value)
        {
            return value ? " 1, " : " 0, ";
        }

        public static string DBValidateOtherInput(DateTime value)
        {
            // MinValue stands for no date and becomes NULL. Other dates use the ISO 8601 form,
            // which SQL Server reads the same under any language setting.
            if (value == DateTime.MinValue)
                return " NULL, ";
            return " '" + value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "', ";
        }

        public string DBFormat(string value)
        {
            // Escapes quotes without adding the surrounding quotes; the caller must supply those.
            return value == null ? "" : value.Replace("'", "''");
        }

        public string DBFormatString(string value)
        {
            return Quote(value);
        }

        /// <summary>
        /// Keys not listed, such as "MDY", fall to the default MM/dd/yyyy. Invariant culture keeps
        /// "/" as written, and "DMYHSE" always writes 23:59:59 whatever the value's time.
        /// </summary>
        public string DBFormatDate(DateTime value, string format)
        {
            string pattern;
            switch (format.ToUpper())
            {
                case "DMYHS": pattern = "MM/dd/yyyy HH:mm"; break;
                case "DMYHST": pattern = "MM/dd/yyyy hh:mm tt"; break;
                case "TT": pattern = "hh:mm tt"; break;
                case "DMYHSE": pattern = "MM/dd/yyyy 23:59:59"; break;
                case "DMY": pattern = "dd/MM/yyyy"; break;
                case "YMD": pattern = "yyyy/MM/dd"; break;
                default: pattern = "MM/dd/yyyy"; break;
            }
            return "'" + value.ToString(pattern, CultureInfo.InvariantCulture) + "'";
        }
        #endregion

        #region Queries
        public DataSet DBDataset(string sql)
        {
            DataSet ds = new DataSet();
            using (SqlConnection connection = new SqlConnection(_connectionString))
            using (SqlDataAdapter adapter = new SqlDataAdapter(sql, connection))
            {
                adapter.Fill(ds);
            }
            // A statement with no result set leaves no tables. An empty one is added so callers'
            // Tables[0] finds zero rows instead of throwing.
            if (ds.Tables.Count == 0)
                ds.Tables.Add();
            return ds;
        }

        public void DBInsert(string sql)
        {
            using (SqlConnection connection = new SqlConnection(_connectionString))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        public string DBGetValue(string sql)
        {
            using (SqlConnection connection = new SqlConnection(_connectionString))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                connection.Open();
                object value = command.ExecuteScalar();
                // No row and a NULL value both come back as an empty string, which the GetId
                // methods turn into 0.
                return (value == null || value is DBNull) ? "" : value.ToString();
            }
        }

        private SqlCommand BuildCommand(bool isStoredProcedure, string sql, SqlParametersClass parameters, SqlConnection connection)
        {
            SqlCommand command = new SqlCommand(sql, connection);
            command.CommandType = isStoredProcedure ? CommandType.StoredProcedure : CommandType.Text;
            if (parameters != null)
            {
                for (int i = 0; i < parameters.ParamName.Count; i++)
                {
                    SqlParameter parameter = new SqlParameter(parameters.ParamName[i], parameters.SqlDataType[i]);
                    object value = parameters.ParamValue[i];
                    // char values are sent as one-character strings.
                    if (value is char)
                        value = value.ToString();
                    // Size -1 sends varbinary(max), so the value is not cut to a fixed length.
                    if (parameters.SqlDataType[i] == SqlDbType.VarBinary)
                        parameter.Size = -1;
                    // A null Value would leave the parameter out of the call, while DBNull.Value
                    // sends SQL NULL.
                    parameter.Value = value ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                }
            }
            return command;
        }

        public DataTable GetDataFile(bool isStoredProcedure, string sql, SqlParametersClass parameters)
        {
            DataTable table = new DataTable();
            using (SqlConnection connection = new SqlConnection(_connectionString))
            using (SqlDataAdapter adapter = new SqlDataAdapter(BuildCommand(isStoredProcedure, sql, parameters, connection)))
            {
                // Fill opens and closes the connection itself.
                adapter.Fill(table);
            }
            return table;
        }

        public void SaveDataFile(bool isStoredProcedure, string sql, SqlParametersClass parameters)
        {
            using (SqlConnection connection = new SqlConnection(_connectionString))
            using (SqlCommand command = BuildCommand(isStoredProcedure, sql, parameters, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
        #endregion

        #region Working days
        /// <summary>
        /// True when the date is not a working day (a Saturday or a Sunday): Leave_Apply refuses such a start date.
        /// </summary>
        public bool IsWeekend(DateTime date)
        {
            return date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday;
        }

        /// <summary>
        /// The last leave day when the leave starts on startDate; callers pass the number of days plus one.
        /// </summary>
        public DateTime GetDate(DateTime startDate, double days)
        {
            DateTime date = startDate;
            // A weekend start day does not count as a leave day.
            int workingDays = IsWeekend(date) ? 0 : 1;
            // For example, a Friday start with days 3 gives a target of 2. Saturday and Sunday are
            // skipped, and Monday is returned. Fractions round up, so 2.5 acts as 3. On a
            // working-day start, days of 2 or less return the start date.
            while (workingDays < Math.Ceiling(days) - 1)
            {
                date = date.AddDays(1);
                if (!IsWeekend(date))
                    workingDays++;
            }
            return date;
        }

        /// <summary>
        /// The number of working days from startDate to startDate plus span days, both included.
        /// </summary>
        public string GetNoOfDays(DateTime startDate, int span)
        {
            int workingDays = 0;
            // Both ends are counted. A Friday start with span 3 checks Friday through Monday and
            // gives "2", and a negative span gives "0".
            for (int i = 0; i <= span; i++)
            {
                if (!IsWeekend(startDate.AddDays(i)))
                    workingDays++;
            }
            return workingDays.ToString(CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
