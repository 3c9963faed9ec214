/*
 * Assigns a special leave type to employees. The leave-type dropdown drives three
 * csSpecialLeaveManagement queries, told apart by the Flag character: days allocated, available
 * employees, and already assigned employees. The Add and Remove buttons send each checked node (or
 * every node, when the matching select-all box is ticked) with Flag 'Y' or 'N'. They then reload
 * both trees so that moved employees change sides. A request without Session["CurrentUser"] goes
 * to the login page, and any exception sends the user to the error page with its message.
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
    public partial class Leave_AssignSpecial : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["CurrentUser"] != null)
            {
                if (!IsPostBack)
                {
                    LoadSpecialLeaveTypes();
                    // LoadSpecialLeaveTypes has just selected the placeholder at index 0, so this
                    // call always takes the reset branch: zero days, empty trees and disabled
                    // buttons.
                    ddlSpecialLeaveTypes_SelectedIndexChanged(null, null);
                }
            }
            else
            {
                // endResponse true stops the rest of the page from running for a user who is not
                // logged in.
                Response.Redirect("~/WebPages/LoginPage.aspx", true);
            }
        }

        #region Error Handling And Side Methods
        private void ExceptionRedirect(Exception ex)
        {
            // Newlines become spaces so the message fits on one query-string value. endResponse
            // false lets the current request finish running.
            Response.Redirect("~/WebPages/ErrorPage.aspx?ErrorMessage=" + (ex.Message.Replace('\n', ' ')), false);
        }
        #endregion
        
        #region Load Data

        private void LoadSpecialLeaveTypes()
        {
            try
            {
                csSpecialLeaveManagement aSpecialLeaveManag = new csSpecialLeaveManagement();
                aSpecialLeaveManag.Flag = 'L';

                DataTable dt = aSpecialLeaveManag.SelectMultipleRecords();
                // A placeholder row with ID -1 is put at index 0, so index 0 always means no leave
                // type is chosen. The change handler tests the index, not this value.
                DataRow dr = dt.NewRow();
                dr["ID"] = "-1";
                dr["Name"] = "Please Select Leave Type";
                dt.Rows.InsertAt(dr, 0);

                ddlSpecialLeaveTypes.DataSource = dt;
                ddlSpecialLeaveTypes.DataValueField = "ID";
                ddlSpecialLeaveTypes.DataTextField = "Name";
                ddlSpecialLeaveTypes.DataBind();
                ddlSpecialLeaveTypes.SelectedIndex = 0;

                // Both buttons stay off until a real leave type is picked and the trees are
                // loaded.
                btnAddEmployee.Enabled = false;
                btnRemoveEmployee.Enabled = false;
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        protected void ddlSpecialLeaveTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Index 0 is the placeholder. An index of -1, which an empty list would give,
                // matches neither branch and leaves every control unchanged.
                if (ddlSpecialLeaveTypes.SelectedIndex > 0)
                {
                    // Each loader catches its own errors. Because the redirect does not end the
                    // response, the loads that follow still run after one of them fails.
                    LoadDaysAllocated();
                    LoadAvailableEmployees();
                    LoadAssignedEmployees();
                }
                else if (ddlSpecialLeaveTypes.SelectedIndex == 0)
                {
                    lblLeaveDaysAllocated.Text = "0 Days Allocated";
                    trvAvailableEmployees.Nodes.Clear();
                    trvAssignedEmployees.Nodes.Clear();
                    btnAddEmployee.Enabled = false;
                    btnRemoveEmployee.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void LoadDaysAllocated()
        {
            try
            {
                csSpecialLeaveManagement aSpecialLeaveManag = new csSpecialLeaveManagement();
                aSpecialLeaveManag.LeaveTypeId = Convert.ToInt32(ddlSpecialLeaveTypes.SelectedValue);
                aSpecialLeaveManag.Flag = 'D';
                // Only the first row's DaysAllocated value is shown. An empty result throws on
                // Rows[0], which the catch turns into an error-page redirect.
                lblLeaveDaysAllocated.Text = aSpecialLeaveManag.SelectMultipleRecords().Rows[0]["DaysAllocated"].ToString().Trim();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void LoadAvailableEmployees()
        {
            try
            {
                // The tree is cleared first so that repeated loads after Add or Remove do not
                // duplicate nodes.
                trvAvailableEmployees.Nodes.Clear();

                csSpecialLeaveManagement aleaveAvail = new csSpecialLeaveManagement();
                aleaveAvail.LeaveTypeId = Convert.ToInt32(ddlSpecialLeaveTypes.SelectedValue);
                aleaveAvail.Flag = 'V';

                foreach (DataRow dr in aleaveAvail.SelectMultipleRecords().Rows)
                {
                    // The node text is the employee name and the node value is the ID. The button
                    // handlers parse that value back into EmployeeId.
                    trvAvailableEmployees.Nodes.Add(new TreeNode(dr["Name"].ToString().Trim(), dr["ID"].ToString().Trim()));
                }

                // Add is enabled only when there is at least one available employee to move.
                btnAddEmployee.Enabled = trvAvailableEmployees.Nodes.Count > 0;
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void LoadAssignedEmployees()
        {
            try
            {
                trvAssignedEmployees.Nodes.Clear();

                csSpecialLeaveManagement aleaveAss = new csSpecialLeaveManagement();
                aleaveAss.LeaveTypeId = Convert.ToInt32(ddlSpecialLeaveTypes.SelectedValue);
                aleaveAss.Flag = 'S';

                foreach (DataRow dr in aleaveAss.SelectMultipleRecords().Rows)
                {
                    trvAssignedEmployees.Nodes.Add(new TreeNode(dr["Name"].ToString().Trim(), dr["ID"].ToString().Trim()));
                }

                btnRemoveEmployee.Enabled = trvAssignedEmployees.Nodes.Count > 0;
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        #endregion

        #region Buttons

        protected void btnAddEmployee_Click(object sender, EventArgs e)
        {
            try
            {
                csSpecialLeaveManagement aSpecialLeaveManag = new csSpecialLeaveManagement();
                aSpecialLeaveManag.LeaveTypeId = Convert.ToInt32(ddlSpecialLeaveTypes.SelectedValue);
                // A single object is reused. LeaveTypeId and Flag are set once, and only
                // EmployeeId changes before each InsertUpdateRecord call.
                aSpecialLeaveManag.Flag = 'Y';

                foreach (TreeNode node in trvAvailableEmployees.Nodes)
                {
                    // Select-all overrides the individual checkboxes. For example, with 3 nodes
                    // and 1 checked, the loop makes 3 calls when select-all is ticked and 1 call
                    // when it is not.
                    if (chbSelectAllAvailable.Checked)
                    {
                        aSpecialLeaveManag.EmployeeId = Convert.ToInt32(node.Value.Trim());
                        aSpecialLeaveManag.InsertUpdateRecord();
                    }
                    else
                    {
                        if (node.Checked)
                        {
                            aSpecialLeaveManag.EmployeeId = Convert.ToInt32(node.Value.Trim());
                            aSpecialLeaveManag.InsertUpdateRecord();
                        }
                    }
                }

                if (chbSelectAllAvailable.Checked)
                {
                    // The box is unticked so that the next click does not send every node again.
                    chbSelectAllAvailable.Checked = false;
                }
                // Both trees reload because an added employee leaves the available list and joins
                // the assigned one. This also recomputes both buttons' enabled state.
                LoadAvailableEmployees();
                LoadAssignedEmployees();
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
                csSpecialLeaveManagement aSpecialLeaveManag = new csSpecialLeaveManagement();
                aSpecialLeaveManag.LeaveTypeId = Convert.ToInt32(ddlSpecialLeaveTypes.SelectedValue);
                // Removal mirrors Add: it uses Flag 'N' over the assigned tree and its own
                // select-all box.
                aSpecialLeaveManag.Flag = 'N';

                foreach (TreeNode node in trvAssignedEmployees.Nodes)
                {
                    if (chbSelectAllAssigned.Checked)
                    {
                        aSpecialLeaveManag.EmployeeId = Convert.ToInt32(node.Value.Trim());
                        aSpecialLeaveManag.InsertUpdateRecord();
                    }
                    else
                    {
                        if (node.Checked)
                        {
                            aSpecialLeaveManag.EmployeeId = Convert.ToInt32(node.Value.Trim());
                            aSpecialLeaveManag.InsertUpdateRecord();
                        }
                    }
                }

                if (chbSelectAllAssigned.Checked)
                {
                    chbSelectAllAssigned.Checked = false;
                }
                LoadAvailableEmployees();
                LoadAssignedEmployees();
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        #endregion
        //end code
    }
}
