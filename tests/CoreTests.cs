/*
 * End-to-end tests that drive the running site over HTTP through WebSession and seed or check rows
 * directly through DatabaseAccessClass. Tests that add data tag their rows with eight characters
 * of a new GUID, so repeated runs don't collide and assertions can pick out their own rows. They
 * cover sign-in, the session guard on content pages, log-out, dashboard counts and lists, the
 * analyses pager, error-page encoding, anonymous posts, and release of a mail attachment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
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
            // Master-page controls render with the ctl00_ prefix; the dashboard link must carry
            // the activePage class.
            Assert.Matches("id=\"ctl00_HR\"", session.Html);
            Assert.Matches("id=\"ctl00_Dash\" class=\"activePage\"", session.Html);
        }

        [Fact]
        public void WrongPasswordEndsOnTheSignInPage()
        {
            WebSession session = new WebSession();
            session.Get("LoginPage.aspx");
            // A rejected password leaves the browser on the sign-in page.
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
            // The counts are read before seeding, so the assertions check deltas and tolerate rows
            // already in the database.
            int samples = Count(session.Html, "lblSampleCount");
            int requests = Count(session.Html, "lblNoRequests");

            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            Products.DataLayer.DatabaseAccessClass db = WebSession.Db();
            db.DBInsert("INSERT INTO tblAnalysis (fld_Analysis_Code, fld_Analysis_Name) VALUES ('" + tag + "', 'Analysis " + tag + "')");
            db.DBInsert("INSERT INTO tblRequest_Detail (fld_Lab_Ref, fld_Company_ID, fld_Item_ID, fld_Request_Date) VALUES ('R" + tag + "', 1, '2', GETDATE())");
            string requestId = db.DBGetValue("SELECT fld_Request_ID FROM tblRequest_Detail WHERE fld_Lab_Ref = 'R" + tag + "'");
            // Two items on one request, with status 1 and status 4. The page is expected to show
            // them as Receiving and Verification.
            db.DBInsert("INSERT INTO tblItem_Detail (fld_Request_ID, fld_Lab_NO, fld_Batch_Code, fld_Status) VALUES (" + requestId + ", '1', 'A" + tag + "', 1), (" + requestId + ", '2', 'B" + tag + "', 4)");
            // The join pairs each item of the request with the new analysis, giving two result
            // rows.
            db.DBInsert("INSERT INTO tblResult (fld_ItemDetail_ID, fld_Analysis_ID) SELECT i.fld_ItemDetail_ID, a.fld_Analysis_ID FROM tblItem_Detail i, tblAnalysis a WHERE i.fld_Request_ID = " + requestId + " AND a.fld_Analysis_Code = '" + tag + "'");

            string html = session.Get("DashBoard.aspx");
            // Two new items add 2 samples, and one request adds 1.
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
            // Four analyses, each with a result on the same item, add rows so that the analyses
            // list has a second page to reach.
            for (int i = 0; i < 4; i++)
            {
                db.DBInsert("INSERT INTO tblAnalysis (fld_Analysis_Code, fld_Analysis_Name) VALUES ('P" + tag + i + "', 'Analysis')");
                db.DBInsert("INSERT INTO tblResult (fld_ItemDetail_ID, fld_Analysis_ID) SELECT i.fld_ItemDetail_ID, a.fld_Analysis_ID FROM tblItem_Detail i, tblAnalysis a WHERE i.fld_Batch_Code = 'P" + tag + "' AND a.fld_Analysis_Code = 'P" + tag + i + "'");
            }

            WebSession session = WebSession.SignedIn();
            string firstPage = Regex.Match(session.Html, "<table id=\"tblTopAnalysis\">.*?</table>", RegexOptions.Singleline).Value;
            // Posts the pager's next-page button by its posted control name.
            string html = session.Post("lvAnlDataPager$ctl00$ctl01");
            string secondPage = Regex.Match(html, "<table id=\"tblTopAnalysis\">.*?</table>", RegexOptions.Singleline).Value;
            Assert.Contains("<td>", secondPage);
            // Only the analyses table is compared, so other parts of the page may change without
            // failing the test.
            Assert.NotEqual(firstPage, secondPage);
        }

        [Fact]
        public void ErrorPageShowsItsMessageAndWithoutSessionSendsToSignIn()
        {
            WebSession session = WebSession.SignedIn();
            Assert.Contains("Something failed", session.Get("ErrorPage.aspx?ErrorMessage=Something+failed"));
            // The message contains <, & and >, and it must come back HTML-encoded rather than as
            // raw markup.
            Assert.Contains("Weight must be &lt; 5 &amp; &gt; 0", session.Get("ErrorPage.aspx?ErrorMessage=" + Uri.EscapeDataString("Weight must be < 5 & > 0")));

            WebSession anonymous = new WebSession();
            anonymous.Get("ErrorPage.aspx?ErrorMessage=Something+failed");
            Assert.EndsWith("/WebPages/LoginPage.aspx", anonymous.Url.AbsolutePath);
        }

        [Fact]
        public void MasterPageSendsAnonymousGetAndPostToSignInAndSavesNothing()
        {
            WebSession anonymous = new WebSession();
            string html = anonymous.Get("AnalysisAdmin.aspx");
            Assert.EndsWith("/WebPages/LoginPage.aspx", anonymous.Url.AbsolutePath);
            Assert.DoesNotContain("Chemistry Laboratory", html);

            // The page's form as a signed-in user got it, with a new group filled in, posted without a session
            string code = "M" + Guid.NewGuid().ToString("N").Substring(0, 8);
            WebSession form = WebSession.SignedIn();
            form.Get("AnalysisAdmin.aspx");
            // The captured fields include the page's hidden state, so the post looks like a real
            // submit. Keys go through FieldName so they match the names in that form.
            Dictionary<string, string> fields = form.FormFields();
            Dictionary<string, string> group = new Dictionary<string, string>
            {
                { "txtGroupName", "Group " + code }, { "txtGroupCode", code }, { "txtLeadTime", "2" }, { "txtProdTime", "1" },
                { "txtCapacity", "20" }, { "txtQAcode", "0" }, { "txtWeight", "5" }, { "ddlDept", "1" }, { "btnSave", "Save" }
            };
            foreach (KeyValuePair<string, string> field in group)
                fields[form.FieldName(field.Key)] = field.Value;
            string body = string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            // This client has no signed-in session. The form must be redirected to sign-in and
            // must not run Save.
            HttpResponseMessage response = anonymous.Client.PostAsync(WebSession.BaseUrl + "AnalysisAdmin.aspx",
                new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
            Assert.EndsWith("/WebPages/LoginPage.aspx", response.RequestMessage.RequestUri.AbsolutePath);
            Assert.DoesNotContain("Chemistry Laboratory", response.Content.ReadAsStringAsync().Result);
            // Zero rows with the group code shows the Save handler did not run.
            Assert.Equal("0", WebSession.Db().DBGetValue("SELECT COUNT(*) FROM tblAnalysis_Group WHERE fld_AnalysisGroup_Code = '" + code + "'"));
        }

        [Fact]
        public void SentMailReleasesItsAttachment()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "Leave form");
            Products.BusinessLogic.csEmail email = new Products.BusinessLogic.csEmail();
            email.To.Add("admin@taldaren.local");
            email.Subject = "Leave form";
            email.Body = "The form is attached.";
            email.Attachments.Add(file);
            email.SendEmail();
            // Opening with FileShare.None throws IOException if any handle to the file is still
            // open, so the test fails when SendEmail keeps the attachment locked.
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
            File.Delete(file);
        }

        private static int Count(string html, string label)
        {
            // Matches the label's id, its text up to ": ", and the digits before the next tag. For
            // example, lblSampleCount">Samples: 12< gives 12. With no match the group is empty and
            // Convert throws FormatException.
            return Convert.ToInt32(Regex.Match(html, label + "\">[^<]*: (\\d+)<").Groups[1].Value);
        }
    }
}
