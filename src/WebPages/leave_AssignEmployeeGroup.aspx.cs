/*
 * Lets a signed-in user assign employees to a leave group using two tree views: trvAvailable lists
 * employees outside the group and trvSeleted lists those in it. The group dropdown drives both
 * lists through the shared _egr object, whose LeaveGroupId is set before each of its query or
 * write calls. The add and remove handlers write one record per chosen employee, then reload both
 * trees from the database. A GroupId query-string value preselects a group on first load. Handlers
 * redirect to the login page when the session has no current user.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Products.BusinessObjects;

namespace Products.WebPages
{
    public partial class leave_AssignEmployeeGroup : System.Web.UI.Page
    {
        #region Private Members
        /// <summary>
        /// Recreated with each page request, so every handler that needs CurrentUser and
        /// LeaveGroupId sets them again.
        /// </summary>
        private csEmployeeGroupRelation _egr = new csEmployeeGroupRelation();
        #endregion

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (Session["CurrentUser"] != null)
                {
                    if (!Page.IsPostBack)
                    {
                        LoadLeaveGroup();
                        // Fills both trees for the initially selected item, the "Please select..."
                        // placeholder, so they load for group ID 0 until a real group is chosen.
                        ddlEmpGroup_SelectedIndexChanged(null, null);
                        // The session's CurrentUser is a string array, and its second element,
                        // trimmed, becomes _egr's CurrentUser.
                        _egr.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();

                        if (Request.QueryString["GroupId"] != null)
                        {
                            // A GroupId missing from the list, or one that is not numeric, throws,
                            // and the catch sends the user to the error page.
                            ddlEmpGroup.SelectedValue = Request.QueryString["GroupId"].Trim();
                            int groupId = Convert.ToInt32(ddlEmpGroup.SelectedValue.ToString().Trim());
                            LoadLinkedEmployees(groupId);
                            LoadNotLinkedEmployees(groupId);
                        }
                    }
                }
                else
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void ddlEmpGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if(Session["CurrentUser"]!=null)
                {
                    int groupId = Convert.ToInt32(ddlEmpGroup.SelectedValue.ToString().Trim());
                    LoadLinkedEmployees(groupId);
                    LoadNotLinkedEmployees(groupId);
                }
                else
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
        
            }
            catch(Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion

        #region Private Methods

        private void ExceptionRedirect(Exception ex)
        {
            // The message is URL-encoded so characters such as & or # do not break the query
            // string.
            Response.Redirect("~/WebPages/ErrorPage.aspx?ErrorMessage=" + Server.UrlEncode(ex.Message.Replace('\n', ' ')), false);
        }

        /// <summary>
        /// Loads the Leave Groups
        /// </summary>
        private void LoadLeaveGroup()
        {
            csLeaveGroup leaveGroup = new csLeaveGroup();
            DataTable dT = leaveGroup.GetRecords();
            ddlEmpGroup.DataTextField = "Name";
            ddlEmpGroup.DataValueField = "ID";
            ddlEmpGroup.DataSource = dT;
            ddlEmpGroup.DataBind();

            // Inserted after DataBind so binding does not wipe it; its value "0" is what the first
            // load in Page_Load uses.
            ddlEmpGroup.Items.Insert(0, new ListItem("Please select...", "0"));  // Add PleaseSelect at start of list
            // When no groups exist, both the add and delete buttons are disabled.
            btnAdd.Enabled = dT.Rows.Count > 0;
            btnDelete.Enabled = dT.Rows.Count > 0;
        }

        /// <summary>
        /// Loads the employees assigned to the Employee group
        /// </summary>
        /// <param name="groupId">Employee Group id</param>
        private void LoadLinkedEmployees(int groupId)
        {
            try
            {
                // Clearing first stops repeated loads from duplicating nodes. Each node shows Name
                // and carries the employee ID as its value.
                trvSeleted.Nodes.Clear();
                _egr.LeaveGroupId = groupId;
                DataTable dt = _egr.GetRecords();
                foreach (DataRow dr in dt.Rows)
                {
                    trvSeleted.Nodes.Add(new TreeNode(dr["Name"].ToString().Trim(), dr["ID"].ToString().Trim()));
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Loads the employees not yet assigned to the Employee group
        /// </summary>
        /// <param name="groupId">Employee Group id</param>
        private void LoadNotLinkedEmployees(int groupId)
        {
            try
            {
                trvAvailable.Nodes.Clear();
                _egr.LeaveGroupId = groupId;
                DataTable dt = _egr.GetNotLinkedEmployees();
                foreach (DataRow dr in dt.Rows)
                {
                    trvAvailable.Nodes.Add(new TreeNode(dr["Name"].ToString().Trim(), dr["ID"].ToString().Trim()));
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Adds the employee to the employee group
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                if ((Session["CurrentUser"] != null))
                {
                    _egr.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
                    _egr.LeaveGroupId = Convert.ToInt32(ddlEmpGroup.SelectedValue.ToString().Trim());
                    foreach (TreeNode node in trvAvailable.Nodes)
                    {
                        // Id is reset to 0 before each write, so a value left from the previous
                        // iteration is not carried into the next InsertOrUpdate.
                        _egr.Id = 0;
                        // Select-all overrides the individual node checkboxes; for example, with
                        // it checked, three available nodes give three InsertOrUpdate calls.
                        if (chbSelectAllAvailable.Checked)
                        {
                            _egr.EmployeeId = Convert.ToInt32(node.Value.Trim());
                            _egr.InsertOrUpdate();
                        }
                        else
                        {
                            if (node.Checked)
                            {
                                _egr.EmployeeId = Convert.ToInt32(node.Value.Trim());
                                _egr.InsertOrUpdate();
                            }
                        }
                    }
                    // The select-all box is cleared after use, so the next add does not again take
                    // every employee.
                    if (chbSelectAllAvailable.Checked)
                    {
                        chbSelectAllAvailable.Checked = false;
                    }
                    // Both trees are reloaded so added employees move from the available list to
                    // the assigned one.
                    LoadLinkedEmployees(_egr.LeaveGroupId);
                    LoadNotLinkedEmployees(_egr.LeaveGroupId);

                }
                else
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Removes the employees from the employee group
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                if ((Session["CurrentUser"] != null))
                {
                    _egr.CurrentUser = ((string[])Session["CurrentUser"])[1].Trim();
                    _egr.LeaveGroupId = Convert.ToInt32(ddlEmpGroup.SelectedValue.ToString().Trim());
                    // Mirrors btnAdd_Click on the assigned tree, calling DeleteRecord with the
                    // group and employee set on _egr; Id is not reset in this loop.
                    foreach (TreeNode node in trvSeleted.Nodes)
                    {
                        if (chbSelectAllAssigned.Checked)
                        {
                            _egr.EmployeeId = Convert.ToInt32(node.Value.Trim());
                            _egr.DeleteRecord();
                        }
                        else
                        {
                            if (node.Checked)
                            {
                                _egr.EmployeeId = Convert.ToInt32(node.Value.Trim());
                                _egr.DeleteRecord();
                            }
                        }
                    }
                    if (chbSelectAllAssigned.Checked)
                    {
                        chbSelectAllAssigned.Checked = false;
                    }
                    // Reloading moves removed employees back to the available tree.
                    LoadLinkedEmployees(_egr.LeaveGroupId);
                    LoadNotLinkedEmployees(_egr.LeaveGroupId);

                }
                else
                    Response.Redirect("~/WebPages/LoginPage.aspx", false);
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }
        #endregion
    }
}
