using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Products.Tests
{
    public class CoreTests
    {
        [Fact]
        public void SignInLandsOnTheDashboardInsideTheMasterPage()
        {
            WebSession session = WebSession.SignedIn();
            Assert.EndsWith("/WebPages/DashBoard.aspx", session.Url.AbsolutePath);
            Assert.Contains("Thandi Mokoena", session.Html);
            Assert.Matches("id=\"ctl00_HR\"", session.Html);
            Assert.Matches("id=\"ctl00_Dash\" class=\"activePage\"", session.Html);
        }

        [Fact]
        public void WrongPasswordEndsOnTheSignInPage()
        {
            WebSession session = new WebSession();
            session.Get("LoginPage.aspx");
            session.Post("btnLogin", new Dictionary<string, string> { { "txtUserName", WebSession.UserName }, { "txtPassword", "wrong" } });
            Assert.EndsWith("/WebPages/LoginPage.aspx", session.Url.AbsolutePath);
        }

        [Fact]
        public void ContentPageWithoutSessionRedirectsToSignIn()
        {
            WebSession session = new WebSession();
            session.Get("DashBoard.aspx");
            Assert.EndsWith("/WebPages/LoginPage.aspx", session.Url.AbsolutePath);
        }

        [Fact]
        public void LogOutEndsTheSession()
        {
            WebSession session = WebSession.SignedIn();
            session.Post("btnLogOut");
            Assert.EndsWith("/WebPages/LoginPage.aspx", session.Url.AbsolutePath);
            session.Get("DashBoard.aspx");
            Assert.EndsWith("/WebPages/LoginPage.aspx", session.Url.AbsolutePath);
        }

        [Fact]
        public void DashboardCountsAndListsThisWeeksSamplesRequestsAndAnalyses()
        {
            WebSession session = WebSession.SignedIn();
            int samples = Count(session.Html, "lblSampleCount");
            int requests = Count(session.Html, "lblNoRequests");

            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            Products.DataLayer.DatabaseAccessClass db = WebSession.Db();
            db.DBInsert("INSERT INTO tblAnalysis (fld_Analysis_Code, fld_Analysis_Name) VALUES ('" + tag + "', 'Analysis " + tag + "')");
            db.DBInsert("INSERT INTO tblRequest_Detail (fld_Lab_Ref, fld_Company_ID, fld_Item_ID, fld_Request_Date) VALUES ('R" + tag + "', 1, '2', GETDATE())");
            string requestId = db.DBGetValue("SELECT fld_Request_ID FROM tblRequest_Detail WHERE fld_Lab_Ref = 'R" + tag + "'");
            db.DBInsert("INSERT INTO tblItem_Detail (fld_Request_ID, fld_Lab_NO, fld_Batch_Code, fld_Status) VALUES (" + requestId + ", '1', 'A" + tag + "', 1), (" + requestId + ", '2', 'B" + tag + "', 4)");
            db.DBInsert("INSERT INTO tblResult (fld_ItemDetail_ID, fld_Analysis_ID) SELECT i.fld_ItemDetail_ID, a.fld_Analysis_ID FROM tblItem_Detail i, tblAnalysis a WHERE i.fld_Request_ID = " + requestId + " AND a.fld_Analysis_Code = '" + tag + "'");

            string html = session.Get("DashBoard.aspx");
            Assert.Equal(samples + 2, Count(html, "lblSampleCount"));
            Assert.Equal(requests + 1, Count(html, "lblNoRequests"));
            Assert.Contains("<td>B" + tag + "</td><td>Verification</td>", html);
            Assert.Contains("<td>A" + tag + "</td><td>Receiving</td>", html);
            Assert.Contains("<td>R" + tag + "</td><td>2</td>", html);
        }

        [Fact]
        public void AnalysesPagerShowsTheNextPage()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            Products.DataLayer.DatabaseAccessClass db = WebSession.Db();
            db.DBInsert("INSERT INTO tblRequest_Detail (fld_Lab_Ref, fld_Company_ID) VALUES ('P" + tag + "', 1)");
            db.DBInsert("INSERT INTO tblItem_Detail (fld_Request_ID, fld_Batch_Code) SELECT fld_Request_ID, 'P" + tag + "' FROM tblRequest_Detail WHERE fld_Lab_Ref = 'P" + tag + "'");
            for (int i = 0; i < 4; i++)
            {
                db.DBInsert("INSERT INTO tblAnalysis (fld_Analysis_Code, fld_Analysis_Name) VALUES ('P" + tag + i + "', 'Analysis')");
                db.DBInsert("INSERT INTO tblResult (fld_ItemDetail_ID, fld_Analysis_ID) SELECT i.fld_ItemDetail_ID, a.fld_Analysis_ID FROM tblItem_Detail i, tblAnalysis a WHERE i.fld_Batch_Code = 'P" + tag + "' AND a.fld_Analysis_Code = 'P" + tag + i + "'");
            }

            WebSession session = WebSession.SignedIn();
            string firstPage = Regex.Match(session.Html, "<table id=\"tblTopAnalysis\">.*?</table>", RegexOptions.Singleline).Value;
            string html = session.Post("lvAnlDataPager$ctl00$ctl01");
            string secondPage = Regex.Match(html, "<table id=\"tblTopAnalysis\">.*?</table>", RegexOptions.Singleline).Value;
            Assert.Contains("<td>", secondPage);
            Assert.NotEqual(firstPage, secondPage);
        }

        [Fact]
        public void ErrorPageShowsItsMessageAndWithoutSessionSendsToSignIn()
        {
            WebSession session = WebSession.SignedIn();
            Assert.Contains("Something failed", session.Get("ErrorPage.aspx?ErrorMessage=Something+failed"));

            WebSession anonymous = new WebSession();
            anonymous.Get("ErrorPage.aspx?ErrorMessage=Something+failed");
            Assert.EndsWith("/WebPages/LoginPage.aspx", anonymous.Url.AbsolutePath);
        }

        private static int Count(string html, string label)
        {
            return Convert.ToInt32(Regex.Match(html, label + "\">[^<]*: (\\d+)<").Groups[1].Value);
        }
    }
}
