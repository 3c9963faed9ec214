/*
 * Runs the product screens end to end. Rows are seeded straight into the database with the stored
 * procedures the pages use. A signed-in WebSession then loads a page and posts back a control
 * event, and each test checks both the returned HTML and the stored rows. The seed helpers read
 * new ids back by the keyed name. Regular expressions pull generated field names, selected options
 * and pager targets out of the markup, and Fields turns flat name/value pairs into the post body.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Products.BusinessObjects;
using Products.DataLayer;
using Xunit;

namespace Products.Tests
{
    /// <summary>
    /// The product pages: HomePage (the products of a hierarchy), Prod_Hierarchy, Prod_history and Prod_Category.
    /// Every test names its rows with a key of its own and filters or opens lists by it.
    /// </summary>
    public class ProductsTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// eight-hex-digit key.
        /// </summary>
        private readonly string _key = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Seeding and checks go through this handle directly and do not pass through the pages.
        /// </summary>
        private readonly DatabaseAccessClass _db = WebSession.Db();

        /// <summary>
        /// Returns one value from the query. The tests read an empty string as "no row", as in the
        /// add-without-location test.
        /// </summary>
        private string Value(string sql)
        {
            return _db.DBGetValue(sql);
        }

        // A hierarchy named level + key, stored as the hierarchy page stores it (parent -1 = none); its id
        private int AddHierarchy(string level, int parentId)
        {
            // The level text goes both into the name, as level plus key, and into the level
            // argument, which later queries filter on as fld_level.
            _db.DBInsert("sp_UIR_Hierarchy 0,'" + level + _key + "','C','','" + level + "'," + parentId + ",'admin','I'");
            // The procedure call returns nothing here, so the highest id carrying this test's
            // unique name is taken as the new row.
            return Convert.ToInt32(Value("SELECT MAX(fld_Id) FROM tblHierarchy WHERE fld_name='" + level + _key + "'"));
        }

        // A product at location 1, stored as the product page stores it (supplier 0 = no stock row); its id
        private int AddProduct(string name, int hierarchyId, int supplierId = 1)
        {
            // The name is used exactly as passed, so callers append _key themselves to keep the
            // row their own.
            _db.DBInsert("stp_UIR_Products 0,'" + name + "','C',1,'',1,'P',1,1,1," + hierarchyId + "," + supplierId + ",'admin','I'");
            return Convert.ToInt32(Value("SELECT MAX(fld_Id) FROM tblProduct WHERE fld_name='" + name + "'"));
        }

        /// <summary>
        /// A history entry described as D plus key, with status P by default, for the given
        /// product. Its id is read back by that description.
        /// </summary>
        private int AddHistory(int productId, string status = "P")
        {
            _db.DBInsert("sp_UIR_History 0,'D" + _key + "',1,'','" + status + "',1,0," + productId + ",'admin','I'");
            return Convert.ToInt32(Value("SELECT MAX(fld_Id) FROM tblHistory WHERE fld_Description='D" + _key + "'"));
        }

        // The full name of a field of the list's edit row
        private static string EditField(string html, string id)
        {
            // ListView edit controls carry generated names such as ctl00$lvProducts$ctrl0$txtName.
            // The pattern takes the first name attribute containing lvProducts$ and ending in $
            // plus id. It returns an empty string when no edit row is rendered, which the cancel
            // test relies on.
            return Regex.Match(html, "name=\"([^\"]*lvProducts\\$[^\"]*\\$" + id + ")\"").Groups[1].Value;
        }

        /// <summary>
        /// Singleline lets the lazy match run across lines up to the first closing select after the
        /// list's name. The second pattern expects selected="selected" written just before value,
        /// as the page renders it, and yields "" when nothing is selected.
        /// </summary>
        private static string Selected(string html, string list)
        {
            Match select = Regex.Match(html, "<select[^>]*" + list + ".*?</select>", RegexOptions.Singleline);
            return Regex.Match(select.Value, "selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary>
        /// The array is read as name, value, name, value. Fields("a","1","b","2") gives {a:1, b:2}.
        /// A repeated name keeps its last value, and an odd count throws on pairs[i + 1].
        /// </summary>
        private static Dictionary<string, string> Fields(params string[] pairs)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                fields[pairs[i]] = pairs[i + 1];
            return fields;
        }

        #region HomePage
        /// <summary>
        /// The second product sits in another hierarchy, so its absence proves the list is filtered
        /// by the HierarchyId query value.
        /// </summary>
        [Fact]
        public void ProductPageListsTheProductsOfTheHierarchyPassed()
        {
            int mine = AddHierarchy("Class", -1);
            AddProduct("Mine" + _key, mine);
            AddProduct("Other" + _key, AddHierarchy("Other", -1));
            string html = WebSession.SignedIn().Get("HomePage.aspx?HierarchyId=" + mine);
            Assert.Contains("Mine" + _key, html);
            Assert.DoesNotContain("Other" + _key, html);
            // The remaining option texts are reference rows the test expects to already exist in
            // the database's dropdown lists.
            Assert.Contains(">Class" + _key + "</option>", html);
            Assert.Contains(">Main warehouse</option>", html);
            Assert.Contains(">Raw material</option>", html);
            Assert.Contains(">Food grade</option>", html);
            Assert.Contains(">Taldaren Laboratories</option>", html);
            Assert.Contains(">Component</option>", html);
        }

        [Fact]
        public void AddProductStoresItWithItsHierarchyAndSupplier()
        {
            int hierarchy = AddHierarchy("Class", -1);
            WebSession session = WebSession.SignedIn();
            session.Get("HomePage.aspx?HierarchyId=" + hierarchy);
            // btnAddCat is the product page's save button. The asserts below check that each
            // posted value reached the product row, its hierarchy link and its stock row.
            string html = session.Post("btnAddCat", Fields("cmbLocation", "2", "cmbHierchy", hierarchy.ToString(), "cmbDefinition", "1",
                "cmbSpec", "2", "cmbSupplier", "1", "txtSku", "42", "txtProductName", "New" + _key, "txtProductCode", "N1", "txtQuantity", "3", "ddlType", "C"));
            Assert.Contains("<td>New" + _key + "</td>", html);
            // One query ties name, type, quantity, SKU, location and specification together, so a
            // single misplaced value yields no id.
            string id = Value("SELECT fld_Id FROM tblProduct WHERE fld_name='New" + _key + "' AND fld_type='C' AND fld_quantity=3 AND fld_uniqueId=42 AND fld_LocationId=2 AND fld_SpecificatioId=2");
            Assert.Equal(hierarchy.ToString(), Value("SELECT fld_HierarchyId FROM tblProductHierarchy WHERE fld_ProductId=" + id));
            Assert.Equal("1", Value("SELECT fld_supplierID FROM tblstock WHERE fld_productId=" + id));
        }

        [Fact]
        public void AddProductWithoutALocationShowsTheMessageAndStoresNothing()
        {
            int hierarchy = AddHierarchy("Class", -1);
            WebSession session = WebSession.SignedIn();
            session.Get("HomePage.aspx?HierarchyId=" + hierarchy);
            // No cmbLocation is posted, so the page must refuse and show its message.
            string html = session.Post("btnAddCat", Fields("txtProductName", "Nowhere" + _key, "txtSku", "1", "txtQuantity", "1"));
            Assert.Contains("Select a location", html);
            Assert.Equal("", Value("SELECT fld_Id FROM tblProduct WHERE fld_name='Nowhere" + _key + "'"));
        }

        [Fact]
        public void EditFillsTheFormAndSaveUpdateChangesTheProduct()
        {
            int hierarchy = AddHierarchy("Class", -1);
            int product = AddProduct("Edit" + _key, hierarchy);
            WebSession session = WebSession.SignedIn();
            string html = session.Get("HomePage.aspx?HierarchyId=" + hierarchy);
            // The list holds only this test's product, so the single btnEdit opens it.
            html = session.Post("btnEdit");
            Assert.Contains("value=\"Edit" + _key + "\"", html);
            // The edit form must preselect the product's own hierarchy and its stock supplier.
            Assert.Equal(hierarchy.ToString(), Selected(html, "cmbHierchy"));
            Assert.Equal("1", Selected(html, "cmbSupplier"));
            // While editing, the same btnAddCat saves the change. Afterwards its caption must read
            // Add again, showing the form left edit mode.
            html = session.Post("btnAddCat", Fields("txtProductName", "Edited" + _key, "cmbLocation", "2"));
            Assert.Contains("value=\"Add\"", html);
            Assert.Equal("Edited" + _key, Value("SELECT fld_name FROM tblProduct WHERE fld_LocationId=2 AND fld_Id=" + product));
        }

        [Fact]
        public void EditOfAProductWithoutStockOpensWithNoSupplier()
        {
            int hierarchy = AddHierarchy("Class", -1);
            // Supplier 0 leaves the product without a stock row.
            AddProduct("NoStock" + _key, hierarchy, 0);
            WebSession session = WebSession.SignedIn();
            session.Get("HomePage.aspx?HierarchyId=" + hierarchy);
            string html = session.Post("btnEdit");
            // The edit must not bounce to the error page on the missing stock row. The supplier
            // list falls back to its -1 entry.
            Assert.DoesNotContain("ErrorPage", session.Url.ToString());
            Assert.Contains("value=\"NoStock" + _key + "\"", html);
            Assert.Equal("-1", Selected(html, "cmbSupplier"));
        }

        [Fact]
        public void ListEditRowUpdatesTheProductAndKeepsItsLinks()
        {
            int hierarchy = AddHierarchy("Class", -1);
            int product = AddProduct("Row" + _key, hierarchy);
            WebSession session = WebSession.SignedIn();
            session.Get("HomePage.aspx?HierarchyId=" + hierarchy);
            string html = session.Post("btnEdit");
            // The edit row's field names are generated, so they are read from the HTML that
            // btnEdit returned before posting.
            html = session.Post("btnUpdate", Fields(EditField(html, "txtName"), "Rowed" + _key, EditField(html, "txtQuantity"), "9", EditField(html, "ddlType"), "C"));
            Assert.Contains("<td>Rowed" + _key + "</td>", html);
            // Location stays 1 as seeded; only name, quantity and type were posted.
            Assert.Equal(product.ToString(), Value("SELECT fld_Id FROM tblProduct WHERE fld_type='C' AND fld_quantity=9 AND fld_LocationId=1 AND fld_Id=" + product));
            // The update must leave the hierarchy link and the stock supplier as they were.
            Assert.Equal(hierarchy.ToString(), Value("SELECT fld_HierarchyId FROM tblProductHierarchy WHERE fld_ProductId=" + product));
            Assert.Equal("1", Value("SELECT fld_supplierID FROM tblstock WHERE fld_productId=" + product));
        }

        [Fact]
        public void ListEditRowSavedWithoutATypeStaysOpenAndChangesNothing()
        {
            int hierarchy = AddHierarchy("Class", -1);
            int product = AddProduct("Untyped" + _key, hierarchy);
            WebSession session = WebSession.SignedIn();
            session.Get("HomePage.aspx?HierarchyId=" + hierarchy);
            string html = session.Post("btnEdit");
            // ddlType is left out of the post. The row must stay open with the typed name and must
            // not return a server error.
            html = session.Post("btnUpdate", Fields(EditField(html, "txtName"), "Typed" + _key));
            Assert.DoesNotContain("Error 500", html);
            Assert.Contains("value=\"Typed" + _key + "\"", html);
            // The stored row keeps its old name and type P.
            Assert.Equal("Untyped" + _key, Value("SELECT fld_name FROM tblProduct WHERE fld_type='P' AND fld_Id=" + product));
        }

        [Fact]
        public void ProductReadByIdAfterAnotherHasTheSecondOnesDetails()
        {
            int hierarchy = AddHierarchy("Class", -1);
            int first = AddProduct("First" + _key, hierarchy);
            int second = AddProduct("Second" + _key, hierarchy);
            Product product = new Product();
            // One Product object loads two ids in turn. The second load must replace every field
            // the first one set.
            product.InitializeById(first);
            product.InitializeById(second);
            Assert.Equal("Second" + _key, product.Name);
        }

        [Fact]
        public void CancelClosesTheEditRow()
        {
            int hierarchy = AddHierarchy("Class", -1);
            AddProduct("Cancel" + _key, hierarchy);
            WebSession session = WebSession.SignedIn();
            session.Get("HomePage.aspx?HierarchyId=" + hierarchy);
            session.Post("btnEdit");
            string html = session.Post("btnCancel");
            // An empty match means no edit row is rendered any more.
            Assert.Equal("", EditField(html, "txtName"));
            Assert.Contains("<td>Cancel" + _key + "</td>", html);
        }

        [Fact]
        public void ViewOpensTheProductHistoryPage()
        {
            int hierarchy = AddHierarchy("Class", -1);
            int product = AddProduct("View" + _key, hierarchy);
            WebSession session = WebSession.SignedIn();
            session.Get("HomePage.aspx?HierarchyId=" + hierarchy);
            session.Post("btnView");
            // btnView redirects; session.Url is where the session ended after the post.
            Assert.EndsWith("Prod_history.aspx?Id=" + product, session.Url.ToString());
        }

        [Fact]
        public void CompleteClosesTheHistoryOfTheProduct()
        {
            int hierarchy = AddHierarchy("Class", -1);
            // The product's history entry is created with status P.
            int history = AddHistory(AddProduct("Done" + _key, hierarchy));
            WebSession session = WebSession.SignedIn();
            session.Get("HomePage.aspx?HierarchyId=" + hierarchy);
            string html = session.Post("btnComplete");
            Assert.Contains("<td>Done" + _key + "</td>", html);
            // Complete must switch the history entry to C while the product stays listed.
            Assert.Equal("C", Value("SELECT fld_Status FROM tblHistory WHERE fld_Id=" + history));
        }

        [Fact]
        public void PagerShowsTheNextProducts()
        {
            int hierarchy = AddHierarchy("Class", -1);
            // Eleven products with two-digit suffixes, -01 to -11.
            for (int i = 1; i <= 11; i++)
                AddProduct("Page" + _key + "-" + i.ToString("00"), hierarchy);
            WebSession session = WebSession.SignedIn();
            string html = session.Get("HomePage.aspx?HierarchyId=" + hierarchy);
            // The test expects the latest products first, so -11 is on page 1 and -01 falls to
            // page 2.
            Assert.Contains("Page" + _key + "-11", html);
            Assert.DoesNotContain("Page" + _key + "-01", html);
            // Finds the pager link whose text is 2 and takes the event target from its
            // __doPostBack call, whose quotes are HTML-encoded as &#39;. It then posts back with
            // that target.
            html = session.Post(Regex.Match(html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">2</a>").Groups[1].Value);
            Assert.Contains("Page" + _key + "-01", html);
            Assert.DoesNotContain("Page" + _key + "-11", html);
        }
        #endregion

        #region Prod_Hierarchy
        [Fact]
        public void LevelChosenListsTheLevelAboveAsParents()
        {
            // The inner call runs first, so the Division's id becomes the Department's parent.
            AddHierarchy("Department", AddHierarchy("Division", -1));
            WebSession session = WebSession.SignedIn();
            session.Get("Prod_Hierarchy.aspx");
            // Choosing Department must offer the Division as a parent but not Departments.
            // Choosing Class must then offer the Department.
            string html = session.Post("cmbLevel", Fields("cmbLevel", "Department"));
            Assert.Contains(">Division" + _key + "</option>", html);
            Assert.DoesNotContain(">Department" + _key + "</option>", html);
            html = session.Post("cmbLevel", Fields("cmbLevel", "Class"));
            Assert.Contains(">Department" + _key + "</option>", html);
        }

        [Fact]
        public void AddHierarchyPutsItUnderItsParentInTheTree()
        {
            int division = AddHierarchy("Division", -1);
            WebSession session = WebSession.SignedIn();
            session.Get("Prod_Hierarchy.aspx");
            session.Post("cmbLevel", Fields("cmbLevel", "Department"));
            // The parent is the Division chosen after setting the level to Department.
            string html = session.Post("btnAddHierarchy", Fields("txtHierarchyName", "Dep" + _key, "txtHierarchyCode", "D", "cmbParent", division.ToString()));
            Assert.Contains("<td>Dep" + _key + "</td>", html);
            // (?s) lets .* cross lines. The Division link must come before the new Department's
            // link in the tree.
            Assert.Matches("(?s)>Division" + _key + "</a>.*>Dep" + _key + "</a>", html);
            // The parent is read from the relation table by joining on the hierarchy id.
            Assert.Equal(division.ToString(), Value("SELECT R.fld_Parent_Id FROM tblHierarchy H JOIN tblHierarchyRelation R ON R.fld_Hierarchy_Id=H.fld_Id WHERE H.fld_level='Department' AND H.fld_name='Dep" + _key + "'"));
        }

        [Fact]
        public void SelectedHierarchyIsUpdated()
        {
            int division = AddHierarchy("Division", -1);
            int department = AddHierarchy("Department", division);
            WebSession session = WebSession.SignedIn();
            session.Get("Prod_Hierarchy.aspx");
            // The search narrows the grid so that row 0 is this test's Department.
            session.Post("txtSearch", Fields("txtSearch", "Department" + _key));
            // Passes no fields and the argument SelectRow$0, the grid's select command for its
            // first row.
            string html = session.Post("grvHierarchy", null, "SelectRow$0");
            Assert.Contains("value=\"Department" + _key + "\"", html);
            Assert.Equal(division.ToString(), Selected(html, "cmbParent"));
            // Only the description is posted. The update must keep the parent, and the query
            // checks fld_parentId as well.
            html = session.Post("btnAddHierarchy", Fields("txtDesc", "changed"));
            Assert.Contains("value=\"Add\"", html);
            Assert.Equal("changed", Value("SELECT fld_description FROM tblHierarchy WHERE fld_parentId=" + division + " AND fld_Id=" + department));
        }

        [Fact]
        public void TickingATreeNodeOpensItsProducts()
        {
            int hierarchy = AddHierarchy("Class", -1);
            AddProduct("Tree" + _key, hierarchy);
            WebSession session = WebSession.SignedIn();
            string html = session.Get("Prod_Hierarchy.aspx");
            // Captures the name of the checkbox input rendered just before this hierarchy's tree
            // link.
            string box = Regex.Match(html, "<input name=\"([^\"]*)\" type=\"checkbox\" /><a[^>]*>Class" + _key + "</a>").Groups[1].Value;
            // Posts with an empty event target and the box ticked, as an auto-posting checkbox
            // would.
            html = session.Post("", Fields(box, "on"));
            Assert.EndsWith("HomePage.aspx?HierarchyId=" + hierarchy, session.Url.ToString());
            Assert.Contains("<td>Tree" + _key + "</td>", html);
        }

        [Fact]
        public void HierarchySearchShowsTheMatchingNamesAndClearEmptiesTheForm()
        {
            AddHierarchy("Alpha", -1);
            AddHierarchy("Beta", -1);
            WebSession session = WebSession.SignedIn();
            session.Get("Prod_Hierarchy.aspx");
            // The search text is lower case, so a match on Alpha shows that the search ignores
            // case.
            string html = session.Post("txtSearch", Fields("txtSearch", "alpha" + _key));
            Assert.Contains("<td>Alpha" + _key + "</td>", html);
            Assert.DoesNotContain("<td>Beta" + _key + "</td>", html);
            session.Post("grvHierarchy", null, "SelectRow$0");
            // Clearing after a selection must empty the name field and put the button back to Add.
            html = session.Post("btnClearHierachy");
            Assert.DoesNotContain("value=\"Alpha" + _key + "\"", html);
            Assert.Contains("value=\"Add\"", html);
        }
        #endregion

        #region Prod_history
        [Fact]
        public void HistoryEntryIsAddedForAProduct()
        {
            int product = AddProduct("Hist" + _key, AddHierarchy("Class", -1));
            WebSession session = WebSession.SignedIn();
            string html = session.Get("Prod_history.aspx");
            Assert.Contains(">Hist" + _key + "</option>", html);
            Assert.Contains(">Thandi Mokoena</option>", html);
            // Category -1 is the list's no-choice entry.
            html = session.Post("btnAddLoc", Fields("txtDesc", "Leak" + _key, "cmbAssignedTo", "1", "txtComment", "seal", "cmbStatus", "S",
                "cmbLocation", "2", "cmbCategory", "-1", "cmbProduct", product.ToString()));
            Assert.Contains("<td>Leak" + _key + "</td>", html);
            // Comment, status, location, description and product must all be stored on the one
            // history row.
            Assert.Equal("seal", Value("SELECT fld_Comment FROM tblHistory WHERE fld_Status='S' AND fld_LocationId=2 AND fld_Description='Leak" + _key + "' AND fld_ProductId=" + product));
        }

        [Fact]
        public void SelectedHistoryEntryIsUpdatedAndKeepsItsProduct()
        {
            int product = AddProduct("Keep" + _key, AddHierarchy("Class", -1));
            int history = AddHistory(product);
            WebSession session = WebSession.SignedIn();
            session.Get("Prod_history.aspx");
            session.Post("txtSearch", Fields("txtSearch", "D" + _key));
            string html = session.Post("grvProdHistory", null, "SelectRow$0");
            Assert.Contains("value=\"D" + _key + "\"", html);
            Assert.Equal(product.ToString(), Selected(html, "cmbProduct"));
            // The post sends product -1, but the test expects the stored product to stay as it
            // was.
            html = session.Post("btnAddLoc", Fields("cmbStatus", "R", "cmbProduct", "-1"));
            Assert.Contains("value=\"Add\"", html);
            Assert.Equal(product.ToString(), Value("SELECT fld_ProductId FROM tblHistory WHERE fld_Status='R' AND fld_Id=" + history));
        }

        [Fact]
        public void HistorySearchShowsTheMatchingEntriesAndClearFreesTheProductList()
        {
            AddHistory(AddProduct("Find" + _key, AddHierarchy("Class", -1)));
            WebSession session = WebSession.SignedIn();
            session.Get("Prod_history.aspx");
            string html = session.Post("txtSearch", Fields("txtSearch", "d" + _key));
            Assert.Contains("<td>Find" + _key + "</td>", html);
            // Each grid row has one SelectRow$ link, so exactly one link means exactly one
            // matching entry.
            Assert.Equal(1, Regex.Matches(html, "SelectRow\\$").Count);
            html = session.Post("grvProdHistory", null, "SelectRow$0");
            // A selected entry renders the product list disabled. Clear must enable it again and
            // empty the description.
            Assert.Contains("cmbProduct\" class=\"aspNetDisabled\"", html);
            html = session.Post("btnClearLoc");
            Assert.DoesNotContain("cmbProduct\" class=\"aspNetDisabled\"", html);
            Assert.DoesNotContain("value=\"D" + _key + "\"", html);
        }
        #endregion

        #region Prod_Category
        [Fact]
        public void CategoryIsAddedAndListed()
        {
            WebSession session = WebSession.SignedIn();
            session.Get("Prod_Category.aspx");
            string html = session.Post("btnAddCat", Fields("txtCatName", "Cat" + _key, "txtCatCode", "K", "txtDesc", "d"));
            Assert.Contains("<td>Cat" + _key + "</td>", html);
            Assert.Equal("K", Value("SELECT fld_code FROM tblCategory WHERE fld_name='Cat" + _key + "'"));
        }

        [Fact]
        public void SelectedCategoryIsUpdated()
        {
            // Seeded with the category procedure rather than through the page.
            _db.DBInsert("sp_UIR_Category 0,'Cat" + _key + "','K','','admin','I'");
            WebSession session = WebSession.SignedIn();
            session.Get("Prod_Category.aspx");
            session.Post("txtSearch", Fields("txtSearch", "cat" + _key));
            string html = session.Post("grvProdCategories", null, "SelectRow$0");
            Assert.Contains("value=\"Cat" + _key + "\"", html);
            // After selecting, only the code is posted. The name stays as loaded, and the row is
            // found by name with the new code.
            html = session.Post("btnAddCat", Fields("txtCatCode", "K2"));
            Assert.Contains("value=\"Add\"", html);
            Assert.Equal("K2", Value("SELECT fld_code FROM tblCategory WHERE fld_name='Cat" + _key + "'"));
        }

        [Fact]
        public void CategorySearchShowsTheMatchingNamesAndClearEmptiesTheForm()
        {
            // Two categories, of which only Apple must match the lower-case search text.
            _db.DBInsert("sp_UIR_Category 0,'Apple" + _key + "','A','','admin','I'");
            _db.DBInsert("sp_UIR_Category 0,'Pear" + _key + "','P','','admin','I'");
            WebSession session = WebSession.SignedIn();
            session.Get("Prod_Category.aspx");
            string html = session.Post("txtSearch", Fields("txtSearch", "apple" + _key));
            Assert.Contains("<td>Apple" + _key + "</td>", html);
            Assert.DoesNotContain("<td>Pear" + _key + "</td>", html);
            session.Post("grvProdCategories", null, "SelectRow$0");
            html = session.Post("btnClearCat");
            Assert.DoesNotContain("value=\"Apple" + _key + "\"", html);
            Assert.Contains("value=\"Add\"", html);
        }
        #endregion
    }
}
