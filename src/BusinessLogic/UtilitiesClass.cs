using System;
using System.Text.RegularExpressions;

namespace Products.BusinessLogic
{
    /// <summary>
    /// This is the main class  which contains the useful functions needed while developing a web application
    /// </summary>
    /// <remarks>
    /// Description : This is main utilities class that checks whether input strings are numbers or e-mail addresses
    /// </remarks>
    public class UtilitiesClass
    {
        #region "Methods"

        /// <summary>
        /// This method checks a string if it is number or not
        /// </summary>
        /// <param name="strNumber">Any string</param>
        /// <returns>True or False</returns>
        public static bool IsNumber(String strNumber)
        {
            // A null input makes the first IsMatch throw ArgumentNullException, while an empty
            // string fails the final pattern and returns false.
            Regex objNotNumberPattern = new Regex("[^0-9.-]");
            Regex objTwoDotPattern = new Regex("[0-9]*[.][0-9]*[.][0-9]*");
            Regex objTwoMinusPattern = new Regex("[0-9]*[-][0-9]*[-][0-9]*");
            // The [-.] alternative admits a leading "-." as in "-.5", but a trailing dot as in
            // "5." fails both patterns and is rejected.
            String strValidRealPattern = "^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$";
            String strValidIntegerPattern = "^([-]|[0-9])[0-9]*$";
            //  should not allow spaces and minus sign alone
            Regex objNumberPattern = new Regex("(" + strValidRealPattern + ")|(" + strValidIntegerPattern + ")");
            // A lone "-" matches the integer pattern, so only the last test rejects it; "1.2.3" is
            // caught by the two-dot pattern instead.
            return (!objNotNumberPattern.IsMatch(strNumber) && !objTwoDotPattern.IsMatch(strNumber) && !objTwoMinusPattern.IsMatch(strNumber) &&
                objNumberPattern.IsMatch(strNumber) && !strNumber.Trim().Equals("-"));
        }//end of IsNumber

        /// <summary>
        /// This method checks a string if it is Email or not
        /// </summary>
        /// <param name="Email">String</param>
        /// <returns>True or False</returns>
        public static bool IsEmail(string Email)
        {
            string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                  @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                  @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";

            Regex re = new Regex(strRegex);
            if (re.IsMatch(Email))
                return (true);
            else
                return (false);
        }

        #endregion
    }
}
