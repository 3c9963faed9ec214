/*
 * Drives the leave-application pages and the upload store through a signed-in web session, then
 * checks the results by querying the database directly. The constructor builds a fresh leave type,
 * a group whose manager is a new user, and a ten-day allowance linking the two. Employee then adds
 * each later user to that group, so that ApplyFor can open the apply page for them. The tests
 * cover two uploads with the same name on one application, concurrent downloads by two sessions,
 * reading and deleting a file by a large id, and repeated failing downloads of request files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Products.BusinessLogic;
using Products.DataLayer;
using Xunit;

namespace Products.Tests
{
    /// <summary>
    /// Files: attachments uploaded in a session and stored with a leave application, their download, the request files' download.
    /// Each test makes its own leave type and a group with 10 days of that type; its employees join the group.
    /// </summary>
    public class FilesTests
    {
        /// <summary>
        /// Control name of the stored-files grid. It is passed to session.FieldName to build the
        /// event target of the download postback.
        /// </summary>
        private const string Files = "ctl00$cphMainPan$grvStoredFiles";

        private readonly DatabaseAccessClass _db = WebSession.Db();
        /// <summary>
        /// Eight hex digits from a fresh Guid. They go into every name this instance creates, so
        /// rows made by different tests do not collide. The id tests below also parse its leading
        /// digits as hex.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _typeId;
        private readonly string _groupId;

        /// <summary>
        /// Order matters here. Employee("m") runs while _groupId is still null, so the manager is
        /// created without being put in the group. Only after that is the group id stored for later
        /// employees.
        /// </summary>
        public FilesTests()
        {
            _typeId = _db.DBGetValue("INSERT INTO tbl_TALDAREN_LeaveType (fld_Name) VALUES ('Annual " + _key + "') RETURNING fld_Id");
            _groupId = _db.DBGetValue("INSERT INTO tbl_TALDAREN_LeaveGroup (fld_Name, fld_ManagerId) VALUES ('Files " + _key + "', " + Employee("m") + ") RETURNING fld_Id");
            _db.DBInsert("INSERT INTO tbl_TALDAREN_LeaveGroupLeaveTypeRelation (fld_LeaveGroupId, fld_LeaveTypeId, fld_NumberOfDays) VALUES (" + _groupId + ", " + _typeId + ", 10)");
        }

        /// <summary>A user employed five years ago, in the group once it exists (the manager, made first, is not).</summary>
        private string Employee(string prefix)
        {
            // The employment date is five years back. It is written month first with the invariant
            // culture, so the SQL literal does not change with the machine's culture.
            string id = _db.DBGetValue("INSERT INTO tblUser (fld_User_Name, fld_Password, fld_First_Name, fld_Last_Name, fld_EmploymentDate) VALUES ('" + prefix + _key
                + "', 'pw', 'Sipho', '" + _key + "', '" + DateTime.Today.AddYears(-5).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "') RETURNING fld_User_ID");
            if (_groupId != null)
                _db.DBInsert("INSERT INTO tbl_TALDAREN_LeaveGroupEmployeeRelation (fld_LeaveGroupId, fld_EmployeeId) VALUES (" + _groupId + ", " + id + ")");
            return id;
        }

        private static WebSession ApplyFor(string employeeId)
        {
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_Apply.aspx");
            session.Post("ddlEmployee", new Dictionary<string, string> { { "ddlEmployee", employeeId } });
            return session;
        }

        [Fact]
        public void TwoUploadsOfTheSameNameAreBothStoredWithTheApplication()
        {
            string employeeId = Employee("n");
            WebSession session = ApplyFor(employeeId);
            LeaveUseTests.Upload(session, "scan" + _key + ".txt", "first page");
            LeaveUseTests.Upload(session, "scan" + _key + ".txt", "second page");
            session.Post("ddlType", new Dictionary<string, string> { { "ddlType", _typeId } });
            DateTime from = DateTime.Today.AddDays(30);
            // Moves the start to the first Monday on or after the date 30 days ahead. A Wednesday
            // (3) gives (1 - 3 + 7) % 7 = 5 days and a Monday gives 0, so the two requested days
            // are a Monday and a Tuesday.
            from = from.AddDays(((int)DayOfWeek.Monday - (int)from.DayOfWeek + 7) % 7);
            session.Post("txtDateFrom", new Dictionary<string, string> { { "txtDateFrom", from.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) } });
            session.Post("txtDays", new Dictionary<string, string> { { "txtDays", "2" } });
            // The uploads reach the application row only when this save runs; the query below
            // finds them through fld_ParentId.
            session.Post("btnAdd");
            // Decodes each stored file as UTF-8 and joins them in id order with '|'. Had the
            // second upload of the same name replaced the first, only "second page" would come
            // back.
            Assert.Equal("first page|second page", _db.DBGetValue("SELECT string_agg(convert_from(f.fld_FileData, 'UTF8'), '|' ORDER BY f.fld_Id) FROM tbl_TALDAREN_UploadedFiles f "
                + "JOIN tbl_TALDAREN_LeaveApplication a ON a.fld_Id = f.fld_ParentId WHERE a.fld_EmployeeId = " + employeeId));
        }

        [Fact]
        public void TwoUsersDownloadingFilesOfTheSameNameAtOnceEachGetTheirOwn()
        {
            // Two contents of 100000 characters, each a different letter, so any mix-up between
            // the users shows in the full body compared below.
            string[] contents = { new string('a', 100000), new string('b', 100000) };
            Func<string>[] downloads = new Func<string>[2];
            for (int i = 0; i < 2; i++)
            {
                string employeeId = Employee("n" + i);
                // A pending ('P') one-day application 40 days ahead, inserted directly so the test
                // needs no apply postbacks. Its id becomes the file's parent.
                string applicationId = _db.DBGetValue("INSERT INTO tbl_TALDAREN_LeaveApplication (fld_EmployeeId, fld_LeaveTypeId, fld_TotalDays, fld_StartDate, fld_EndDate, fld_Status) VALUES ("
                    + employeeId + ", " + _typeId + ", 1, '" + DateTime.Today.AddDays(40).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "', '"
                    + DateTime.Today.AddDays(40).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "', 'P') RETURNING fld_Id");
                // Both users' files carry the same name, result.txt. The size written is the
                // character count, which equals the byte count for these ASCII letters.
                _db.DBInsert("INSERT INTO tbl_TALDAREN_UploadedFiles (fld_ParentTable, fld_ParentId, fld_FileName, fld_FileSize, fld_FileContentType, fld_FileData) VALUES ('tbl_TALDAREN_LeaveApplication', "
                    + applicationId + ", 'result.txt', '" + contents[i].Length + "', 'text/plain', convert_to('" + contents[i] + "', 'UTF8'))");
                WebSession session = ApplyFor(employeeId);
                session.Post("ctl00$cphMainPan$grvLeaveApplications", null, "SelectRow$0");
                // The page's download postback, sent again on each call
                Dictionary<string, string> fields = session.FormFields();
                // Targets the first stored file of the selected application, which is row 0 of the
                // stored-files grid.
                fields["__EVENTTARGET"] = session.FieldName(Files);
                fields["__EVENTARGUMENT"] = "DownloadRecord$0";
                // The form body is encoded once here and reused, so each call replays the
                // identical postback on this session's own client.
                string body = string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
                // The closure captures this iteration's session and body, both declared inside the
                // loop, so the two functions stay bound to different users.
                downloads[i] = () => session.Client.PostAsync(session.Url, new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
            }
            // Each user's function runs 15 times in sequence inside its own task, and the two
            // tasks run at the same time, so 30 downloads interleave. Every body must equal that
            // user's content.
            Task<string[]>[] runs = downloads.Select(download => Task.Run(() => Enumerable.Range(0, 15).Select(n => download()).ToArray())).ToArray();
            for (int i = 0; i < 2; i++)
                Assert.All(runs[i].Result, received => Assert.Equal(contents[i], received));
        }

        [Fact]
        public void AnUploadedFileWithAnIdBeyond32767IsReadAndDeleted()
        {
            // Five hex digits give 0 to 1048575, so the id lies between 1000000 and 2048575. That
            // is always beyond 32767, and the exact value varies with the key.
            int id = 1000000 + Convert.ToInt32(_key.Substring(0, 5), 16);
            _db.DBInsert("INSERT INTO tbl_TALDAREN_UploadedFiles (fld_Id, fld_ParentTable, fld_ParentId, fld_FileName, fld_FileContentType, fld_FileData) VALUES ("
                + id + ", 'tbl_TALDAREN_LeaveApplication', 0, 'big" + _key + ".txt', 'text/plain', convert_to('large', 'UTF8'))");
            // csUploadFiles is driven directly. Setting Id and Flag 'D' before SelectRecord loads
            // the row, whose name is then checked. Flag 'R' before InsertDeleteRecord removes the
            // row.
            csUploadFiles file = new csUploadFiles();
            file.Id = id;
            file.Flag = 'D';
            file.SelectRecord();
            Assert.Equal("big" + _key + ".txt", file.FileName);
            file.Flag = 'R';
            file.InsertDeleteRecord();
            // The assertion expects an empty string once no row has this id.
            Assert.Equal("", _db.DBGetValue("SELECT fld_Id FROM tbl_TALDAREN_UploadedFiles WHERE fld_Id = " + id));
        }

        [Fact]
        public void FailedRequestFileDownloadsGiveTheirConnectionBack()
        {
            // Six hex digits give 0 to 16777215, so the id falls between 100000000 and 116777215.
            // No file row is inserted for it here, so each download fails.
            int id = 100000000 + Convert.ToInt32(_key.Substring(0, 6), 16);
            // Redirects are not followed, so each response's Location header is read directly; it
            // must point at the error page.
            using (HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                for (int i = 0; i < 20; i++)
                    Assert.Contains("ErrorPage.aspx", client.GetAsync(WebSession.BaseUrl + "DownloadsPage.aspx?id=" + id).Result.Headers.Location.ToString());
            // A connection left open keeps the page's query as its last one
            Assert.InRange(Convert.ToInt32(_db.DBGetValue("SELECT COUNT(*) FROM pg_stat_activity WHERE pid <> pg_backend_pid() AND query LIKE '%fld_File_ID = " + id + "%'")), 0, 3);
        }
    }
}
