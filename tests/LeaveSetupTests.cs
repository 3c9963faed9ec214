/*
 * Drives the leave set-up pages through signed-in web sessions and checks the database after each
 * postback. Helpers insert employees, leave types and groups directly by SQL and count matching
 * rows. They also scrape returned HTML: SelectRow pages through any grid until the wanted row's
 * Select link appears, TreeCheckBox yields a tree node's check-box name (which shows which tree
 * holds it), and Input and Message return an input tag and the status label text. The last two
 * tests drive csLeaveGroupLeaveTypeRelation and csLeaveManage directly, one under a comma-decimal
 * culture and one after Initialize.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Products.DataLayer;
using Xunit;

namespace Products.Tests
{
    /// <summary>
    /// Leave set-up: leave types, leave groups, days per group and type, employees in groups, special leave, employee dates.
    /// Every test names its rows with a key of its own.
    /// </summary>
    public class LeaveSetupTests
    {
        /// <summary>
        /// Eight hex digits from a fresh Guid. Names, user names and last names carry it, so
        /// separate tests do not match each other's rows.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly DatabaseAccessClass _db = WebSession.Db();

        private int Count(string table, string condition)
        {
            // Counts rows of a table that match a raw SQL condition. Tests pass conditions with
            // several ANDs to check many columns in one query.
            return Convert.ToInt32(_db.DBGetValue("SELECT COUNT(*) FROM " + table + " WHERE " + condition));
        }

        private int NewEmployee(string firstName)
        {
            // The user name is u plus the key, so one test can make only one such user; the login
            // test signs in with it and the password pw. The last name is the key, so the tree
            // text a test looks for is the first name followed by the key.
            return Convert.ToInt32(_db.DBGetValue("INSERT INTO tblUser (fld_User_Name, fld_Password, fld_First_Name, fld_Last_Name, fld_EmploymentDate) VALUES ('u"
                + _key + "', 'pw', '" + firstName + "', '" + _key + "', '03/01/2021') RETURNING fld_User_ID"));
        }

        private int NewLeaveType(string name, bool special)
        {
            // A special type expires, is special and has 4 allocated days, the number the
            // special-leave page shows. A standard type never expires, is not special and has
            // none.
            return Convert.ToInt32(_db.DBGetValue("INSERT INTO tbl_TALDAREN_LeaveType (fld_Name, fld_NeverExpires, fld_SpecialLeave, fld_AllocatedDays) VALUES ('"
                + name + "', " + (special ? "false, true, 4" : "true, false, 0") + ") RETURNING fld_Id"));
        }

        private int NewGroup(string name)
        {
            // Every group made here has user 1 as its manager.
            return Convert.ToInt32(_db.DBGetValue("INSERT INTO tbl_TALDAREN_LeaveGroup (fld_Name, fld_ManagerId) VALUES ('" + name + "', 1) RETURNING fld_Id"));
        }

        // Presses Select on the grid row whose first column is rowText, paging through the grid until that row shows
        private static string SelectRow(WebSession session, string rowText)
        {
            // Starts from the page last loaded. The page number counts from 2 because page 1 is
            // what is already shown.
            string html = session.Html;
            for (int page = 2; ; page++)
            {
                // Captures both the grid's event target and the SelectRow$n argument from the link
                // in the row whose first cell is rowText, so the helper works on any page's grid.
                Match select = Regex.Match(html, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;(SelectRow\\$\\d+)&#39;\\)\">Select</a></td><td>" + Regex.Escape(rowText) + "</td>");
                if (select.Success)
                    return session.Post(select.Groups[1].Value, null, select.Groups[2].Value);
                // When the row is not on this page, the helper follows the pager link to the next
                // page; a row on page 3, for example, needs a post of Page$2 and then one of
                // Page$3. When no such link exists, the row is not in the grid and the assertion
                // fails.
                Match pager = Regex.Match(html, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;Page\\$" + page + "&#39;\\)");
                Assert.True(pager.Success, rowText + " is not in the grid");
                html = session.Post(pager.Groups[1].Value, null, "Page$" + page);
            }
        }

        // The name of the check box of the tree node that shows text
        private static string TreeCheckBox(string html, string text)
        {
            // Returns the check-box name, which embeds the tree's id, so tests tell trvAvailable
            // from trvSeleted by it. A missing node gives an empty string.
            return Regex.Match(html, "name=\"([^\"]+)\" type=\"checkbox\" /><a[^>]*>" + Regex.Escape(text) + "</a>").Groups[1].Value;
        }

        private static string Input(string html, string id)
        {
            // Returns the whole input tag, so tests can check its value, checked or disabled
            // attribute.
            return Regex.Match(html, "<input[^>]*name=\"[^\"]*\\$" + id + "\"[^>]*>").Value;
        }

        private static string Message(string html)
        {
            // Text of the message label; an empty string means no error was shown.
            return Regex.Match(html, "lblMessage\">([^<]*)<").Groups[1].Value;
        }

        [Fact]
        public void LeaveTypeIsSavedSelectedUpdatedAndCleared()
        {
            WebSession session = WebSession.SignedIn();
            string name = "Annual " + _key;
            session.Get("Leave_AddLeaveType.aspx");
            // Option C is posted before btnAdd. The saved row must then have a cycle period of 60
            // and 15 days, and be standard and active.
            session.Post("radlstleaveParameters", new Dictionary<string, string> { { "radlstleaveParameters", "C" } });
            session.Post("btnAdd", new Dictionary<string, string> { { "txtLeaveType", name }, { "txtDescription", "Yearly" }, { "txtCycleDuration", "60" }, { "txtAllocatedDays", "15" } });
            Assert.Equal(1, Count("tbl_TALDAREN_LeaveType", "fld_Name = '" + name + "' AND fld_HasCyclePeriod AND fld_CycleDuration = 60 AND fld_AllocatedDays = 15 AND NOT fld_SpecialLeave AND fld_IsActive"));

            // Selecting the row restores radio C and both numbers, and turns Add into Update.
            string html = SelectRow(session, name);
            Assert.Contains("value=\"C\" checked=\"checked\"", html);
            Assert.Contains("value=\"60\"", Input(html, "txtCycleDuration"));
            Assert.Contains("value=\"15\"", Input(html, "txtAllocatedDays"));
            Assert.Contains("value=\"Update\"", Input(html, "btnAdd"));

            // Switching to E with an after-duration of 6 and an unchecked active box updates the
            // same row. It now expires after 6, has no cycle and is inactive.
            session.Post("radlstleaveParameters", new Dictionary<string, string> { { "radlstleaveParameters", "E" } });
            session.Post("btnAdd", new Dictionary<string, string> { { "txtAfterDuration", "6" }, { "chkIsActive", "" } });
            html = SelectRow(session, name);
            Assert.Contains("value=\"E\" checked=\"checked\"", html);
            Assert.Contains("value=\"6\"", Input(html, "txtAfterDuration"));
            Assert.DoesNotContain("checked", Input(html, "chkIsActive"));
            Assert.Equal(1, Count("tbl_TALDAREN_LeaveType", "fld_Name = '" + name + "' AND fld_Expires AND fld_ExpiresAfterDuration = 6 AND NOT fld_HasCyclePeriod AND NOT fld_IsActive"));

            // Clear empties the name box and resets the radio list to N.
            html = session.Post("btnClear");
            Assert.DoesNotContain("value=", Input(html, "txtLeaveType"));
            Assert.Contains("value=\"N\" checked=\"checked\"", html);
        }

        [Fact]
        public void LeaveGroupIsSavedSelectedAndUpdated()
        {
            WebSession session = WebSession.SignedIn();
            string name = "Lab " + _key;
            session.Get("Leave_AddGroup.aspx");
            session.Post("btnAdd", new Dictionary<string, string> { { "txtGroupName", name }, { "txtDesc", "Chemists" }, { "ddlManagers", "1" } });
            string html = SelectRow(session, name);
            Assert.Contains("value=\"Chemists\"", Input(html, "txtDesc"));
            Assert.Contains("<option selected=\"selected\" value=\"1\">", html);

            // Only the description is posted; the name and manager 1 stay as they were in the
            // updated row.
            session.Post("btnAdd", new Dictionary<string, string> { { "txtDesc", "Analysts" } });
            Assert.Equal(1, Count("tbl_TALDAREN_LeaveGroup", "fld_Name = '" + name + "' AND fld_Description = 'Analysts' AND fld_ManagerId = 1"));
        }

        [Fact]
        public void LeaveGroupNeedsAManagerAndANameNotYetUsed()
        {
            string name = "Lab " + _key;
            int id = NewGroup(name);
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_AddGroup.aspx");
            // Without a manager choice, the save is refused with this message.
            Assert.Equal("Please select a valid Group Manager.", Message(session.Post("btnAdd", new Dictionary<string, string> { { "txtGroupName", "Other " + _key } })));

            Dictionary<string, string> duplicate = new Dictionary<string, string> { { "txtGroupName", name }, { "txtDesc", "Copy" }, { "ddlManagers", "1" } };
            // The same duplicate is posted twice and refused both times. One group keeps the name,
            // and its description is not overwritten with Copy.
            Assert.Equal("The name Already exists!", Message(session.Post("btnAdd", duplicate)));
            Assert.Equal("The name Already exists!", Message(session.Post("btnAdd", duplicate)));
            Assert.Equal(1, Count("tbl_TALDAREN_LeaveGroup", "fld_Name = '" + name + "'"));
            Assert.Equal(0, Count("tbl_TALDAREN_LeaveGroup", "fld_Id = " + id + " AND fld_Description = 'Copy'"));
        }

        [Fact]
        public void DaysForAGroupAndAStandardLeaveTypeAreSavedSelectedAndUpdated()
        {
            string group = "Lab " + _key;
            int groupId = NewGroup(group);
            int typeId = NewLeaveType("Annual " + _key, false);
            NewLeaveType("Study " + _key, true);
            WebSession session = WebSession.SignedIn();
            string html = session.Get("Leave_AssignGroupToType.aspx");
            // Only standard types are offered: the special type made above is missing from the
            // list.
            Assert.Contains(">Annual " + _key + "<", html);
            Assert.DoesNotContain(">Study " + _key + "<", html);

            // 12.5 keeps its fraction. After Clear, selecting the group row shows 12.5 and
            // reselects the type.
            session.Post("btnAdd", new Dictionary<string, string> { { "ddlGroup", groupId.ToString() }, { "ddlType", typeId.ToString() }, { "txtNoDays", "12.5" } });
            session.Post("btnClear");
            html = SelectRow(session, group);
            Assert.Contains("value=\"12.5\"", Input(html, "txtNoDays"));
            Assert.Contains("<option selected=\"selected\" value=\"" + typeId + "\">", html);

            // The update changes the days on the same group-type row to 20 rather than adding a
            // new row.
            session.Post("btnAdd", new Dictionary<string, string> { { "txtNoDays", "20" } });
            Assert.Equal(1, Count("tbl_TALDAREN_LeaveGroupLeaveTypeRelation", "fld_LeaveGroupId = " + groupId + " AND fld_LeaveTypeId = " + typeId + " AND fld_NumberOfDays = 20"));
        }

        [Fact]
        public void NumberOfDaysMustBeANumber()
        {
            int groupId = NewGroup("Lab " + _key);
            int typeId = NewLeaveType("Annual " + _key, false);
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_AssignGroupToType.aspx");
            Dictionary<string, string> input = new Dictionary<string, string> { { "ddlGroup", groupId.ToString() }, { "ddlType", typeId.ToString() }, { "txtNoDays", "" } };
            // An empty box and a non-numeric one give different messages, and neither writes a
            // row.
            Assert.Equal("Please enter Number of days.", Message(session.Post("btnAdd", input)));
            input["txtNoDays"] = "ten";
            Assert.Equal("Please enter numeric data on Number Of Days.", Message(session.Post("btnAdd", input)));
            Assert.Equal(0, Count("tbl_TALDAREN_LeaveGroupLeaveTypeRelation", "fld_LeaveGroupId = " + groupId));
        }

        [Fact]
        public void EmployeesAreAddedToAndRemovedFromALeaveGroup()
        {
            int groupId = NewGroup("Lab " + _key);
            int employeeId = NewEmployee("Sipho");
            string employee = "Sipho " + _key;
            WebSession session = WebSession.SignedIn();
            session.Get("leave_AssignEmployeeGroup.aspx");
            string html = session.Post("ddlEmpGroup", new Dictionary<string, string> { { "ddlEmpGroup", groupId.ToString() } });
            // Choosing the group places the employee in the available tree first.
            Assert.Contains("trvAvailable", TreeCheckBox(html, employee));

            // Adding moves the node to the selected tree and writes one relation row. Deleting
            // removes the row and moves the node back.
            html = session.Post("btnAdd", new Dictionary<string, string> { { TreeCheckBox(html, employee), "on" } });
            Assert.Contains("trvSeleted", TreeCheckBox(html, employee));
            Assert.Equal(1, Count("tbl_TALDAREN_LeaveGroupEmployeeRelation", "fld_LeaveGroupId = " + groupId + " AND fld_EmployeeId = " + employeeId));

            html = session.Post("btnDelete", new Dictionary<string, string> { { TreeCheckBox(html, employee), "on" } });
            Assert.Contains("trvAvailable", TreeCheckBox(html, employee));
            Assert.Equal(0, Count("tbl_TALDAREN_LeaveGroupEmployeeRelation", "fld_LeaveGroupId = " + groupId));
        }

        [Fact]
        public void SpecialLeaveShowsItsDaysAndIsAssignedAndRemoved()
        {
            int typeId = NewLeaveType("Study " + _key, true);
            int employeeId = NewEmployee("Lerato");
            string employee = "Lerato " + _key;
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_AssignSpecial.aspx");
            string html = session.Post("ddlSpecialLeaveTypes", new Dictionary<string, string> { { "ddlSpecialLeaveTypes", typeId.ToString() } });
            // The type's 4 allocated days show once the type is chosen.
            Assert.Contains("4 Days Allocated", html);
            Assert.Contains("trvAvailableEmployees", TreeCheckBox(html, employee));

            // Assigning writes one management row and moves the employee to the assigned tree;
            // removing deletes the row again.
            html = session.Post("btnAddEmployee", new Dictionary<string, string> { { TreeCheckBox(html, employee), "on" } });
            Assert.Contains("trvAssignedEmployees", TreeCheckBox(html, employee));
            Assert.Equal(1, Count("tbl_TALDAREN_SpecialLeaveManagement", "fld_LeaveTypeId = " + typeId + " AND fld_EmployeeId = " + employeeId));

            html = session.Post("btnRemoveEmployee", new Dictionary<string, string> { { TreeCheckBox(html, employee), "on" } });
            Assert.Contains("trvAvailableEmployees", TreeCheckBox(html, employee));
            Assert.Equal(0, Count("tbl_TALDAREN_SpecialLeaveManagement", "fld_LeaveTypeId = " + typeId));
        }

        [Fact]
        public void EmployeeIsMarkedResignedWithADate()
        {
            int employeeId = NewEmployee("Sipho");
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_Manage.aspx");
            string html = session.Post("ddlEmployee", new Dictionary<string, string> { { "ddlEmployee", employeeId.ToString() } });
            // The employment date shows year first with slashes, and the box is editable in this
            // session.
            Assert.Contains("value=\"2021/03/01\"", Input(html, "txtDateEmployed"));
            Assert.DoesNotContain("disabled", Input(html, "txtDateEmployed"));

            // Resigned is checked in its own postback before the resignation date is entered and
            // saved.
            session.Post("chbResigned", new Dictionary<string, string> { { "chbResigned", "on" } });
            html = session.Post("btnAdd", new Dictionary<string, string> { { "txtDateResigned", "2024/06/30" } });
            Assert.Equal("", Message(html));
            Assert.Contains("value=\"2024/06/30\"", Input(html, "txtDateResigned"));
            // The page shows year-first dates, while the query compares month-first literals.
            // ContLeft is set and the employment date is kept.
            Assert.Equal(1, Count("tblUser", "fld_User_ID = " + employeeId + " AND ContLeft AND fld_ResignationDate = '06/30/2024' AND fld_EmploymentDate = '03/01/2021'"));
        }

        [Fact]
        public void ClearShowsTheSignedInUsersOwnDatesAndSaveKeepsThem()
        {
            int employeeId = NewEmployee("Sipho");
            _db.DBInsert("UPDATE tblUser SET ContLeft = true, fld_ResignationDate = '06/30/2024' WHERE fld_User_ID = " + employeeId);
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_Manage.aspx");
            // The signed-in user's own employment date, captured before another employee is
            // chosen.
            string own = Input(session.Html, "txtDateEmployed");
            session.Post("ddlEmployee", new Dictionary<string, string> { { "ddlEmployee", employeeId.ToString() } });
            // Clear puts the form back on the signed-in user's own dates, with no resignation date
            // and Resigned unchecked, even though the chosen employee had resigned.
            string html = session.Post("btnClear");
            Assert.Equal(own, Input(html, "txtDateEmployed"));
            Assert.DoesNotContain("value=", Input(html, "txtDateResigned"));
            Assert.DoesNotContain("checked", Input(html, "chbResigned"));
            // Saving now writes the admin row: not resigned, no resignation date, and its
            // employment date unchanged.
            session.Post("btnAdd");
            Assert.Equal(1, Count("tblUser", "fld_User_Name = 'admin' AND NOT ContLeft AND fld_ResignationDate IS NULL AND fld_EmploymentDate = '01/15/2020'"));
        }

        [Fact]
        public void ResignationBeforeEmploymentIsRefused()
        {
            int employeeId = NewEmployee("Sipho");
            WebSession session = WebSession.SignedIn();
            session.Get("Leave_Manage.aspx");
            session.Post("ddlEmployee", new Dictionary<string, string> { { "ddlEmployee", employeeId.ToString() } });
            session.Post("chbResigned", new Dictionary<string, string> { { "chbResigned", "on" } });
            // A resignation date before the employment date is refused with this message, and the
            // row stays unresigned.
            string html = session.Post("btnAdd", new Dictionary<string, string> { { "txtDateResigned", "2020/05/01" } });
            Assert.Equal("Employment date must be earlier than resignation date.", Message(html));
            Assert.Equal(1, Count("tblUser", "fld_User_ID = " + employeeId + " AND NOT ContLeft AND fld_ResignationDate IS NULL"));
        }

        [Fact]
        public void EmploymentDateIsLockedWithoutWriteRights()
        {
            NewEmployee("Lerato");
            // A new session rather than SignedIn. It logs in as the employee just created, and the
            // page then shows that employee's own dates with the box disabled.
            WebSession session = new WebSession();
            session.Get("LoginPage.aspx");
            session.Post("btnLogin", new Dictionary<string, string> { { "txtUserName", "u" + _key }, { "txtPassword", "pw" } });
            string html = session.Get("Leave_Manage.aspx");
            Assert.Contains("value=\"2021/03/01\"", Input(html, "txtDateEmployed"));
            Assert.Contains("disabled", Input(html, "txtDateEmployed"));
        }

        [Fact]
        public void EmployeeGroupPageOpensOnTheGroupOfItsAddress()
        {
            int groupId = NewGroup("Lab " + _key);
            int employeeId = NewEmployee("Sipho");
            _db.DBInsert("INSERT INTO tbl_TALDAREN_LeaveGroupEmployeeRelation (fld_LeaveGroupId, fld_EmployeeId) VALUES (" + groupId + ", " + employeeId + ")");
            WebSession session = WebSession.SignedIn();
            // The GroupId query value preselects the group in the list and fills the selected tree
            // with its members.
            string html = session.Get("leave_AssignEmployeeGroup.aspx?GroupId=" + groupId);
            Assert.Contains("trvSeleted", TreeCheckBox(html, "Sipho " + _key));
            Assert.Contains("<option selected=\"selected\" value=\"" + groupId + "\">", html);
        }

        [Fact]
        public void DaysForAGroupAndTypeKeepTheirFractionUnderACommaDecimalCulture()
        {
            int groupId = NewGroup("Lab " + _key);
            int typeId = NewLeaveType("Annual " + _key, false);
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so 12.5 formatted with the thread's
            // culture becomes 12,5. The row must still store 12.5.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Products.BusinessObjects.csLeaveGroupLeaveTypeRelation relation = new Products.BusinessObjects.csLeaveGroupLeaveTypeRelation();
                relation.Initialize(0, groupId, typeId, 12.5, "Fraction", true);
                relation.CurrentUser = "admin";
                Assert.Equal("SUCCESS", relation.InsertOrUpdate());
            }
            finally
            {
                // Restores the thread's culture even when the save throws, so later code on this
                // thread is unaffected.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(1, Count("tbl_TALDAREN_LeaveGroupLeaveTypeRelation", "fld_LeaveGroupId = " + groupId + " AND fld_LeaveTypeId = " + typeId + " AND fld_NumberOfDays = 12.5 AND fld_Description = 'Fraction'"));
        }

        [Fact]
        public void EmployeeDatesSavedAfterInitializeNameTheUserWhoSavedThem()
        {
            int employeeId = NewEmployee("Sipho");
            Products.BusinessObjects.csLeaveManage manage = new Products.BusinessObjects.csLeaveManage();
            manage.Initialize(employeeId, false, "admin", DateTime.Today, new DateTime(2021, 3, 1));
            manage.InsertOrUpdate();
            // fld_ModifiedBy must hold the id of the admin user named in Initialize.
            Assert.Equal(1, Count("tblUser", "fld_User_ID = " + employeeId + " AND fld_ModifiedBy = (SELECT fld_User_ID FROM tblUser WHERE fld_User_Name = 'admin')"));
        }
    }
}
