/*
 * Lets a signed-in user pick a group from a drop-down and move labs between two tree views, one
 * for labs not linked to the group and one for labs already linked. Both trees are rebuilt from
 * UserGroup_Lab_Relation queries on first load, on a group change and after each add or remove,
 * and the relation object's GroupId is set to the selected group before every query. Any exception
 * sends the browser to the error page with the exception message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Products.BusinessObjects;
using System.Data.SqlClient;

using AjaxControlToolkit;

namespace Products.WebPages
{
    public partial class Department : Page
    {    
        /// <summary>
        /// A new page object is built for every request, so these helpers start fresh each time;
        /// _ulr carries the GroupId and LabId assigned just before each of its calls.
        /// </summary>
        private User_Group _userGroup = new User_Group();
        private UserGroup_Lab_Relation _ulr = new UserGroup_Lab_Relation();

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!Page.IsPostBack)
                {
                    // The redirect does not end the response, so the return is what stops the rest
                    // of the load from running.
                    if (Session["User"] == null)
                    {
                        this.Response.Redirect("../WebPages/LoginPage.aspx", false);
                        return;
                    }

                    LoadGroup();

                    // After binding, SelectedValue holds the first group's ID. With no groups it
                    // is empty, Convert.ToInt32 throws, and the catch turns that into an
                    // error-page redirect.
                    int iGroupId = Convert.ToInt32(ddlGroups.SelectedValue);

                    LoadAvailableLabs(iGroupId);
                    LoadLinkedLabs(iGroupId);
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void ExceptionRedirect(Exception ex)
        {
            // Line breaks in the message become spaces so it fits into one query-string value;
            // false lets the current request finish instead of ending it at once.
            this.Response.Redirect("../WebPages/ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

        private void LoadGroup()
        {
            ddlGroups.DataSource = _userGroup.GetRecords();
            ddlGroups.DataTextField = "Name";
            ddlGroups.DataValueField = "ID";
            ddlGroups.DataBind();
        }

        private void LoadAvailableLabs(int groupId)
        {
            try
            {
                // Clearing first stops repeated reloads from adding duplicate nodes. Each node
                // shows the lab's Name and holds its ID as the value that the button handlers
                // parse back into an int.
                trvAvailableGroups.Nodes.Clear();
                _ulr.GroupId = groupId;

                DataTable dtbl = _ulr.GetNotLinkedLabs();
                foreach (DataRow dr in dtbl.Rows)
                    trvAvailableGroups.Nodes.Add(new TreeNode(dr["Name"].ToString().Trim(), dr["ID"].ToString().Trim()));
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void LoadLinkedLabs(int groupId)
        {
            try
            {
                trvAssignedGroup.Nodes.Clear();

                _ulr.GroupId = groupId;
                DataTable dtbl = _ulr.GetRecords();
                
                foreach (DataRow dr in dtbl.Rows)
                    trvAssignedGroup.Nodes.Add(new TreeNode(dr["Name"].ToString().Trim(), dr["ID"].ToString().Trim()));
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void ddlGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                int iGroupId = Convert.ToInt32(ddlGroups.SelectedValue);

                LoadAvailableLabs(iGroupId);
                LoadLinkedLabs(iGroupId);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void btnAddEmployee_Click(object sender, EventArgs e)
        {
            try
            {
                // Adding checks the CurrentUser session entry; without it nothing is written and
                // the browser is sent to the login page.
                if (Session["CurrentUser"] != null)
                {
                    _ulr.GroupId = Convert.ToInt32(ddlGroups.SelectedValue.ToString().Trim());
                    foreach (TreeNode tn in trvAvailableGroups.Nodes)
                    {
                        // Id goes back to 0 for every node so that no Id from an earlier call is
                        // carried into the next InsertOrUpdate.
                        _ulr.Id = 0;

                        // When select-all is ticked, every available lab is linked whether or not
                        // its own box is checked; otherwise only checked nodes are linked.
                        if (chbSelectAllAvailable.Checked)
                        {
                            _ulr.LabId = Convert.ToInt32(tn.Value.Trim());
                            _ulr.InsertOrUpdate();
                        }
                        else
                        {
                            if (tn.Checked)
                            {
                                _ulr.LabId = Convert.ToInt32(tn.Value.Trim());
                                _ulr.InsertOrUpdate();
                            }
                        }
                    }
                    // Select-all is cleared after one use, and both trees are reloaded so they
                    // show the new links.
                    if (chbSelectAllAvailable.Checked)
                    {
                        chbSelectAllAvailable.Checked = false;
                    }
                    LoadAvailableLabs(_ulr.GroupId);
                    LoadLinkedLabs(_ulr.GroupId);
                }
                else
                    this.Response.Redirect("../WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void btnRemoveEmployee_Click(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    _ulr.GroupId = Convert.ToInt32(ddlGroups.SelectedValue.ToString().Trim());
                    foreach (TreeNode tn in trvAssignedGroup.Nodes)
                    {
                        if (chbSelectAllAssigned.Checked)
                        {
                            _ulr.LabId = Convert.ToInt32(tn.Value.Trim());
                            // DeleteRecord takes the group and lab IDs as arguments, so _ulr.Id
                            // plays no part in removal.
                            _ulr.DeleteRecord(_ulr.GroupId, _ulr.LabId);
                        }
                        else
                        {
                            if (tn.Checked)
                            {
                                _ulr.LabId = Convert.ToInt32(tn.Value.Trim());                           
                                _ulr.DeleteRecord(_ulr.GroupId,_ulr.LabId);
                            }
                        }
                    }
                    if (chbSelectAllAssigned.Checked)
                    {
                        chbSelectAllAssigned.Checked = false;
                    }
                    // Both trees are rebuilt after the deletions so the two lists reflect the
                    // current links of the selected group.
                    LoadAvailableLabs(_ulr.GroupId);
                    LoadLinkedLabs(_ulr.GroupId);
                }
                else
                    this.Response.Redirect("../WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

    }
}
