/*
 * Stateless checks and formatting: each method builds its regular expressions on every call and
 * returns a bool, string or double from its argument alone.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;

namespace Products.BusinessLogic
{
    /// <summary>
    /// Summary description for csUtilities
    /// </summary>
    public class csUtilities
    {
        /// <summary>
        /// All five conditions must hold: no character other than digits, dot and minus; no two
        /// dots and no two minus signs anywhere; a match of the anchored real or integer pattern;
        /// and not a lone minus. For example "-.5" and ".5" pass, while "5." fails because the real
        /// pattern must end in a digit and the integer pattern allows no dot. An empty string
        /// fails, and null makes IsMatch throw ArgumentNullException.
        /// </summary>
        public bool IsNumber(String strNumber)
        {
            Regex objNotNumberPattern = new Regex("[^0-9.-]");

            Regex objTwoDotPattern = new Regex("[0-9]*[.][0-9]*[.][0-9]*");

            Regex objTwoMinusPattern = new Regex("[0-9]*[-][0-9]*[-][0-9]*");

            String strValidRealPattern = "^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$";

            String strValidIntegerPattern = "^([-]|[0-9])[0-9]*$";
            
            Regex objNumberPattern = new Regex("(" + strValidRealPattern + ")|(" + strValidIntegerPattern + ")");

            return !objNotNumberPattern.IsMatch(strNumber) &&
                    !objTwoDotPattern.IsMatch(strNumber) &&
                    !objTwoMinusPattern.IsMatch(strNumber) &&
                    objNumberPattern.IsMatch(strNumber)&&
                    !strNumber.Trim().Equals("-");
        }

        public bool IsEmail(String Email)
        {
            String sFormula = "^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$";

            Regex regex = new Regex(sFormula);

            if (regex.IsMatch(Email))
                return true;
            else
                return false;
        }

        public string FormatDate(DateTime dte, string format)
        {
            // Codes are compared upper-cased, so "mdy" works; an unknown code falls back to
            // MM/dd/yyyy, and a null format throws on ToUpper.
            if (format.ToUpper() == "DMYHS")
            {
                format = string.Format("{0:MM/dd/yyyy HH:mm}", dte);
            }
            else if (format.ToUpper() == "DMYHST")
            {
                format = string.Format("{0:MM/dd/yyyy hh:mm tt}", dte);
            }
            else if (format.ToUpper() == "TT")
            {
                format = string.Format("{0:hh:mm tt}", dte);
            }
            else if (format.ToUpper() == "DMYHSE")
            {
                // These digits are literal, so the time shown is always 23, 59 and 59 whatever dte
                // holds.
                format = string.Format("{0:MM/dd/yyyy 23:59:59}", dte);
            }
            else if (format.ToUpper() == "DMY")
            {
                format = string.Format("{0:dd/MM/yyyy}", dte);
            }
            else if (format.ToUpper() == "MDY")
            {
                format = string.Format("{0:MM/dd/yyyy}", dte);
            }
            else if (format.ToUpper() == "YMD")
            {
                format = string.Format("{0:yyyy/MM/dd}", dte);
            }
            else
            {
                format = string.Format("{0:MM/dd/yyyy}", dte);
            }

            // In a custom format '/' becomes the current culture's date separator; this turns a
            // '-' separator back into '/'.
            format = format.Replace("-", "/");
            return format;
        }

        public bool IsMoney(String strNumber)
        {
            // Whitespace is stripped before matching, so the \s* parts never consume anything. A
            // currency sign may come before or after the number; "1,234.56" and "1234" both match.
            String strValidMoneyPattern = @"^(\$|€|Fr.|£|kr|R?)\s*(((([1-9](,\d{3}){3})|([1-9]\d{0,2}(,\d{3}){0,2})|(\d{1,10}))(\.\d{1,2}))|((([1-9](.\d{3}){3})|([1-9]\d{0,2}(.\d{3}){0,2})|(\d{1,10}))(\,\d{1,2}))|((([1-9]('\d{3}){3})|([1-9]\d{0,2}('\d{3}){0,2})|(\d{1,10}))(\.\d{1,2})?))\s*(\$|€|Fr.|£|kr|R?)$";

            Regex objMoneyPattern = new Regex(strValidMoneyPattern); // for money format

            String strNoWhiteSpace = Regex.Replace(strNumber, @"\s", "");

            if (objMoneyPattern.IsMatch(strNoWhiteSpace))
                return true;
            else
                return false;
        }

        public double RemoveWhiteSpace(String money)
        {
            String strNoWhiteSpace = Regex.Replace(money, @"\s", "");

            String amount = "";
            try
            {
                amount = (strNoWhiteSpace.Length > 0) ? strNoWhiteSpace : "0.00";
            }
            catch
            {
                amount = "";
            }
            return Convert.ToDouble(amount);
        }
    }
}
