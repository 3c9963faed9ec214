/*
 * Carries parameter names, SqlDbType values and parameter values in three separate lists, each
 * created empty with the object; the setters replace a whole list, and nothing ties the lengths or
 * orders of the lists together.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;

namespace Products.DataLayer
{
    public class SqlParametersClass
    {
        public List<String> ParamName { get { return _paramName; } set { _paramName = value; } }
        public List<SqlDbType> SqlDataType { get { return _sqlDataType; } set { _sqlDataType = value; } }
        public List<object> ParamValue { get { return _paramValue; } set { _paramValue = value; } }

        private List<String> _paramName = new List<string>();
        private List<SqlDbType> _sqlDataType = new List<SqlDbType>();
        private List<object> _paramValue = new List<object>();
    }
}
