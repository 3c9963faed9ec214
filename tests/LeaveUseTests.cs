/*
 * Integration tests that drive the leave pages of a running web application over HTTP through
 * WebSession, then check the outcome in the page HTML, in database rows read with
 * DatabaseAccessClass, and in a mail log file. xUnit builds a new instance for every test, so the
 * constructor seeds a fresh leave type, manager, group and employee for each one, all tagged with
 * a random key. Helpers insert applications and attachments straight into the database, open
 * sessions as the admin applying for the employee or as the manager, and read form fields back.
 * Rows must exist before a page is loaded, because the assertions expect them in the dropdowns and
 * grids the page renders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Products.DataLayer;
using Xunit;

namespace Products.Tests
{
    /// <summary>
    /// Leave in use: applications with attachments, starting balances, decisions on requests, the leave report, e-mail.
    /// Each test makes its own leave type, a group with its manager and 10 days of that type, and an employee in the group; admin applies for the employee.
    /// </summary>
    public class LeaveUseTests
    {
        /// <summary>
        /// Post-back target of the grid on both the apply and the balance pages; event arguments
        /// such as "SelectRow$0", "Sort$Days" or "Page$2" pick the row, sort column or page.
        /// </summary>
        private const string Grid = "ctl00$cphMainPan$grvLeaveApplications";
        /// <summary>
        /// Post-back target of the stored-files grid; "DownloadRecord$0" returns the first file's
        /// body and "DeleteRecord$0" removes it.
        /// </summary>
        private const string Files = "ctl00$cphMainPan$grvStoredFiles";

        private readonly DatabaseAccessClass _db = WebSession.Db();
        /// <summary>
        /// First 8 hex digits of a GUID in "N" format, which has no hyphens. The key is appended to
        /// every name, user name, address and reference, so text assertions match only this test's
        /// rows in a shared database.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _typeId;
        private readonly string _employeeId;

        /// <summary>
        /// Order matters: the manager must exist before the group that references it, and the type
        /// and group before the relation rows that join them.
        /// </summary>
        public LeaveUseTests()
        {
            _typeId = _db.DBGetValue("INSERT INTO tbl_TALDAREN_LeaveType (fld_Name) VALUES ('Annual " + _key + "') RETURNING fld_Id");
            string managerId = User("m", "Manager");
            string groupId = _db.DBGetValue("INSERT INTO tbl_TALDAREN_LeaveGroup (fld_Name, fld_ManagerId) VALUES ('Lab " + _key + "', " + managerId + ") RETURNING fld_Id");
            _employeeId = User("n", "Naledi");
            // Gives the group 10 days of the new type; tests read this back as "10 Days Remaining"
            // and build on it, e.g. 10 plus a starting balance of 4 gives 14.
            _db.DBInsert("INSERT INTO tbl_TALDAREN_LeaveGroupLeaveTypeRelation (fld_LeaveGroupId, fld_LeaveTypeId, fld_NumberOfDays) VALUES (" + groupId + ", " + _typeId + ", 10)");
            _db.DBInsert("INSERT INTO tbl_TALDAREN_LeaveGroupEmployeeRelation (fld_LeaveGroupId, fld_EmployeeId) VALUES (" + groupId + ", " + _employeeId + ")");
        }

        /// <summary>
        /// Inserts a user whose login is prefix plus key, with password "pw" and the key as last
        /// name, so pages show "FirstName key". The employment date is exactly five years before
        /// today; the first test expects the employee among staff whose cycle ends this month.
        /// </summary>
        private string User(string prefix, string firstName)
        {
            return _db.DBGetValue("INSERT INTO tblUser (fld_User_Name, fld_Password, fld_First_Name, fld_Last_Name, ContEmail, fld_EmploymentDate) VALUES ('" + prefix + _key
                + "', 'pw', '" + firstName + "', '" + _key + "', '" + prefix + _key + "@taldaren.local', '" + Text(DateTime.Today.AddYears(-5), "MM/dd/yyyy") + "') RETURNING fld_User_ID");
        }

        private WebSession Manager()
        {
            // The login page is loaded first so the following post submits that page's form; the
            // session is left on the requests page, ready for the grid post-backs the tests send
            // next.
            WebSession session = new WebSession();
            session.Get("LoginPage.aspx");
            session.Post("btnLogin", new Dictionary<string, string> { { "txtUserName", "m" + _key }, { "txtPassword", "pw" } });
            session.Get("Leave_Requests.aspx");
            return session;
        }

        private static string Text(DateTime date, string format)
        {
            // Invariant culture keeps "/" as a literal slash; under a culture such as de-DE the
            // "/" in a custom format would become that culture's date separator.
            return date.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>A Monday at least the given number of days ahead.</summary>
        private static DateTime Monday(int days)
        {
            // Moves forward to the next Monday, or stays put if the date already is one. Example:
            // a Wednesday (3) gets (1 - 3 + 7) % 7 = 5 days added; a Sunday (0) gets 1.
            DateTime date = DateTime.Today.AddDays(days);
            return date.AddDays(((int)DayOfWeek.Monday - (int)date.DayOfWeek + 7) % 7);
        }

        private string Application(string status, DateTime from, int days)
        {
            // Inserts an application directly, bypassing the page; the end date is days - 1
            // calendar days after the start, so 5 days from a Monday end on its Friday. The
            // reference "R" plus key is what the apply page shows in its reference field.
            return _db.DBGetValue("INSERT INTO tbl_TALDAREN_LeaveApplication (fld_EmployeeId, fld_LeaveTypeId, fld_TotalDays, fld_StartDate, fld_EndDate, fld_Status, fld_Reference) VALUES ("
                + _employeeId + ", " + _typeId + ", " + days + ", '" + Text(from, "MM/dd/yyyy") + "', '" + Text(from.AddDays(days - 1), "MM/dd/yyyy") + "', '" + status + "', 'R" + _key + "') RETURNING fld_Id");
        }

        private void Attachment(string applicationId, string content)
        {
            // Attaches a file to an application through the parent table name and id. The body is
            // stored as bytes with PostgreSQL convert_to, and its size is the content's length in
            // characters; the name is always "note.txt", which the tests look for in the files
            // grid.
            _db.DBInsert("INSERT INTO tbl_TALDAREN_UploadedFiles (fld_ParentTable, fld_ParentId, fld_FileName, fld_FileSize, fld_FileContentType, fld_FileData) VALUES ('tbl_TALDAREN_LeaveApplication', "
                + applicationId + ", 'note.txt', '" + content.Length + "', 'text/plain', convert_to('" + content + "', 'UTF8'))");
        }

        private WebSession ApplyFor()
        {
            // Signs in as the admin and posts the employee dropdown, so every later post in this
            // session applies for the seeded employee rather than the signed-in user.
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_Apply.aspx");
            session.Post("ddlEmployee", new Dictionary<string, string> { { "ddlEmployee", _employeeId } });
            return session;
        }

        private static string Field(WebSession session, string id)
        {
            string value;
            // Maps the control id to its posted name and returns "" when the field is absent, so a
            // missing field and an empty one look the same to assertions.
            return session.FormFields().TryGetValue(session.FieldName(id), out value) ? value : "";
        }

        /// <summary>Uploads a file through the FileUpload page, in the session's cookies, without leaving the session's page.</summary>
        internal static void Upload(WebSession session, string fileName, string content)
        {
            // Uses the session's own HttpClient, so the upload shares its cookies while the
            // session's current page stays as it was.
            HttpClient client = session.Client;
            string url = WebSession.BaseUrl + "FileUploadPages/FileUpload.aspx";
            MultipartFormDataContent form = new MultipartFormDataContent();
            // Copies every hidden input so the post carries the page's state; the pattern only
            // matches inputs written with type, name, id and value in that order.
            foreach (Match m in Regex.Matches(client.GetStringAsync(url).Result, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form.Add(new StringContent(m.Groups[2].Value), m.Groups[1].Value);
            // Sending the button's name and value makes the post count as a click on Upload.
            form.Add(new StringContent("Upload"), "uploadProgressBar$btnUpload");
            // ASCII encoding turns any non-ASCII character into '?', so content is kept to plain
            // text.
            ByteArrayContent file = new ByteArrayContent(Encoding.ASCII.GetBytes(content));
            file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("text/plain");
            form.Add(file, "uploadProgressBar$fileUpload", fileName);
            // The response must echo the file name, showing the upload was accepted before the
            // test goes on.
            Assert.Contains(fileName, client.PostAsync(url, form).Result.Content.ReadAsStringAsync().Result);
        }

        private static string Mail()
        {
            // The log lies two directories above the test assembly's folder; FileShare.ReadWrite
            // lets it be read while the mail writer still holds it open.
            string path = Path.Combine(Path.GetDirectoryName(typeof(LeaveUseTests).Assembly.Location), "..", "..", ".run", "smtp.log");
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        [Fact]
        public void ApplyFirstDisplayListsTypesEmployeesAndStaffWhoseCycleEndsThisMonth()
        {
            WebSession session = WebSession.SignedIn();
            string html = session.Get("Leave_Apply.aspx");
            Assert.Contains(">Annual " + _key + "</option>", html);
            Assert.Contains(">Naledi " + _key + "</option>", html);
            // "[^<]*" keeps the match inside one text run, between the notice and the employee's
            // name.
            Assert.Matches("leave cycles within this month\\.[^<]*Naledi " + _key + " started on", html);
        }

        [Fact]
        public void ApplySaveComputesWorkingDaysStoresAttachmentAndMailsSupervisor()
        {
            WebSession session = ApplyFor();
            // The file is uploaded before the application exists; the query at the end expects it
            // linked to the application saved later.
            Upload(session, "doctor" + _key + ".txt", "rest needed");
            // 10 days come from the group relation and nothing is pending yet.
            Assert.Contains("10 Days Remaining / 0 Days Pending Decision", session.Post("ddlType", new Dictionary<string, string> { { "ddlType", _typeId } }));
            // Starting on a Monday, 5 days run Monday to Friday, so the page is expected to fill
            // date-to with from + 4.
            DateTime from = Monday(30);
            session.Post("txtDateFrom", new Dictionary<string, string> { { "txtDateFrom", Text(from, "yyyy/MM/dd") } });
            session.Post("txtDays", new Dictionary<string, string> { { "txtDays", "5" } });
            Assert.Equal(Text(from.AddDays(4), "yyyy/MM/dd"), Field(session, "txtDateTo"));

            string html = session.Post("btnAdd", new Dictionary<string, string> { { "txtComment", "Family visit" } });
            Assert.Contains("background-color:Yellow", html);
            // Finds the saved row by its days, pending status "P" and comment; an empty result
            // would mean nothing was saved.
            string id = _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_LeaveApplication WHERE fld_EmployeeId = " + _employeeId + " AND fld_TotalDays = 5 AND fld_Status = 'P' AND fld_Comment = 'Family visit'");
            Assert.NotEqual("", id);
            Assert.Equal("rest needed", _db.DBGetValue("SELECT convert_from(fld_FileData, 'UTF8') FROM tbl_TALDAREN_UploadedFiles WHERE fld_ParentId = " + id + " AND fld_FileName = 'doctor" + _key + ".txt'"));
            // The subject carries the type name and employee, and the recipient is the manager's
            // address from the seeded user.
            Assert.Contains("Subject: Annual " + _key + " Application of Naledi " + _key, Mail());
            Assert.Contains("To: m" + _key + "@taldaren.local", Mail());
        }

        [Fact]
        public void ApplyBeyondTheDaysRemainingAsksForUnpaidDaysAndAcceptSavesThem()
        {
            WebSession session = ApplyFor();
            // Asking for 12 days against 10 remaining; the page is expected to report the 12 - 10
            // = 2 excess days and turn the button into Accept.
            session.Post("ddlType", new Dictionary<string, string> { { "ddlType", _typeId } });
            session.Post("txtDateFrom", new Dictionary<string, string> { { "txtDateFrom", Text(Monday(60), "yyyy/MM/dd") } });
            session.Post("txtDays", new Dictionary<string, string> { { "txtDays", "12" } });
            string html = session.Post("btnAdd");
            Assert.Contains("2 Days", html);
            Assert.Contains("value=\"Accept\"", html);
            // The second click on the same button accepts the excess, and the row is expected with
            // 2 unpaid days.
            session.Post("btnAdd");
            Assert.NotEqual("", _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_LeaveApplication WHERE fld_EmployeeId = " + _employeeId + " AND fld_TotalDays = 12 AND fld_UnpaidDays = 2"));
        }

        [Fact]
        public void ApplySelectAnAcceptedApplicationRecallItAndClear()
        {
            // The application is the employee's only one, so "SelectRow$0" selects it.
            string id = Application("A", Monday(20), 3);
            WebSession session = ApplyFor();
            session.Post(Grid, null, "SelectRow$0");
            Assert.Equal("Accepted", Field(session, "txtStatus"));
            // The field's text starts with a space before the label.
            Assert.Equal(" Reference Code: R" + _key, Field(session, "txtReferenceCode"));

            string html = session.Post("btnRecall");
            // Recalling an accepted application is expected to set its status to "X".
            Assert.Equal("X", _db.DBGetValue("SELECT fld_Status FROM tbl_TALDAREN_LeaveApplication WHERE fld_Id = " + id));
            Assert.Contains("background-color:BlueViolet", html);
            Assert.Contains(">Recalled<", html);

            // Clearing resets the form, so the reference is empty and the button goes back to
            // Save.
            session.Post("btnClear");
            Assert.Equal("", Field(session, "txtReferenceCode"));
            Assert.Contains("value=\"Save\"", session.Html);
        }

        [Fact]
        public void ApplyUpdateAPendingApplicationDownloadAndDeleteItsAttachment()
        {
            string id = Application("P", Monday(20), 2);
            Attachment(id, "scan " + _key);
            WebSession session = ApplyFor();
            Assert.Contains("note.txt", session.Post(Grid, null, "SelectRow$0"));
            // The download response is the file body itself, so afterwards the session no longer
            // holds the page.
            Assert.Equal("scan " + _key, session.Post(Files, null, "DownloadRecord$0"));

            // A new session is opened because the download replaced the page the next post-backs
            // need.
            session = ApplyFor();
            session.Post(Grid, null, "SelectRow$0");
            // A selected pending application turns the button into Update.
            Assert.Contains("value=\"Update\"", session.Html);
            session.Post("btnAdd", new Dictionary<string, string> { { "txtComment", "Updated " + _key } });
            Assert.NotEqual("", _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_LeaveApplication WHERE fld_Id = " + id + " AND fld_Comment = 'Updated " + _key + "'"));
            session.Post(Grid, null, "SelectRow$0");
            // After deletion, the grid must no longer list the file and no attachment row may
            // remain for the application.
            Assert.DoesNotContain("note.txt", session.Post(Files, null, "DeleteRecord$0"));
            Assert.Equal("", _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_UploadedFiles WHERE fld_ParentId = " + id));
        }

        [Fact]
        public void ApplySortAndPageTheApplications()
        {
            // Eleven applications with status "R", one week apart, lasting 1 to 11 days, give the
            // grid more than one page.
            for (int i = 1; i <= 11; i++)
                Application("R", Monday(7 * i), i);
            WebSession session = ApplyFor();
            string html = session.Post(Grid, null, "Sort$Days");
            // The test expects the first sort on Days to put the 11-day application in the first
            // row.
            Assert.Matches("Select</a></td><td>Annual " + _key + "</td><td>[^<]*</td><td>[^<]*</td><td>11.0</td>", html);
            Assert.Contains("background-color:Red", html);
            html = session.Post(Grid, null, "Page$2");
            // Page 2 is expected to hold the 1-day application, the last after sorting.
            Assert.Matches("Select</a></td><td>Annual " + _key + "</td><td>[^<]*</td><td>[^<]*</td><td>1.0</td>", html);
        }

        [Fact]
        public void ApplyRefusesAWeekendStartAndCountsTheWorkingDaysOfARange()
        {
            WebSession session = ApplyFor();
            DateTime monday = Monday(30);
            session.Post("txtDateFrom", new Dictionary<string, string> { { "txtDateFrom", Text(monday, "yyyy/MM/dd") } });
            // Monday to Monday + 11 spans 12 calendar days, two full working weeks, so 10 working
            // days are expected.
            session.Post("txtDateTo", new Dictionary<string, string> { { "txtDateTo", Text(monday.AddDays(11), "yyyy/MM/dd") } });
            Assert.Equal("10", Field(session, "txtDays"));

            // Monday - 2 is a Saturday, which the page must refuse with a message and a disabled
            // save button.
            string html = session.Post("txtDateFrom", new Dictionary<string, string> { { "txtDateFrom", Text(monday.AddDays(-2), "yyyy/MM/dd") } });
            Assert.Contains("Please Make sure Day From is not a  Weekend or Public Holidays", html);
            // Picks out only the save button's tag so "disabled" is checked on that button and not
            // elsewhere.
            Assert.Contains("disabled=\"disabled\"", Regex.Match(html, "<input[^>]*btnAdd[^>]*>").Value);
        }

        [Fact]
        public void BalanceSaveAStartingBalanceSelectItSortPageAndTheTypeShowsItsDaysRemaining()
        {
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_Balance.aspx");
            session.Post("ddlEmployee", new Dictionary<string, string> { { "ddlEmployee", _employeeId } });
            session.Post("ddlType", new Dictionary<string, string> { { "ddlType", _typeId } });
            string html = session.Post("btnAdd", new Dictionary<string, string> { { "txtDays", "4" }, { "txtDateFrom", "2026/01/01" }, { "txtDateTo", "2026/12/31" }, { "txtComment", "Carried " + _key } });
            Assert.Contains("<td>Carried " + _key + "</td>", html);
            // The starting balance of 4 is expected saved as an active row.
            Assert.NotEqual("", _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_LeaveBalance WHERE fld_UserId = " + _employeeId + " AND fld_IsActive AND fld_StartingBalance = 4"));

            // Reposting the type refreshes the summary: 10 from the group plus the 4 just saved
            // gives 14.
            Assert.Contains("14 Days Remaining / 0 Days Pending Decision", session.Post("ddlType", new Dictionary<string, string> { { "ddlType", _typeId } }));
            session.Post(Grid, null, "SelectRow$0");
            Assert.Equal("Carried " + _key, Field(session, "txtComment"));
            Assert.Equal("2026/12/31", Field(session, "txtDateTo"));

            // Ten inactive balances of 11 to 20 days make eleven rows, enough for a second page.
            for (int i = 1; i <= 10; i++)
                _db.DBInsert("INSERT INTO tbl_TALDAREN_LeaveBalance (fld_UserId, fld_LeaveTypeId, fld_StartingBalance, fld_CycleDate, fld_Description, fld_IsActive) VALUES ("
                    + _employeeId + ", " + _typeId + ", " + (10 + i) + ", '01/01/2025', 'Old " + i + "', false)");
            // The page is reloaded and the employee chosen again so the grid shows the rows
            // inserted behind its back.
            session.Get("Leave_Balance.aspx");
            session.Post("ddlEmployee", new Dictionary<string, string> { { "ddlEmployee", _employeeId } });
            // Sorting on the starting balance is expected to put 20.0, the largest, first.
            Assert.Matches("Select</a></td><td>Annual " + _key + "</td><td>20.0</td>", session.Post(Grid, null, "Sort$StartingBalance"));
            // After that sort, page 2 is expected to hold the 4-day balance, the smallest.
            Assert.Matches("Select</a></td><td>Annual " + _key + "</td><td>4.0</td>", session.Post(Grid, null, "Page$2"));
        }

        [Fact]
        public void BalanceUpdateSavesTheActiveFlagAsShown()
        {
            // fld_IsActive is left out, so the column's default applies to this row.
            _db.DBInsert("INSERT INTO tbl_TALDAREN_LeaveBalance (fld_UserId, fld_LeaveTypeId, fld_StartingBalance, fld_CycleDate, fld_Description) VALUES (" + _employeeId + ", " + _typeId + ", 3, '01/01/2026', 'x')");
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_Balance.aspx");
            session.Post("ddlEmployee", new Dictionary<string, string> { { "ddlEmployee", _employeeId } });
            session.Post(Grid, null, "SelectRow$0");
            // Checks the checkbox is on the form, so the null posted next clears a field that was
            // really shown.
            Assert.True(session.FormFields().ContainsKey(session.FieldName("chkIsActive")));
            // Posting null for the checkbox stands for an unchecked box; the saved flag must then
            // read False.
            session.Post("btnAdd", new Dictionary<string, string> { { "chkIsActive", null } });
            Assert.Equal("False", _db.DBGetValue("SELECT fld_IsActive FROM tbl_TALDAREN_LeaveBalance WHERE fld_UserId = " + _employeeId));
        }

        [Fact]
        public void RequestsManagerAcceptsWithACommentDownloadsTheAttachmentAndTheApplicantIsMailed()
        {
            // Pending application 40 days ahead, the only request waiting for this manager.
            string id = Application("P", Monday(40), 3);
            Attachment(id, "form " + _key);
            WebSession session = Manager();
            session.Post("ctl00$cphMainPan$grvLeaveRequests", null, "SelectRow$0");
            Assert.Equal("Naledi " + _key, Field(session, "txtEmployee"));
            Assert.Equal("Annual " + _key, Field(session, "txtLeaveType"));
            // The download replaces the session's page, so the requests page is loaded again below
            // before the decision.
            Assert.Equal("form " + _key, session.Post(Files, null, "DownloadRecord$0"));

            session.Get("Leave_Requests.aspx");
            session.Post("ctl00$cphMainPan$grvLeaveRequests", null, "SelectRow$0");
            // Decision "A" with a comment; once it is saved the list is expected to be empty.
            string html = session.Post("btnUpdate", new Dictionary<string, string> { { "ddlDecision", "A" }, { "txtSupervisorCom", "Enjoy " + _key } });
            Assert.Contains("No requests waiting for a decision.", html);
            // The row must carry status "A", a supervisor id and the manager's comment.
            Assert.Equal("A", _db.DBGetValue("SELECT fld_Status FROM tbl_TALDAREN_LeaveApplication WHERE fld_Id = " + id + " AND fld_SupervisorId IS NOT NULL AND fld_SupervisorComment = 'Enjoy " + _key + "'"));
            string mail = Mail();
            Assert.Contains("To: n" + _key + "@taldaren.local", mail);
            Assert.Contains("Manager " + _key + " has commited to Accept your leave request.", mail);
            // Besides the mail log, the application is expected to record the message in its
            // e-mail log table.
            Assert.NotEqual("", _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_EmailLog WHERE fld_Message LIKE '%n" + _key + "@taldaren.local%'"));
        }

        [Fact]
        public void RequestsWithNoDaysRemainingCanOnlyBeRejected()
        {
            // An accepted 10-day application uses the whole entitlement of 10 days.
            Application("A", Monday(10), 10);
            Application("P", Monday(40), 2);
            // Only the pending application is waiting, so row 0 is the 2-day request.
            string html = Manager().Post("ctl00$cphMainPan$grvLeaveRequests", null, "SelectRow$0");
            Assert.Contains("aspNetDisabled", Regex.Match(html, "<select[^>]*ddlDecision[^>]*>").Value);
            // With nothing left, the decision list is expected to be disabled with "R"
            // preselected.
            Assert.Contains("selected=\"selected\" value=\"R\"", html);
        }

        [Fact]
        public void SpecialLeaveAssignedCountsItsAllocatedDaysInApplyRequestsAndReport()
        {
            // A special type carries its own 4 allocated days instead of a group entitlement.
            string specialId = _db.DBGetValue("INSERT INTO tbl_TALDAREN_LeaveType (fld_Name, fld_SpecialLeave, fld_AllocatedDays) VALUES ('Study " + _key + "', true, 4) RETURNING fld_Id");
            _db.DBInsert("INSERT INTO tbl_TALDAREN_SpecialLeaveManagement (fld_LeaveTypeId, fld_EmployeeId) VALUES (" + specialId + ", " + _employeeId + ")");
            Assert.Contains("4 Days Remaining / 0 Days Pending Decision", ApplyFor().Post("ddlType", new Dictionary<string, string> { { "ddlType", specialId } }));
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_Apply.aspx");
            // Without the employee chosen the page is expected to show 0 days, since the type is
            // assigned only to the seeded employee.
            Assert.Contains("0 Days Remaining / 0 Days Pending Decision", session.Post("ddlType", new Dictionary<string, string> { { "ddlType", specialId } }));

            // No status is given, so the column default applies; the manager's grid is expected to
            // list the row as waiting.
            string id = _db.DBGetValue("INSERT INTO tbl_TALDAREN_LeaveApplication (fld_EmployeeId, fld_LeaveTypeId, fld_TotalDays, fld_StartDate, fld_EndDate, fld_Reference) VALUES ("
                + _employeeId + ", " + specialId + ", 2, '" + Text(Monday(30), "MM/dd/yyyy") + "', '" + Text(Monday(30).AddDays(1), "MM/dd/yyyy") + "', 'S" + _key + "') RETURNING fld_Id");
            WebSession manager = Manager();
            manager.Post("ctl00$cphMainPan$grvLeaveRequests", null, "SelectRow$0");
            manager.Post("btnUpdate", new Dictionary<string, string> { { "ddlDecision", "A" }, { "txtSupervisorCom", "Study well" } });
            Assert.Equal("A", _db.DBGetValue("SELECT fld_Status FROM tbl_TALDAREN_LeaveApplication WHERE fld_Id = " + id));

            // After the 2 accepted days, 4 - 2 = 2 remain.
            Assert.Contains("2 Days Remaining / 0 Days Pending Decision", ApplyFor().Post("ddlType", new Dictionary<string, string> { { "ddlType", specialId } }));
            session.Get("Leave_Report.aspx");
            // The report row is expected to read 4 allocated, 2 used, 0 pending and 2 remaining.
            Assert.Contains("<td>Naledi " + _key + "</td><td>Study " + _key + "</td><td>4.0</td><td>2.0</td><td>0.0</td><td>2.0</td>", session.Post("btnExportToExcel"));
        }

        [Fact]
        public void ReportShowsBalancesForTodayAsAtADateAndExportsToExcel()
        {
            // An accepted 3-day application at least 30 days ahead.
            Application("A", Monday(30), 3);
            WebSession session = WebSession.SignedIn();
            Assert.Contains("DaysRemaining", session.Get("Leave_Report.aspx"));
            Assert.DoesNotContain("txtDateToo", session.Html);
            // The current report is expected to show 10, 3 used, 0 pending and 10 - 3 = 7
            // remaining, and the export lands on the Excel page.
            Assert.Contains("<td>Naledi " + _key + "</td><td>Annual " + _key + "</td><td>10.0</td><td>3.0</td><td>0.0</td><td>7.0</td>", session.Post("btnExportToExcel"));
            Assert.EndsWith("ExcelExportPage.aspx", session.Url.AbsolutePath);

            session.Get("Leave_Report.aspx");
            // Report type "D" is expected to show the as-at date box, which the current report
            // hides.
            Assert.Contains("txtDateToo", session.Post("ddlReportType", new Dictionary<string, string> { { "ddlReportType", "D" } }));
            Assert.Contains("DaysRemaining", session.Post("btnGenerate", new Dictionary<string, string> { { "txtDateToo", Text(DateTime.Today, "yyyy/MM/dd") } }));
            // As at today the leave, starting at least 30 days later, is not expected to count
            // yet, so all 10 days remain.
            Assert.Contains("<td>Naledi " + _key + "</td><td>Annual " + _key + "</td><td>10.0</td><td>0.0</td><td>0.0</td><td>10.0</td>", session.Post("btnExportToExcel"));
        }

        [Fact]
        public void BalanceOfAHalfDayIsSavedAsHalfADayAndKeptOnUpdate()
        {
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_Balance.aspx");
            session.Post("ddlEmployee", new Dictionary<string, string> { { "ddlEmployee", _employeeId } });
            session.Post("ddlType", new Dictionary<string, string> { { "ddlType", _typeId } });
            // An empty day count with the half-day box ticked is expected to store 0.5.
            session.Post("btnAdd", new Dictionary<string, string> { { "txtDays", "" }, { "chbHalfDay", "on" }, { "txtDateFrom", "2026/01/01" }, { "txtDateTo", "2026/12/31" } });
            Assert.Equal("0.5", _db.DBGetValue("SELECT fld_StartingBalance FROM tbl_TALDAREN_LeaveBalance WHERE fld_UserId = " + _employeeId));

            session.Post(Grid, null, "SelectRow$0");
            // Selecting the row must tick the half-day box again, so saving unchanged keeps 0.5
            // rather than resetting it.
            Assert.Equal("on", Field(session, "chbHalfDay"));
            session.Post("btnAdd");
            Assert.Equal("0.5", _db.DBGetValue("SELECT fld_StartingBalance FROM tbl_TALDAREN_LeaveBalance WHERE fld_UserId = " + _employeeId));
        }

        [Fact]
        public void BalanceKeepsItsFractionUnderACommaDecimalCulture()
        {
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under de-DE the decimal separator is a comma, so 2.5 is formatted as "2,5" by
            // culture-sensitive code.
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Saves through the business object rather than the page, so the thread culture
                // set above applies to its code.
                Products.BusinessObjects.csLeaveBalance balance = new Products.BusinessObjects.csLeaveBalance();
                balance.Initialize(0, Convert.ToInt32(_employeeId), Convert.ToInt32(_typeId), "Carried " + _key, "", "", new DateTime(2026, 1, 1), new DateTime(2026, 12, 31));
                balance.StartingBalance = 2.5;
                balance.IsActive = true;
                balance.InsertOrUpdate();
            }
            finally
            {
                // Restores the thread's culture even if saving throws, so later code on this
                // thread keeps its culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            // Read back with a point as separator, so the fraction must survive the comma culture.
            Assert.Equal("2.5", _db.DBGetValue("SELECT fld_StartingBalance FROM tbl_TALDAREN_LeaveBalance WHERE fld_UserId = " + _employeeId + " AND fld_Description = 'Carried " + _key + "'"));
        }

        [Fact]
        public void ReportExportOfAMalformedDateLandsOnTheErrorPage()
        {
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_Report.aspx");
            session.Post("ddlReportType", new Dictionary<string, string> { { "ddlReportType", "D" } });
            // Month 13 and day 45 cannot parse; the export is expected to send the browser to the
            // error page.
            session.Post("btnExportToExcel", new Dictionary<string, string> { { "txtDateToo", "2026/13/45" } });
            Assert.EndsWith("ErrorPage.aspx", session.Url.AbsolutePath);
        }
    }
}
