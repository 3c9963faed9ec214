/*
 * Maintains a tree of hierarchy records at three levels (Division, Department, Class) through one
 * Hierarchy business object. A first, non-postback request checks the session user, fills the
 * level list and binds every record into both a grid and a tree view built from ParentId links.
 * Choosing a level refills the parent list from LoadParent. Clicking a grid row loads that record
 * into the form and switches the add button into update mode, and the button's text decides
 * whether a save inserts ('I') or updates ('U'). A search box filters the grid by name.
 */
using Products.BusinessObjects;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Products.WebPages
{
    public partial class Prod_Hierarchy : System.Web.UI.Page
    {
        /// <summary>
        /// A new page instance, and so a fresh object, serves each request, so every handler sets
        /// all the properties it needs before calling into it.
        /// </summary>
        Hierarchy _hierarchy = new Hierarchy();
        
        
        protected void Page_Load(object sender, EventArgs e)
        {
            
            try
            {
                // Only the first request fills cmbLevel and the tree, so postbacks do not insert
                // the level items a second time.
                if (!Page.IsPostBack)
                {

                    if (Session["User"] == null)
                    {
                        // Passing false lets the request keep running, so the return is what stops
                        // the lists from loading for an anonymous visitor.
                        Response.Redirect("../WebPages/LoginPage.aspx", false);
                        return;
                    }
                    PopulateLevels();
                    LoadHierarchies(Session["User"].ToString().Trim());

                }
                else
                {
                    // Do nothing when page is a refresh
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading sends the browser to the error page with the exception
                // message.
                ExceptionRedirect(ex);
            }
        }


        /// <summary>
        /// A Class entry takes its parent choices from LoadParent with Level set to "Department",
        /// the entry listed just before Class in cmbLevel, and with Name set to the chosen level
        /// text.
        /// </summary>
        private void PopulateClassParent()
        {
            _hierarchy.Level = "Department";
            _hierarchy.Name = cmbLevel.SelectedItem.Text;
            cmbParent.DataSource = _hierarchy.LoadParent();
            cmbParent.DataTextField = "Name";
            cmbParent.DataValueField = "ID";
            cmbParent.DataBind();
            // The prompt is inserted after DataBind so it sits at index 0. If it is left selected,
            // its value "-1" is saved as ParentId -1.
            cmbParent.Items.Insert(0, new ListItem("Please select...", "-1"));
        }

        /// <summary>
        /// A Department entry asks LoadParent for parents with Level "Division".
        /// </summary>
        private void PopulateDepartmentParent()
        {
            _hierarchy.Level = "Division";
            _hierarchy.Name = cmbLevel.SelectedItem.Text;
            cmbParent.DataSource = _hierarchy.LoadParent();
            cmbParent.DataTextField = "Name";
            cmbParent.DataValueField = "ID";
            cmbParent.DataBind();
            cmbParent.Items.Insert(0, new ListItem("Please select...", "-1"));
        }

        /// <summary>
        /// Division is the first level, so Level is set to empty. The level-change handler also
        /// sends the prompt item here.
        /// </summary>
        private void PopulateDivisionParent()
        {
            _hierarchy.Level = "";
            _hierarchy.Name = cmbLevel.SelectedItem.Text;
            cmbParent.DataSource = _hierarchy.LoadParent();
            cmbParent.DataTextField = "Name";
            cmbParent.DataValueField = "ID";
            cmbParent.DataBind();
            cmbParent.Items.Insert(0, new ListItem("Please select...", "-1"));
        }

        /// <summary>
        /// Insert(int, string) gives each item the same text and value, so SelectedValue is a level
        /// name such as "Department". That name is saved as Level and later matched again in
        /// LoadHierarchyDetails.
        /// </summary>
        private void PopulateLevels()
        {
            cmbLevel.Items.Insert(0, "Please select...");
            cmbLevel.Items.Insert(1, "Division");
            cmbLevel.Items.Insert(2, "Department");
            cmbLevel.Items.Insert(3, "Class");
        }
        
        /// <summary>
        /// One GetAllHierarchies table feeds both the grid and the tree. Rows with ParentId 0
        /// become root nodes, and each root's direct children are handed to PopulateTreeView, which
        /// fills in every deeper level.
        /// </summary>
        private void LoadHierarchies(string user)
        {
            try
            {

                DataTable dt;
                dt = _hierarchy.GetAllHierarchies();
                
                grvHierarchy.DataSource = dt;
                grvHierarchy.DataBind();

                // Clearing first stops repeated calls after a save from duplicating the nodes.
                trvHierarchy.Nodes.Clear();
                int nodeIndex = 0;
                
                DataRow[] rows = dt.Select("ParentId=0");

                foreach (DataRow row in rows)
                {
                    
                    trvHierarchy.Nodes.Add(new TreeNode(row["Name"].ToString().Trim(), row["ID"].ToString().Trim()));
                    // The root just added is the last node, so for a third root nodeIndex is 2 and
                    // its children attach beneath it.
                    nodeIndex = trvHierarchy.Nodes.Count - 1;
                    // The ID text is joined into a DataTable filter expression, for example
                    // "ParentId=7", which only compares correctly when ID is numeric.
                    DataRow[] childRows = dt.Select("ParentId=" + row["ID"].ToString().Trim());
                    foreach (DataRow childRow in childRows)
                    {
                        
                        PopulateTreeView(childRow["Name"].ToString().Trim(), childRow["ID"].ToString().Trim(), trvHierarchy.Nodes[nodeIndex], dt);
                    }
                }
            }
            catch (Exception ex)
            {
                // Page_Load and the add button handler catch this and redirect to the error page.
                throw ex;
            }
        }

        /// <summary>
        /// Adds one node under parentNode, then recurses depth-first on every row whose ParentId
        /// equals this node's value. The recursion ends at rows with no children, so the ParentId
        /// links must not loop back.
        /// </summary>
        public void PopulateTreeView(string name, string value, TreeNode parentNode, DataTable dt)
        {
            
            TreeNode child = new TreeNode(name.Trim(), value.Trim());
            child.Selected = true;
            parentNode.ChildNodes.Add(child);
            
                DataRow[] rows = dt.Select("ParentId=" + value);
                foreach (DataRow row in rows)
                {
                    
                    PopulateTreeView(row["Name"].ToString().Trim(), row["ID"].ToString().Trim(),child , dt);
                    
                }
        }

        private void ExceptionRedirect(Exception ex)
        {
            // Newlines become spaces so the message stays on one query-string line. Passing false
            // lets the current request finish.
            Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }


        /// <summary>
        /// The button text is the mode flag. "Add" is set by the clear button and after an update,
        /// and "Save Update" is set by a grid row click. Only an insert stamps DateCreated, and
        /// only an update reads Id from lblId.
        /// </summary>
        protected void btnAddHierarchy_Click(object sender, EventArgs e)
        {
            
            try
            {
                if (btnAddHierarchy.Text == "Add")
                {
                    // An empty parent list gives SelectedValue "", which Convert.ToInt32 rejects
                    // with a FormatException, and the catch below sends that to the error page.
                    _hierarchy.ParentId = Convert.ToInt32(cmbParent.SelectedValue.Trim());
                    _hierarchy.Name = txtHierarchyName.Text;
                    _hierarchy.Code = txtHierarchyCode.Text;
                    _hierarchy.Description = txtDesc.Text;
                    _hierarchy.Level = cmbLevel.SelectedValue.Trim();
                    _hierarchy.DateCreated =DateTime.Now;
                    _hierarchy.User = Session["User"].ToString().Trim();
                    _hierarchy.Flag = 'I';
                    _hierarchy.UpdateInsertRetrieveRecord();
                    ClearFields();
                    LoadHierarchies(Session["User"].ToString().Trim());
                    cpxNewCatPanel.Collapsed = false;
                    cpxNewCatPanel.ClientState = "true";
                }
                else if (btnAddHierarchy.Text == "Save Update")
                {
                    // lblId holds the ID that LoadHierarchyDetails stored when the row was
                    // clicked.
                    _hierarchy.Id = Convert.ToInt32(lblId.Text);
                    _hierarchy.ParentId = Convert.ToInt32(cmbParent.SelectedValue.Trim());
                    _hierarchy.Name = txtHierarchyName.Text;
                    _hierarchy.Code = txtHierarchyCode.Text;
                    _hierarchy.Description = txtDesc.Text;
                    _hierarchy.Level = cmbLevel.SelectedValue.Trim();
                    _hierarchy.User = Session["User"].ToString().Trim();
                    _hierarchy.Flag = 'U';
                    _hierarchy.UpdateInsertRetrieveRecord();
                    ClearFields();
                    LoadHierarchies(Session["User"].ToString().Trim());
                    // Returns the form to insert mode once the update is saved.
                    btnAddHierarchy.Text = "Add";
                    cpxNewCatPanel.Collapsed = false;
                    cpxNewCatPanel.ClientState = "true";
                }
                LoadHierarchies(Session["User"].ToString().Trim());
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }

        }
                

        /// <summary>
        /// Setting SelectedIndex to -1 clears the selection, so each list falls back to showing its
        /// first item, which is the prompt.
        /// </summary>
        protected void ClearFields()
        {
            txtHierarchyName.Text = "";
            txtHierarchyCode.Text = "";
            txtDesc.Text = "";
            lblId.Text = "";
            cmbLevel.SelectedIndex = -1;
            cmbParent.SelectedIndex = -1;
        }
        /// <summary>
        /// The "SelectRow$index" postback from OnRowDataBound arrives here. The index picks the
        /// data key, so clicking row 3 loads the record whose ID is DataKeys[3].
        /// </summary>
        protected void grvHierarchy_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName.Equals("SelectRow"))
                {
                    btnAddHierarchy.Text = "Save Update";
                    LoadHierarchyDetails(Convert.ToInt32(grvHierarchy.DataKeys[Convert.ToInt32(e.CommandArgument.ToString())].Value.ToString()));
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// lblId is set before the lookup. If InitializeById leaves Id at 0 or below, the form is
        /// not filled.
        /// </summary>
        private void LoadHierarchyDetails(int id)
        {
            lblId.Text = id.ToString();
            _hierarchy.InitializeById(id);

            if (_hierarchy.Id > 0)
            {
                txtHierarchyName.Text = _hierarchy.Name.ToString().Trim();
                txtHierarchyCode.Text = _hierarchy.Code.ToString().Trim();
                txtDesc.Text = _hierarchy.Description.ToString().Trim();
                cmbLevel.SelectedValue = _hierarchy.Level.ToString().Trim();
                // The parent list is rebuilt for the record's level before its parent is selected,
                // because SelectedValue must name an item that is already in the list.
                if (cmbLevel.SelectedValue == "Division")
                {
                    PopulateDivisionParent();
                    cmbParent.SelectedValue = _hierarchy.GetParent(id).ToString();
                }else if (cmbLevel.SelectedValue == "Class")
                {
                    PopulateClassParent();
                    cmbParent.SelectedValue  = _hierarchy.GetParent(id).ToString();
                }else if(cmbLevel.SelectedValue == "Department")
                {
                    PopulateDepartmentParent();
                    cmbParent.SelectedValue = _hierarchy.GetParent(id).ToString();
                }
                // Editing collapses the panel, while insert mode and clearing set it back to
                // expanded.
                cpxNewCatPanel.Collapsed = true;
                cpxNewCatPanel.ClientState = "false";
            }
        }

        protected void grvHierarchy_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Any selection other than Class or Department, including the prompt, uses the Division
        /// lookup with an empty level.
        /// </summary>
        protected void cmbLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbLevel.SelectedItem.Text == "Class")
            {
                PopulateClassParent();
            }
            else if (cmbLevel.SelectedItem.Text == "Department")
            {
                PopulateDepartmentParent();
            }
            else
                PopulateDivisionParent();
        }
        /// <summary>
        /// Each data row posts back "SelectRow$&lt;index&gt;" to the grid when clicked. The grid
        /// raises that as a RowCommand with CommandName SelectRow and the row index as its
        /// argument.
        /// </summary>
        protected void OnRowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                
                e.Row.Attributes["onclick"] =
                    Page.ClientScript.GetPostBackClientHyperlink(grvHierarchy, "SelectRow$" + e.Row.RowIndex);
                e.Row.ToolTip = "Click to select this row.";
            }
        }


        protected void trvHierarchy_CheckChanged(object sender, TreeNodeEventArgs e)
        {
            if (e.Node.Checked == true)
            {
                // The checked node's value, which is the record ID, is passed to the home page in
                // the query string.
                Response.Redirect("../WebPages/HomePage.aspx?HierarchyId=" + e.Node.Value.ToString().Trim(), false);
               
            }
        }
        protected void btnClearHierachy_Click(object sender, EventArgs e)
        {

            btnAddHierarchy.Text = "Add";
            ClearFields();
            cpxNewCatPanel.Collapsed = false;
            cpxNewCatPanel.ClientState = "true";
        }

        /// <summary>
        /// The text box's CommandName attribute, set in markup, chooses which column SearchText
        /// filters.
        /// </summary>
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            TextBox txtData = (TextBox)sender;
            string commandName = txtData.Attributes["CommandName"].ToString();
            SearchText(commandName);
        }

        /// <summary>
        /// Re-reads the full table and binds a filtered view to the grid only, leaving the tree
        /// unchanged. Empty search text applies no filter and shows every row.
        /// </summary>
        private void SearchText(string commandName)
        {
            if (commandName == "Name")
            {
                DataTable dt;
                dt = _hierarchy.GetAllHierarchies();
                DataView dv = new DataView(dt);
                string expression = null;
                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    // With an empty SortExpression, searching ab'c gives the filter "[Name] like
                    // '%ab''c%'".
                    expression = string.Format("{0} '%{1}%'", grvHierarchy.SortExpression, EscapeLikeValue(txtSearch.Text));
                    dv.RowFilter = "[Name] like" + expression;
                }

                grvHierarchy.DataSource = dv;
                grvHierarchy.DataBind();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the quoted literal. Wraps [ ] * % in
        /// brackets so the DataView LIKE treats them as plain characters, so "50%" becomes "50[%]".
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '\'')
                    sb.Append("''");
                else if (c == '[' || c == ']' || c == '*' || c == '%')
                    sb.Append('[').Append(c).Append(']');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
