/*
 * Exercises three lab pages through signed-in web sessions, plus the business objects behind them,
 * and checks each outcome with direct SQL. The AnalysisAdmin tests save, select and update, filter
 * by the active flag, search and page through analysis groups. The ItemDetail tests save samples,
 * load them, attach and detach analysis groups through two check-box trees, and keep the selected
 * samples of two sessions apart. The Department tests link labs to a user group. The private
 * helpers scrape the returned HTML with regular expressions for grid row events, tree check-box
 * names and text-box values, which the next postback then sends back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Products.BusinessObjects;
using Products.DataLayer;
using Xunit;

namespace Products.Tests
{
    /// <summary>
    /// AnalysisAdmin (analysis groups), ItemDetail (samples and their tests) and Department (the labs of a user group).
    /// Every test names its rows with a key of its own; the analysis groups belong to the seeded lab 1.
    /// </summary>
    public class LaboratoryTests
    {
        /// <summary>
        /// Event target of the analysis-group grid, posted with SelectRow$n or Page$n arguments.
        /// </summary>
        private const string Grid = "ctl00$cphMainPan$grvGroups";
        /// <summary>
        /// Event target of the samples grid on ItemDetail.aspx.
        /// </summary>
        private const string Samples = "ctl00$cphMainPan$grvTests";
        /// <summary>
        /// Upper-cased so the search test can send the key in lower case and show that matching
        /// ignores case.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        private readonly DatabaseAccessClass _db = WebSession.Db();

        /// <summary>
        /// Runs a statement that yields one value, either an INSERT ... RETURNING or a SELECT, and
        /// parses it as an int.
        /// </summary>
        private int Id(string insert)
        {
            return Convert.ToInt32(_db.DBGetValue(insert));
        }

        /// <summary>
        /// Inserts a group of lab 1 whose fld_Is_Deleted is the given 'N' or 'Y', and returns its
        /// new id. The code and the name go through _db.DBFormat before being placed inside quotes.
        /// </summary>
        private int AddGroup(string code, string deleted)
        {
            return Id("INSERT INTO tblAnalysis_Group (fld_AnalysisGroup_Code, fld_AnalysisGroup_Name, fld_Is_Deleted, labId) VALUES ('"
                + _db.DBFormat(code) + "', 'Group " + _db.DBFormat(code) + "', '" + deleted + "', 1) RETURNING fld_AnalysisGroup_ID");
        }

        // The grid row (index within the page) that shows the record of this id
        private static string Row(string html, int id)
        {
            // Matches the Select link whose postback argument is SelectRow$n and whose next cell
            // holds the id. For example, it returns SelectRow$3 when the fourth row on the page
            // shows that id. The record must be on the page currently shown, or the assertion
            // fails.
            Match m = Regex.Match(html, "SelectRow\\$(\\d+)&#39;\\)\">Select</a></td><td>" + id + "</td>");
            Assert.True(m.Success, "no row for " + id);
            return "SelectRow$" + m.Groups[1].Value;
        }

        // The check box field of the tree node showing this text, or null
        private static string Node(string html, string tree, string text)
        {
            // Tree check boxes are named ctl00_cphMainPan_<tree>_cs_<n> and are followed by an
            // anchor holding the node text. The text is escaped so an apostrophe or other symbol
            // matches literally. Returning null lets tests assert that a node is gone.
            Match m = Regex.Match(html, "name=\"(ctl00_cphMainPan_" + tree + "_cs_\\d+)\"[^>]*/><a[^>]*>" + Regex.Escape(text) + "</a>");
            return m.Success ? m.Groups[1].Value : null;
        }

        private static string Value(string html, string textBox)
        {
            // Reads the value attribute of the input whose name ends in $ plus the box id. The
            // pattern expects value to come before name in the tag, and a miss yields an empty
            // string.
            return Regex.Match(html, "<input[^>]*value=\"([^\"]*)\"[^>]*name=\"[^\"]*\\$" + textBox + "\"").Groups[1].Value;
        }

        /// <summary>
        /// A complete set of form fields for a new group in department 1. The update test reads
        /// back the method, Oven, and changes the capacity from 20.
        /// </summary>
        private static Dictionary<string, string> GroupForm(string code, string name)
        {
            return new Dictionary<string, string>
            {
                { "txtGroupName", name }, { "txtGroupCode", code }, { "txtLeadTime", "2" }, { "txtProdTime", "1" }, { "txtCapacity", "20" },
                { "txtShortDesc", "Short" }, { "txtCategory", "Chemistry" }, { "txtMethod", "Oven" }, { "txtSequence", "1" },
                { "txtDesc", "Described" }, { "txtWeight", "5" }, { "txtQAcode", "0" }, { "ddlDept", "1" }
            };
        }

        // Saves a new sample through the page; returns its id
        private int SaveSample(WebSession session, string description)
        {
            // Opens the page afresh before posting, so the save starts from the page's initial
            // form.
            session.Get("ItemDetail.aspx");
            session.Post("btnSave", new Dictionary<string, string>
            {
                { "txtProdDesc", description }, { "txtClientSampID", "C" + _key }, { "txtSampleNo", "2" }, { "txtBatchCode", "B" + _key },
                { "txtBarcode", "99" }, { "txtTemp", "4C" }, { "txtTestDate", "05/03/2025" }, { "txtProdDate", "01/03/2025" },
                { "txtSellByDate", "01/06/2025" }, { "txtBestBefore", "01/05/2025" }, { "txtUseByDate", "01/07/2025" },
                { "txtDateRecieved", "04/03/2025" }, { "txtSamplingDate", "03/03/2025" }, { "cmbSampCondition", "GOOD" },
                { "cmbSpec", "Customer specification" }, { "cmbTypeOfSample", "Finished product" }, { "cmbPriority", "Urgent" }
            });
            // The description carries the key, so it identifies the one sample just saved.
            return Id("SELECT fld_ItemDetail_ID FROM tblItem_Detail WHERE fld_Desc = '" + description + "'");
        }

        [Fact]
        public void AnalysisAdminSaveInsertsAGroupThatTheGridThenLists()
        {
            WebSession session = WebSession.SignedIn();
            string html = session.Get("AnalysisAdmin.aspx");
            Assert.Contains("Chemistry Laboratory", html);

            // A new group is saved as active, with fld_Is_Deleted 'N' and the posted weight 5. The
            // returned grid already lists its name.
            html = session.Post("btnSave", GroupForm("N" + _key, "Moisture " + _key));
            Assert.Equal("N", _db.DBGetValue("SELECT fld_Is_Deleted FROM tblAnalysis_Group WHERE fld_AnalysisGroup_Code = 'N" + _key + "' AND fld_Weight = 5"));
            Assert.Contains("<td>Moisture " + _key + "</td>", html);
        }

        [Fact]
        public void AnalysisAdminSelectingARowFillsTheFormAndSaveUpdatesTheGroup()
        {
            WebSession session = WebSession.SignedIn();
            session.Get("AnalysisAdmin.aspx");
            session.Post("btnSave", GroupForm("U" + _key, "Ash " + _key));
            int id = Id("SELECT fld_AnalysisGroup_ID FROM tblAnalysis_Group WHERE fld_AnalysisGroup_Code = 'U" + _key + "'");

            // session.Html is the page returned by the save, whose grid shows the new group.
            // Selecting its row fills the form and turns the button into Save Update.
            string html = session.Post(Grid, null, Row(session.Html, id));
            Assert.Equal("Ash " + _key, Value(html, "txtGroupName"));
            Assert.Equal("Oven", Value(html, "txtMethod"));
            Assert.Contains("value=\"Save Update\"", html);

            // Only the changed boxes are sent, and chbActive goes empty, meaning unchecked. The
            // query joins fld_Is_Deleted and fld_Capacity, so 'Y' and 30 read as Y30. The button
            // then reverts to Save.
            html = session.Post("btnSave", new Dictionary<string, string> { { "txtGroupName", "Dry ash " + _key }, { "txtCapacity", "30" }, { "chbActive", "" } });
            Assert.Equal("Y30", _db.DBGetValue("SELECT fld_Is_Deleted || fld_Capacity FROM tblAnalysis_Group WHERE fld_AnalysisGroup_ID = " + id));
            Assert.Contains("value=\"Save\"", html);
        }

        [Fact]
        public void AnalysisAdminActiveInactiveAndAllFilterTheGrid()
        {
            AddGroup("A" + _key, "N");
            AddGroup("I" + _key, "Y");
            WebSession session = WebSession.SignedIn();
            // The page opens on active groups only, so the 'Y' group is absent until a radio
            // button widens the list.
            string html = session.Get("AnalysisAdmin.aspx");
            Assert.Contains("<td>A" + _key + "</td>", html);
            Assert.DoesNotContain("<td>I" + _key + "</td>", html);

            // Posting the radio control with its Show group value switches the grid to inactive
            // groups only.
            html = session.Post("ctl00$cphMainPan$radioInActive", new Dictionary<string, string> { { "Show", "radioInActive" } });
            Assert.Contains("<td>I" + _key + "</td>", html);
            Assert.DoesNotContain("<td>A" + _key + "</td>", html);

            html = session.Post("ctl00$cphMainPan$radioAll", new Dictionary<string, string> { { "Show", "radioAll" } });
            Assert.Contains("<td>I" + _key + "</td>", html);
            Assert.Contains("<td>A" + _key + "</td>", html);
        }

        [Fact]
        public void AnalysisAdminSearchFindsGroupsByCode()
        {
            AddGroup("S" + _key, "Y");
            AddGroup("T" + _key, "N");
            WebSession session = WebSession.SignedIn();
            session.Get("AnalysisAdmin.aspx");

            // The search text is the lower-case form of the 'Y' group's code, yet that group is
            // found. So search matches regardless of case and of the active flag; the other code
            // is not listed.
            string html = session.Post("btnSearch", new Dictionary<string, string> { { "txtSearch", "s" + _key.ToLower() } });
            Assert.Contains("<td>S" + _key + "</td><td>Group S" + _key + "</td>", html);
            Assert.DoesNotContain("<td>T" + _key + "</td>", html);
        }

        [Fact]
        public void AnalysisAdminPagingShowsTheNextTenActiveGroups()
        {
            // Eleven active groups. The assertions hold when the grid shows ten rows a page,
            // newest first, which puts P10 to P1 on page 1 and P0 alone on page 2.
            for (int i = 0; i < 11; i++)
                AddGroup("P" + i + _key, "N");
            WebSession session = WebSession.SignedIn();
            string html = session.Get("AnalysisAdmin.aspx");
            Assert.Contains("<td>P10" + _key + "</td>", html);
            Assert.DoesNotContain("<td>P0" + _key + "</td>", html);

            html = session.Post(Grid, null, "Page$2");
            Assert.Contains("<td>P0" + _key + "</td>", html);
            Assert.DoesNotContain("<td>P10" + _key + "</td>", html);
        }

        [Fact]
        public void AnalysisAdminPagingUnderInactiveOrAllPagesThatList()
        {
            // The same eleven-group paging, but with inactive rows. Both the inactive filter and
            // the all filter must keep their list when paging, each from a fresh session so the
            // first filter does not carry over.
            for (int i = 0; i < 11; i++)
                AddGroup("Q" + i + _key, "Y");
            WebSession session = WebSession.SignedIn();
            session.Get("AnalysisAdmin.aspx");
            session.Post("ctl00$cphMainPan$radioInActive", new Dictionary<string, string> { { "Show", "radioInActive" } });
            Assert.Contains("<td>Q0" + _key + "</td>", session.Post(Grid, null, "Page$2"));

            session = WebSession.SignedIn();
            session.Get("AnalysisAdmin.aspx");
            session.Post("ctl00$cphMainPan$radioAll", new Dictionary<string, string> { { "Show", "radioAll" } });
            Assert.Contains("<td>Q0" + _key + "</td>", session.Post(Grid, null, "Page$2"));
        }

        [Fact]
        public void AnalysisAdminPagingAfterASearchShowsTheNextFoundGroups()
        {
            // The index sits after the key, so the search text F plus the key matches all eleven
            // codes.
            for (int i = 0; i < 11; i++)
                AddGroup("F" + _key + i, "N");
            WebSession session = WebSession.SignedIn();
            session.Get("AnalysisAdmin.aspx");
            session.Post("btnSearch", new Dictionary<string, string> { { "txtSearch", "F" + _key } });

            string html = session.Post(Grid, null, "Page$2");
            // Page 2 of the eleven found rows holds exactly one Select link, so paging stayed
            // within the search results.
            Assert.Equal(1, Regex.Matches(html, ">Select</a>").Count);
            Assert.Matches("<td>F" + _key + "\\d+</td>", html);
        }

        [Fact]
        public void AnAnalysisGroupThatSavedOneLoadsAGroupById()
        {
            // Flag 'I' makes UpdateInsertRetrieveRecord insert the group. InitializeById then
            // reloads the same object from the saved row, and the joined fields must read back the
            // name, the method, lab 1 and weight 3.
            AnalysisGroup group = new AnalysisGroup { GroupName = "Fat " + _key, GroupCode = "J" + _key, IsDeleted = 'N', LabId = 1, Method = "Soxhlet", Weight = 3, Flag = 'I' };
            group.UpdateInsertRetrieveRecord();
            group.InitializeById(Id("SELECT fld_AnalysisGroup_ID FROM tblAnalysis_Group WHERE fld_AnalysisGroup_Code = 'J" + _key + "'"));
            Assert.Equal("Fat " + _key + " Soxhlet 1 3", group.GroupName + " " + group.Method + " " + group.LabId + " " + group.Weight);
        }

        [Fact]
        public void ItemDetailFillsThePickListsAndSaveInsertsASampleCodedFromTheCounter()
        {
            WebSession session = WebSession.SignedIn();
            string html = session.Get("ItemDetail.aspx");
            // Each pick list and the lab list must be filled on first load.
            foreach (string option in new[] { "Good", "Customer specification", "Finished product", "Urgent", "Complaint", "Chemistry Laboratory" })
                Assert.Contains(">" + option + "</option>", html);

            string counter = "SELECT fld_Value FROM tblAdmin WHERE fld_Code = 'SAMPLE_ID'";
            // The counter is read before saving. The new sample's code must be 25 followed by that
            // value, and the counter then holds the value plus one: a counter of 41 gives code
            // 2541 and leaves 42.
            int next = Convert.ToInt32(_db.DBGetValue(counter));
            int id = SaveSample(session, "Juice " + _key);
            Assert.Equal("25" + next, _db.DBGetValue("SELECT fld_Sample_ID FROM tblItem_Detail WHERE fld_ItemDetail_ID = " + id));
            Assert.Equal((next + 1).ToString(), _db.DBGetValue(counter));
            // After the save, the samples grid shows the new row: the id, then 0, then the
            // description.
            Assert.Contains("<td>" + id + "</td><td>0</td><td>Juice " + _key + "</td>", session.Html);
        }

        [Fact]
        public void ItemDetailSelectingASampleLoadsItAndSaveUpdatesIt()
        {
            WebSession session = WebSession.SignedIn();
            int id = SaveSample(session, "Milk " + _key);
            string sampleId = _db.DBGetValue("SELECT fld_Sample_ID FROM tblItem_Detail WHERE fld_ItemDetail_ID = " + id);

            // The laboratory choice is sent along with the row selection. The form then shows the
            // saved batch code and sell-by date and offers Save Update.
            string html = session.Post(Samples, new Dictionary<string, string> { { "ddlLaboratory", "1" } }, Row(session.Html, id));
            Assert.Equal("B" + _key, Value(html, "txtBatchCode"));
            Assert.Equal("01/06/2025", Value(html, "txtSellByDate"));
            Assert.Contains("value=\"Save Update\"", html);

            // Only the temperature changes. The row keeps its condition and its sample code, so an
            // update does not draw a new code from the counter.
            html = session.Post("btnSave", new Dictionary<string, string> { { "txtTemp", "7C" } });
            Assert.Contains("value=\"Save\"", html);
            Assert.Equal("7C GOOD " + sampleId, _db.DBGetValue("SELECT fld_Temperature || ' ' || fld_Sample_Condition || ' ' || fld_Sample_ID FROM tblItem_Detail WHERE fld_ItemDetail_ID = " + id));
        }

        [Fact]
        public void ItemDetailAddsSavesAndRemovesTheTestsOfASample()
        {
            // One analysis with unit % belongs to the new group, so saving the group onto a sample
            // should create a result row carrying that unit.
            int group = AddGroup("G" + _key, "N");
            int analysis = Id("INSERT INTO tblAnalysis (fld_Analysis_Code, fld_Analysis_Name, fld_Unit) VALUES ('X', 'Ash " + _key + "', '%') RETURNING fld_Analysis_ID");
            _db.DBInsert("INSERT INTO tblAnalysisGroup_Relation (fld_Analysis_ID, fld_AnalysisGroup_ID) VALUES (" + analysis + ", " + group + ")");
            WebSession session = WebSession.SignedIn();
            int item = SaveSample(session, "Tea " + _key);
            Dictionary<string, string> lab = new Dictionary<string, string> { { "ddlLaboratory", "1" } };

            string html = session.Post(Samples, lab, Row(session.Html, item));
            // The available tree shows the group by its name, Group plus the code, while the
            // selected tree shows it by the code alone.
            html = session.Post("btnAddSelected", new Dictionary<string, string> { { Node(html, "trvAnalysis", "Group G" + _key), "on" } });
            Assert.NotNull(Node(html, "trvSelectedAnalysis", "G" + _key));

            // Save Test writes one link row, plus a result row that carries the analysis's unit.
            session.Post("btnSaveTest");
            string linked = "SELECT COUNT(*) FROM tblItem_AnalysisGroup_Relation WHERE fld_ItemDetail_ID = " + item + " AND fld_Group_ID = " + group;
            Assert.Equal("1", _db.DBGetValue(linked));
            Assert.Equal("%", _db.DBGetValue("SELECT fld_Unit FROM tblResult WHERE fld_ItemDetail_ID = " + item + " AND fld_Analysis_ID = " + analysis));

            // Reselecting the sample lists the linked group only in the selected tree.
            html = session.Post(Samples, lab, Row(session.Html, item));
            Assert.Null(Node(html, "trvAnalysis", "Group G" + _key));
            // Remove deletes the link at once, without Save Test, and drops the node from the
            // selected tree.
            html = session.Post("btnRemoveSeleceted", new Dictionary<string, string> { { Node(html, "trvSelectedAnalysis", "G" + _key), "on" } });
            Assert.Equal("0", _db.DBGetValue(linked));
            Assert.Null(Node(html, "trvSelectedAnalysis", "G" + _key));
        }

        [Fact]
        public void ItemDetailLinksAndRemovesTestsOnTheSampleThatItsOwnSessionSelected()
        {
            // Two users have two samples selected; the group's code holds an apostrophe
            int group = AddGroup("O'" + _key, "N");
            // Two sessions each have their own sample selected, and the second selects after the
            // first. The link must therefore follow the session that pressed the button, not the
            // latest selection.
            WebSession first = WebSession.SignedIn(), second = WebSession.SignedIn();
            int mine = SaveSample(first, "Oats " + _key);
            int theirs = SaveSample(second, "Rye " + _key);
            Dictionary<string, string> lab = new Dictionary<string, string> { { "ddlLaboratory", "1" } };
            string html = first.Post(Samples, lab, Row(first.Html, mine));
            second.Post(Samples, lab, Row(second.Html, theirs));

            first.Post("btnAddSelected", new Dictionary<string, string> { { Node(html, "trvAnalysis", "Group O'" + _key), "on" } });
            first.Post("btnSaveTest");
            string linked = "SELECT fld_ItemDetail_ID FROM tblItem_AnalysisGroup_Relation WHERE fld_Group_ID = " + group;
            Assert.Equal(mine.ToString(), _db.DBGetValue(linked));

            // Both sessions select again, in the same order, before the first one removes the
            // link. The query then returns an empty string because no link row remains.
            html = first.Post(Samples, lab, Row(first.Html, mine));
            second.Post(Samples, lab, Row(second.Html, theirs));
            first.Post("btnRemoveSeleceted", new Dictionary<string, string> { { Node(html, "trvSelectedAnalysis", "O'" + _key), "on" } });
            Assert.Equal("", _db.DBGetValue(linked));
        }

        [Fact]
        public void SampleCodesCreatedAtTheSameTimeDiffer()
        {
            string[] codes = new string[20];
            // Twenty codes are drawn on up to ten threads at once. Distinct must keep all twenty,
            // so no two concurrent calls share a code.
            Parallel.For(0, codes.Length, new ParallelOptions { MaxDegreeOfParallelism = 10 }, i => codes[i] = new ItemDetail().CreateSampleCode("05/03/2025"));
            Assert.Equal(codes.Length, codes.Distinct().Count());
        }

        [Fact]
        public void ASampleInitializedWithItsValuesSavesThem()
        {
            ItemDetail item = new ItemDetail();
            // Fills every field by position. The assertion reads back four of them (spec rule,
            // temperature, sample count and logged-by user) to check that each lands in its own
            // column.
            item.Initialize(0, 0, 0, 0, 0, 0, 0, 0, 0, "", "", "GOOD", "", "admin", "", "", "", "Pear " + _key, "", "", "", "", "", "", "", "", "", "",
                "Ann", "Customer specification", "4C", "3", "Water", "", "admin");
            item.Flag = 'I';
            item.UpdateInsertRetrieveRecord();
            Assert.Equal("Customer specification 4C 3 admin", _db.DBGetValue("SELECT fld_SpecRule || ' ' || fld_Temperature || ' ' || fld_NoSamples || ' ' || fld_Logged_By FROM tblItem_Detail WHERE fld_Desc = 'Pear " + _key + "'"));
        }

        [Fact]
        public void ATestLinkedToOneSampleStaysAvailableToOthersAndLinksOnce()
        {
            int group = AddGroup("L" + _key, "N");
            int first = Id("INSERT INTO tblItem_Detail (fld_Desc) VALUES ('First " + _key + "') RETURNING fld_ItemDetail_ID");
            int second = Id("INSERT INTO tblItem_Detail (fld_Desc) VALUES ('Second " + _key + "') RETURNING fld_ItemDetail_ID");
            Item_AnalysisGroup_Relation link = new Item_AnalysisGroup_Relation { ItemID = first, GroupId = group, Flag = 'I' };
            link.UpdateInsertRetrieveRecord();
            // Inserting the same link a second time must not add a row.
            link.UpdateInsertRetrieveRecord();

            Assert.Equal("1", _db.DBGetValue("SELECT COUNT(*) FROM tblItem_AnalysisGroup_Relation WHERE fld_Group_ID = " + group));
            ItemDetail items = new ItemDetail();
            // DataTable.Select filters the available tests by group id. It finds none for the
            // sample already linked and exactly one for the other sample in lab 1.
            Assert.Empty(items.GetAvailableTests(1, first).Select("ID = " + group));
            Assert.Single(items.GetAvailableTests(1, second).Select("ID = " + group));
        }

        [Fact]
        public void ALinkOfATestToASampleLoadsById()
        {
            int group = AddGroup("E" + _key, "N");
            int item = Id("INSERT INTO tblItem_Detail (fld_Desc) VALUES ('Egg " + _key + "') RETURNING fld_ItemDetail_ID");
            // The link row is inserted by SQL, so only InitializeById is under test; it must read
            // back the sample, the group and the QA text.
            int id = Id("INSERT INTO tblItem_AnalysisGroup_Relation (fld_ItemDetail_ID, fld_Group_ID, fld_QA) VALUES (" + item + ", " + group + ", 'E" + _key + "') RETURNING fld_ID");
            Item_AnalysisGroup_Relation link = new Item_AnalysisGroup_Relation();
            link.InitializeById(id);
            Assert.Equal(item + " " + group + " E" + _key, link.ItemID + " " + link.GroupId + " " + link.QA);
        }

        [Fact]
        public void DepartmentShowsTheLabsOfTheChosenGroupAndAddsAndRemovesThem()
        {
            // A fresh user group with no labs; Chemistry Laboratory is lab 1.
            int group = Id("INSERT INTO tblUser_Group (fld_Group_Code, fld_Group_Name) VALUES ('D" + _key + "', 'Dept " + _key + "') RETURNING fld_Group_ID");
            WebSession session = WebSession.SignedIn();
            session.Get("Department.aspx");

            // Choosing the group fills both trees, and the lab starts in the available tree only.
            string html = session.Post("ddlGroups", new Dictionary<string, string> { { "ddlGroups", group.ToString() } });
            Assert.Null(Node(html, "trvAssignedGroup", "Chemistry Laboratory"));
            // Adding links the lab at once with a single row and moves it out of the available
            // tree. Removing deletes the row and puts the lab back.
            html = session.Post("btnAddEmployee", new Dictionary<string, string> { { Node(html, "trvAvailableGroups", "Chemistry Laboratory"), "on" } });
            string linked = "SELECT COUNT(*) FROM tblUserGroup_Lab_Relation WHERE fld_Group_ID = " + group + " AND fld_Lab_Id = 1";
            Assert.Equal("1", _db.DBGetValue(linked));
            Assert.Null(Node(html, "trvAvailableGroups", "Chemistry Laboratory"));

            html = session.Post("btnRemoveEmployee", new Dictionary<string, string> { { Node(html, "trvAssignedGroup", "Chemistry Laboratory"), "on" } });
            Assert.Equal("0", _db.DBGetValue(linked));
            Assert.NotNull(Node(html, "trvAvailableGroups", "Chemistry Laboratory"));
        }

        [Fact]
        public void LinkingALabTwiceToAGroupIsRefused()
        {
            // The group holds user 1: lab 1 must still be linkable to it, and only once
            int group = Id("INSERT INTO tblUser_Group (fld_Group_Code, fld_Group_Name) VALUES ('R" + _key + "', 'Twice " + _key + "') RETURNING fld_Group_ID");
            _db.DBInsert("INSERT INTO tblUser_Group_Relation (fld_Group_ID, fld_User_ID) VALUES (" + group + ", 1)");
            UserGroup_Lab_Relation relation = new UserGroup_Lab_Relation { GroupId = group, LabId = 1 };
            // The first insert reports SUCCESS even though the group already holds a user.
            Assert.Equal("SUCCESS", relation.InsertOrUpdate());
            // With Id back at 0, the same group and lab are offered again. The result must be
            // anything but SUCCESS, and the count stays at one.
            relation.Id = 0;
            Assert.NotEqual("SUCCESS", relation.InsertOrUpdate());
            Assert.Equal("1", _db.DBGetValue("SELECT COUNT(*) FROM tblUserGroup_Lab_Relation WHERE fld_Group_ID = " + group));
        }
    }
}
