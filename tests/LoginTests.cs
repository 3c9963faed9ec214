/*
 * Checks the sign-in page and password storage through WebSession. The first test reads the page's
 * fields and checks that cancel drops a typed name. The second creates a user through UserClass,
 * reads the stored password column directly, and signs in with the old and new passwords.
 */
using System;
using System.Collections.Generic;
using Products.BusinessLogic;
using Products.DataLayer;
using Xunit;

namespace Products.Tests
{
    public class LoginTests
    {
        [Fact]
        public void SignInPageShowsItsFieldsAndCancelEmptiesThem()
        {
            WebSession session = new WebSession();
            string html = session.Get("LoginPage.aspx");
            Assert.Contains("txtUserName", html);
            Assert.Contains("type=\"password\"", html);
            Assert.Contains("btnLogin", html);

            html = session.Post("btnCancel", new Dictionary<string, string> { { "txtUserName", "someone" } });
            Assert.DoesNotContain("someone", html);
            Assert.Contains("btnCancel", html);
        }

        [Fact]
        public void NewAndChangedPasswordsAreStoredHashedAndSignInAcceptsThem()
        {
            // "u" plus eight hex digits of a new GUID gives a user name not used before, such as
            // u3f9a0c1d.
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
            UserClass user = new UserClass { UserName = name, FirstName = "Lerato", LastName = "Dlamini", Password = "First pass", CreatedBy = "1", IsUser = true };
            user.InsertUser();
            DatabaseAccessClass db = WebSession.Db();
            // UserId is read back by name and set on the same object before ChangePassword is
            // called on it.
            user.UserId = Convert.ToInt32(db.DBGetValue("SELECT fld_User_ID FROM tblUser WHERE fld_User_Name = '" + name + "'"));
            // Compared ignoring case, so no part of the plain password may show in the stored
            // value.
            Assert.DoesNotContain("First", db.DBGetValue("SELECT fld_Password FROM tblUser WHERE fld_User_Name = '" + name + "'"), StringComparison.OrdinalIgnoreCase);
            Assert.Contains("Lerato Dlamini", SignIn(name, "First pass"));

            user.ChangePassword("Second pass");
            Assert.DoesNotContain("Second", db.DBGetValue("SELECT fld_Password FROM tblUser WHERE fld_User_Name = '" + name + "'"), StringComparison.OrdinalIgnoreCase);
            // The new password is typed with different letter case, and the test still expects the
            // sign-in to succeed. The old password must then fail.
            Assert.Contains("Lerato Dlamini", SignIn(name, "second PASS"));
            Assert.DoesNotContain("Lerato Dlamini", SignIn(name, "First pass"));
        }

        /// <summary>
        /// A fresh session loads the page before posting so the post carries that page's form
        /// state. The returned HTML holds the user's full name only when sign-in succeeded.
        /// </summary>
        private static string SignIn(string name, string password)
        {
            WebSession session = new WebSession();
            session.Get("LoginPage.aspx");
            return session.Post("btnLogin", new Dictionary<string, string> { { "txtUserName", name }, { "txtPassword", password } });
        }
    }
}
