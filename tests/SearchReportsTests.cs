/*
 * Runs the report search, report generation and export, file download, the auto-complete service
 * and a few helper classes. NewUser must run first in a test: it creates a company, a lab and a
 * user, links them, signs in, and stores the three ids that AddRequest and the other seed helpers
 * read. Inserts use RETURNING to hand back new ids through Id. Assertions count table cells in the
 * returned HTML or call the business classes directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Products.DataLayer;
using Xunit;

namespace Products.Tests
{
    /// <summary>
    /// Search, Report (with Excel export), ViewFilesPage, DownloadsPage, the auto-complete service and the screens with no logic.
    /// Each test signs in as a new user with a company and a lab of its own, so that the lists hold only its rows.
    /// </summary>
    public class SearchReportsTests
    {
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly DatabaseAccessClass _db = WebSession.Db();
        /// <summary>
        /// These three ids stay 0 until NewUser sets them.
        /// </summary>
        private int _userId;
        private int _companyId;
        private int _labId;

        /// <summary>
        /// Runs an insert whose RETURNING clause yields the new id as a single value, and converts
        /// it to int.
        /// </summary>
        private int Id(string insert)
        {
            return Convert.ToInt32(_db.DBGetValue(insert));
        }

        private WebSession NewUser()
        {
            _companyId = Id("INSERT INTO tblCompany (fld_Company_Code, fld_Company_Name) VALUES ('C', 'Client " + _key + "') RETURNING fld_Company_ID");
            _labId = Id("INSERT INTO tblLab (fld_Name, fld_Code) VALUES ('Lab " + _key + "', 'L') RETURNING fld_ID");
            _userId = Id("INSERT INTO tblUser (fld_User_Name, fld_Password, fld_First_Name, fld_Last_Name) VALUES ('u" + _key + "', 'pw', 'Ann', 'Lee') RETURNING fld_User_ID");
            // Positional values: user id first, then company id. The lab relation below follows
            // the same order.
            _db.DBInsert("INSERT INTO tblUser_Company_Relation VALUES (" + _userId + ", " + _companyId + ")");
            _db.DBInsert("INSERT INTO tblUser_Lab_Relation VALUES (" + _userId + ", " + _labId + ")");
            WebSession session = new WebSession();
            session.Get("LoginPage.aspx");
            // Signs in through the real login page, so the returned session carries the signed-in
            // state.
            session.Post("btnLogin", new Dictionary<string, string> { { "txtUserName", "u" + _key }, { "txtPassword", "pw" } });
            return session;
        }

        // A completed request of the user's company and lab, requested daysAgo days ago
        private int AddRequest(string labRef, int daysAgo)
        {
            // fld_Request_Date is today minus daysAgo; with 40 it lands forty days back.
            // DateCompleted is now. The row's supplier id S plus key keeps it this test's own.
            return Id("INSERT INTO tblRequest_Detail (fld_Lab_Ref, fld_Lab_ID, fld_Company, fld_Company_ID, fld_Requestor, fld_Item_Desc, fld_Item_Supplier_ID, fld_Request_Date, DateCompleted) VALUES ('"
                + labRef + "', " + _labId + ", 'Client', " + _companyId + ", " + _userId + ", 'Water', 'S" + _key + "', DATEADD(day, -" + daysAgo + ", GETDATE()), GETDATE()) RETURNING fld_Request_ID");
        }

        // A request with one sample (lab no L<key>, batch B<key>) and two reportable results
        private void AddSampleWithResults()
        {
            int request = AddRequest("R" + _key, 0);
            int item = Id("INSERT INTO tblItem_Detail (fld_Request_ID, fld_Lab_NO, fld_Batch_Code) VALUES (" + request + ", 'L" + _key + "', 'B" + _key + "') RETURNING fld_ItemDetail_ID");
            // Two analyses, A and M plus key, with results 7.25 and 12.5. The grid report is
            // expected to show them as columns in that order.
            foreach (string[] result in new[] { new[] { "A", "7.25" }, new[] { "M", "12.5" } })
            {
                int analysis = Id("INSERT INTO tblAnalysis (fld_Analysis_Code, fld_Analysis_Name) VALUES ('X', '" + result[0] + _key + "') RETURNING fld_Analysis_ID");
                _db.DBInsert("INSERT INTO tblResult (fld_ItemDetail_ID, fld_Analysis_ID, fld_Result) VALUES (" + item + ", " + analysis + ", '" + result[1] + "')");
            }
        }

        private static int Rows(string html, string text)
        {
            // Counts cells whose text starts with the given value; escaping keeps the key literal.
            // "R"+key counts every R<key>-n row.
            return Regex.Matches(html, "<td>" + Regex.Escape(text)).Count;
        }

        [Fact]
        public void SearchFirstDisplayListsTheCompanysRecentReportsAndTheLabs()
        {
            WebSession session = NewUser();
            // One request inside the default window and one far outside it; the test expects only
            // the 3-day-old one.
            AddRequest("R" + _key + "new", 3);
            AddRequest("R" + _key + "old", 40);
            string html = session.Get("Search.aspx");
            Assert.Contains("Client " + _key, html);
            Assert.Contains("Lab " + _key, html);
            Assert.Contains("R" + _key + "new", html);
            Assert.DoesNotContain("R" + _key + "old", html);
            Assert.Contains("1 Records Found", html);
        }

        [Fact]
        public void SearchFindsReportsByTheTextTypedWithinTheDates()
        {
            WebSession session = NewUser();
            AddRequest("R" + _key + "today", 0);
            AddRequest("R" + _key + "early", 20);
            AddRequest("X" + _key, 0);
            session.Get("Search.aspx");
            // The lower-case text must still match the R rows, and the X row must not. The
            // 20-day-old request must fall outside the default dates.
            string html = session.Post("btnSearch", new Dictionary<string, string> { { "txtLabNo", "r" + _key } });
            Assert.Contains("R" + _key + "today", html);
            Assert.DoesNotContain("R" + _key + "early", html);
            Assert.DoesNotContain("X" + _key, html);
            Assert.Contains("1 Records Found", html);
        }

        [Fact]
        public void SearchViewOpensTheFilesOfTheRequest()
        {
            WebSession session = NewUser();
            int request = AddRequest("R" + _key, 0);
            _db.DBInsert("INSERT INTO tblRequest_Files (fld_Request_ID, fld_FileName, fld_Description) VALUES (" + request + ", 'report.pdf', 'COA " + _key + "')");
            session.Get("Search.aspx");
            // View$0 is the grid's view command for its first row.
            string html = session.Post("grvReports", null, "View$0");
            Assert.EndsWith("ViewFilesPage.aspx?RequestId=" + request, session.Url.ToString());
            Assert.Contains("COA " + _key, html);
        }

        [Fact]
        public void SearchPagesThroughTheReportsAndTheSearchResults()
        {
            WebSession session = NewUser();
            // Twelve R requests and one X request, all dated yesterday.
            for (int i = 0; i < 12; i++)
                AddRequest("R" + _key + "-" + i, 1);
            AddRequest("X" + _key, 1);
            string html = session.Get("Search.aspx");
            // The first display shows ten rows.
            Assert.Equal(10, Rows(html, "R" + _key) + Rows(html, "X" + _key));
            session.Post("btnSearch", new Dictionary<string, string> { { "txtLabNo", "R" + _key } });
            // Page 2 of the R search holds the last 2 of its 12 rows and no X row, so paging
            // reruns the search rather than the default list.
            html = session.Post("grvReports", null, "Page$2");
            Assert.Equal(2, Rows(html, "R" + _key));
            Assert.Equal(0, Rows(html, "X" + _key));
        }

        [Fact]
        public void SearchRunsWithTheDatesShownWhenOnlyToIsChanged()
        {
            WebSession session = NewUser();
            AddRequest("R" + _key + "past", 3);
            AddRequest("R" + _key + "today", 0);
            session.Get("Search.aspx");
            // Only To is posted, set to yesterday. From keeps the value already on the page, so
            // the 3-day-old request is found and today's is not.
            string html = session.Post("btnSearch", new Dictionary<string, string> { { "txtLabNo", "R" + _key }, { "txtDateTo", DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy") } });
            Assert.Contains("R" + _key + "past", html);
            Assert.DoesNotContain("R" + _key + "today", html);
            Assert.Contains("1 Records Found", html);
        }

        [Fact]
        public void SearchPagesADateOnlySearch()
        {
            WebSession session = NewUser();
            for (int i = 0; i < 12; i++)
                AddRequest("R" + _key + "-" + i, 2);
            AddRequest("X" + _key, 1);
            session.Get("Search.aspx");
            string day = DateTime.Today.AddDays(-2).ToString("dd/MM/yyyy");
            // From and To are both two days back, matching the twelve R rows but not the
            // one-day-old X.
            Assert.Contains("12 Records Found", session.Post("btnSearch", new Dictionary<string, string> { { "txtDateFrom", day }, { "txtDateTo", day } }));
            string html = session.Post("grvReports", null, "Page$2");
            // Page 2 must keep the date-only search: still 12 found, with the remaining 2.
            Assert.Contains("12 Records Found", html);
            Assert.Equal(2, Rows(html, "R" + _key));
            Assert.Equal(0, Rows(html, "X" + _key));
        }

        [Fact]
        public void ViewFilesDownloadSendsTheFileAsPdf()
        {
            WebSession session = NewUser();
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "%PDF-1.4 " + _key);
            int request = AddRequest("R" + _key, 0);
            // The full temp-file path is stored as the file name.
            int fileId = Id("INSERT INTO tblRequest_Files (fld_Request_ID, fld_FileName, fld_Description) VALUES (" + request + ", '" + file + "', 'COA') RETURNING fld_File_ID");
            session.Get("ViewFilesPage.aspx?RequestId=" + request);
            string html = session.Post("grvDownloads", null, "Download$0");
            // The download command answers with a script that opens DownloadsPage for this file
            // id.
            Assert.Contains("window.open('../WebPages/DownloadsPage.aspx?id=" + fileId + "')", html);
            using (HttpClient client = new HttpClient())
            {
                // Fetched directly by URL with a separate client, outside the session.
                HttpResponseMessage response = client.GetAsync(WebSession.BaseUrl + "DownloadsPage.aspx?id=" + fileId).Result;
                Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType.ToLowerInvariant());
                Assert.Equal("%PDF-1.4 " + _key, response.Content.ReadAsStringAsync().Result);
            }
            File.Delete(file);
        }

        [Fact]
        public void DownloadOfAnUnknownFileEndsOnTheErrorPage()
        {
            WebSession session = WebSession.SignedIn();
            // Id 0 names no file, and the request must end on the error page.
            session.Get("DownloadsPage.aspx?id=0");
            Assert.Contains("ErrorPage.aspx", session.Url.ToString());
        }

        [Fact]
        public void ReportListsReloadWhenTheLabOrTheCompanyChanges()
        {
            WebSession session = NewUser();
            // A second company and lab are linked to the same user. One sample is scheduled for
            // each cross pairing: Site B is second company with first lab, Site C is first company
            // with second lab.
            int company2 = Id("INSERT INTO tblCompany (fld_Company_Code, fld_Company_Name) VALUES ('C', 'Client " + _key + " 2') RETURNING fld_Company_ID");
            int lab2 = Id("INSERT INTO tblLab (fld_Name, fld_Code) VALUES ('Lab " + _key + " 2', 'L') RETURNING fld_ID");
            _db.DBInsert("INSERT INTO tblUser_Company_Relation VALUES (" + _userId + ", " + company2 + ")");
            _db.DBInsert("INSERT INTO tblUser_Lab_Relation VALUES (" + _userId + ", " + lab2 + ")");
            _db.DBInsert("INSERT INTO tblScheduleSamples (fld_CompanyId, fld_LabId, fld_Item_Desc, fld_Item_Supplier_ID) VALUES ("
                + company2 + ", " + _labId + ", 'Site B" + _key + "', 'B'), (" + _companyId + ", " + lab2 + ", 'Site C" + _key + "', 'C')");
            string html = session.Get("Report.aspx");
            Assert.Contains("Results per sample", html);
            html = session.Post("ddlCompany", new Dictionary<string, string> { { "ddlLab", _labId.ToString() }, { "ddlCompany", company2.ToString() } });
            Assert.Contains("Site B" + _key, html);
            // Only ddlLab is posted here. The test expects Site C to appear and Site B to drop
            // out.
            html = session.Post("ddlLab", new Dictionary<string, string> { { "ddlLab", lab2.ToString() } });
            Assert.Contains("Site C" + _key, html);
            Assert.DoesNotContain("Site B" + _key, html);
        }

        [Fact]
        public void ReportGenerateShowsTheReportAndExportsItToExcel()
        {
            WebSession session = NewUser();
            AddRequest("R" + _key, 0);
            session.Get("Report.aspx");
            string html = session.Post("btnGenerateReport", new Dictionary<string, string> { { "ddlReports", "stp_Report_Requests" } });
            Assert.Contains("<td>R" + _key + "</td>", html);
            Assert.Contains("1 Records Found", html);
            // Export must redirect to ExcelExportPage, whose body is the report as an HTML table.
            html = session.Post("btnExport");
            Assert.EndsWith("ExcelExportPage.aspx", session.Url.AbsolutePath);
            Assert.StartsWith("<table", html);
            Assert.Contains("<td>R" + _key + "</td>", html);
        }

        [Fact]
        public void ReportGenerateOfAGridReportPivotsTheResults()
        {
            WebSession session = NewUser();
            AddSampleWithResults();
            session.Get("Report.aspx");
            string html = session.Post("btnGenerateReport", new Dictionary<string, string> { { "ddlReports", "stp_Report_ResultsGRID" } });
            // The grid report turns analysis names into column headers and puts one sample per
            // row: lab number, batch, then each result.
            Assert.Contains("<th scope=\"col\">A" + _key + "</th><th scope=\"col\">M" + _key + "</th>", html);
            Assert.Contains("<td>L" + _key + "</td><td>B" + _key + "</td><td>7.25</td><td>12.5</td>", html);
        }

        [Fact]
        public void ReportSearchFindsTheResultsOfALabNumber()
        {
            WebSession session = NewUser();
            AddSampleWithResults();
            session.Get("Report.aspx");
            string html = session.Post("btnSearch", new Dictionary<string, string> { { "ddlReports", "stp_Report_Requests" }, { "txtLabNo", "L" + _key } });
            // The request report lists one row per result, so the sample's two results give 2
            // records.
            Assert.Contains("2 Records Found", html);
            Assert.Contains("<td>A" + _key + "</td>", html);
            // The second search names only the grid report type and expects the same sample
            // pivoted.
            html = session.Post("btnSearch", new Dictionary<string, string> { { "ddlReports", "stp_Report_ResultsGRID" } });
            Assert.Contains("<td>L" + _key + "</td><td>B" + _key + "</td><td>7.25</td><td>12.5</td>", html);
        }

        [Fact]
        public void ReportPagesThroughTheReport()
        {
            WebSession session = NewUser();
            for (int i = 0; i < 12; i++)
                AddRequest("R" + _key + "-" + i, 0);
            session.Get("Report.aspx");
            // Twelve requests of today: ten on the first page, the other 2 on page 2.
            string html = session.Post("btnGenerateReport", new Dictionary<string, string> { { "ddlReports", "stp_Report_Requests" } });
            Assert.Equal(10, Rows(html, "R" + _key));
            html = session.Post("grvReports", null, "Page$2");
            Assert.Equal(2, Rows(html, "R" + _key));
        }

        [Fact]
        public void ReportPagesTheSearchAfterASearch()
        {
            WebSession session = NewUser();
            int item = Id("INSERT INTO tblItem_Detail (fld_Request_ID, fld_Lab_NO, fld_Batch_Code) VALUES (" + AddRequest("R" + _key, 0) + ", 'L" + _key + "', 'B" + _key + "') RETURNING fld_ItemDetail_ID");
            // One sample with twelve results, each under its own analysis A<key>-i.
            for (int i = 0; i < 12; i++)
                _db.DBInsert("INSERT INTO tblResult (fld_ItemDetail_ID, fld_Analysis_ID, fld_Result) VALUES (" + item + ", "
                    + Id("INSERT INTO tblAnalysis (fld_Analysis_Code, fld_Analysis_Name) VALUES ('X', 'A" + _key + "-" + i + "') RETURNING fld_Analysis_ID") + ", '" + i + "')");
            session.Get("Report.aspx");
            Assert.Contains("12 Records Found", session.Post("btnSearch", new Dictionary<string, string> { { "ddlReports", "stp_Report_Requests" }, { "txtLabNo", "L" + _key } }));
            // Page 2 of the search holds the last 2 of the 12 result rows.
            Assert.Equal(2, Rows(session.Post("grvReports", null, "Page$2"), "A" + _key));
        }

        [Fact]
        public void ReportExportAfterASearchExportsTheSearchForTheUserAlone()
        {
            WebSession session = NewUser();
            AddSampleWithResults();
            session.Get("Report.aspx");
            session.Post("btnSearch", new Dictionary<string, string> { { "ddlReports", "stp_Report_Requests" }, { "txtLabNo", "L" + _key } });
            string html = session.Post("btnExport");
            Assert.Contains("<td>A" + _key + "</td>", html);
            Assert.Contains("<td>M" + _key + "</td>", html);
            // The export page is fetched again with the session's client, and its response must be
            // marked Cache-Control private.
            HttpResponseMessage response = session.Client.GetAsync(WebSession.BaseUrl + "ExcelExportPage.aspx").Result;
            Assert.True(response.Headers.CacheControl.Private);
        }

        [Fact]
        public void AMistypedDateLandsOnTheErrorPage()
        {
            WebSession session = NewUser();
            AddRequest("R" + _key, 0);
            session.Get("Report.aspx");
            session.Post("btnGenerateReport", new Dictionary<string, string> { { "ddlReports", "stp_Report_Requests" } });
            // The From date cannot be parsed, since no month 13 exists. The same goes for To on
            // the search page below.
            session.Post("btnExport", new Dictionary<string, string> { { "txtDateFrom", "31/13/2026" } });
            Assert.Contains("ErrorPage.aspx", session.Url.ToString());
            session.Get("Search.aspx");
            session.Post("btnSearch", new Dictionary<string, string> { { "txtDateTo", "31/13/2026" } });
            Assert.Contains("ErrorPage.aspx", session.Url.ToString());
        }

        [Fact]
        public void ReportSearchOfAUserWithoutLabsFindsNothing()
        {
            // A user name that does not exist has no labs, so the search must return an empty
            // first table.
            DataSet ds = new Products.BusinessObjects.Report().GetSearchCriteria("L" + _key, "", "", "", "", DateTime.Today, DateTime.Today, 0, 0, "nobody" + _key);
            Assert.Equal(0, ds.Tables[0].Rows.Count);
        }

        [Fact]
        public void SearchPagesAllTheReportsWhenFromIsAfterTo()
        {
            WebSession session = NewUser();
            for (int i = 0; i < 12; i++)
                AddRequest("R" + _key + "-" + i, 2);
            // The X request is 40 days old, outside the first search's dates.
            AddRequest("X" + _key, 40);
            session.Get("Search.aspx");
            string day = DateTime.Today.AddDays(-2).ToString("dd/MM/yyyy");
            session.Post("btnSearch", new Dictionary<string, string> { { "txtDateFrom", day }, { "txtDateTo", day } });
            // From is moved to today, after To, while paging. The test expects the whole list: 13
            // records, and 3 on page 2 after the first ten.
            string html = session.Post("grvReports", new Dictionary<string, string> { { "txtDateFrom", DateTime.Today.ToString("dd/MM/yyyy") } }, "Page$2");
            Assert.Contains("13 Records Found", html);
            Assert.Equal(3, Rows(html, "R" + _key) + Rows(html, "X" + _key));
        }

        [Fact]
        public void SearchSamplesFindsAClientExactlyAndKeepsTheDatesForEveryCriterion()
        {
            // The session is not needed; NewUser is called only for the company and lab it seeds.
            NewUser();
            AddRequest("R" + _key + "new", 0);
            AddRequest("R" + _key + "old", 40);
            csUtilities util = new csUtilities();
            // With this lab's id, both requests whose company is exactly Client are found, the
            // 40-day-old one included.
            DataTable found = util.SearchSamples(true, "", "", "", "Client", "", "", false, DateTime.Today, DateTime.Today, _labId.ToString());
            Assert.Equal(2, found.Rows.Count);
            // Adding the report number and a range around today must leave only the new request.
            found = util.SearchSamples(false, "R" + _key, "", "", "Client", "", "", true, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), _labId.ToString());
            Assert.Equal("R" + _key + "new", ((DataRow)Assert.Single(found.Rows))["Report No"]);
        }

        [Fact]
        public void SingleRowHeaderReportTakesNamesWithAnApostrophe()
        {
            // A summary layout keyed S plus key: Analysis and Result as column headers, Contact as
            // row header, with counts as aggregates.
            _db.DBInsert("INSERT INTO tblReport_Summary (fld_Code, fld_Online, fld_ColumnHeaderFields, fld_RowHeaderFields, fld_SortRows, fld_SortColumns, fld_Value, fld_Agregate, fld_AgregateRows) VALUES ('S"
                + _key + "', 'N', 'Analysis,Result', 'Contact', 'Contact', 'Analysis', 'Result', 'Count(Result)', 'Count(Contact)')");
            DataSet ds = new DataSet();
            DataTable data = ds.Tables.Add();
            data.Columns.Add("Contact");
            data.Columns.Add("Analysis");
            data.Columns.Add("Result");
            // The apostrophes in names and values must pass through building the table as literal
            // text.
            data.Rows.Add("O'Brien", "O'Neil test", "5");
            data.Rows.Add("O'Brien", "pH", "7");
            DataTable table = new csUtilities().CreateDataTableSingleRowHeader(ds, "S" + _key);
            // The expected cells are the counts and values the layout is meant to produce for
            // these two rows.
            Assert.Equal("1", table.Rows[0]["O'Neil test"]);
            Assert.Equal("7", table.Rows[1]["pH"]);
            Assert.Equal("2", table.Rows[1]["Contact"]);
        }

        [Fact]
        public void RequestNumbersGeneratedAtTheSameTimeAreAllDifferent()
        {
            List<string> numbers = new List<string>();
            // Forty calls for one date, at most eight at a time.
            Parallel.For(0, 40, new ParallelOptions { MaxDegreeOfParallelism = 8 }, i =>
            {
                string number = new Products.BusinessObjects.RequestDetail().GenerateRequestNumber("2026/12/15");
                // List<T> is not thread-safe, so adds are serialised.
                lock (numbers)
                    numbers.Add(number);
            });
            // Forty distinct numbers means no two calls got the same number.
            Assert.Equal(40, numbers.Distinct().Count());
        }

        [Fact]
        public void ReportWithoutAReportTypeAsksForOne()
        {
            WebSession session = NewUser();
            session.Get("Report.aspx");
            // No ddlReports value is posted.
            Assert.Contains("Please select report type", session.Post("btnGenerateReport"));
        }

        [Fact]
        public void AutoCompleteReturnsTheBatchCodesThatStartWithThePrefix()
        {
            // A sample row with only a batch code set.
            int item = Id("INSERT INTO tblItem_Detail (fld_Batch_Code) VALUES ('BC" + _key + "') RETURNING fld_ItemDetail_ID");
            using (HttpClient client = new HttpClient())
            {
                StringContent body = new StringContent("{\"prefix\":\"bc" + _key + "\"}", Encoding.UTF8, "application/json");
                string json = client.PostAsync("http://127.0.0.1:8080/AutoCompleteSearch.asmx/SearchCustomers", body).Result.Content.ReadAsStringAsync().Result;
                // The lower-case prefix must match the upper-case code. The service returns each
                // code joined to its item id by a dash, wrapped in a d property.
                Assert.Equal("{\"d\":[\"BC" + _key + "-" + item + "\"]}", json);
            }
        }

        [Theory]
        [InlineData("taldarenCalendar.aspx", "Month")]
        [InlineData("AnalysisGroup.aspx", "Analysis group")]
        [InlineData("../WebForm1.aspx", "form1")]
        public void ScreensWithNoLogicOpen(string page, string text)
        {
            WebSession session = WebSession.SignedIn();
            string html = session.Get(page);
            // ../WebForm1.aspx sits one level above the page folder. Dropping ../ leaves the file
            // name that the final path must end with.
            Assert.EndsWith(page.Replace("../", ""), session.Url.AbsolutePath);
            Assert.Contains(text, html);
        }
    }
}
