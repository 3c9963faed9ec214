/*
 * Blocks every content page when the login is missing, marks the active menu item, and clears
 * session values that belong to a module once the user leaves it. Page_Init redirects and ends the
 * request when User is missing. Page_Load then, unless CalendarLoading is set, highlights the menu
 * and runs page tracking. Tracking reads PreviousPage, clears keys tied to that page or to the
 * current one, then overwrites PreviousPage, so cleanup always compares the page being left with
 * the page being entered.
 */
using System;
using Products.BusinessLogic;

namespace Products.WebPages
{
    public partial class TALDARENMaster : System.Web.UI.MasterPage
    {
        protected void Page_Init(object sender, EventArgs e)
        {
            // Ends the request before the content page loads or handles a postback.
            if (Session["User"] == null)
            {
                Response.Redirect("../WebPages/LoginPage.aspx", true);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Page_Init already ends the request when User is missing, so this branch is
                // reached only if the key is cleared later in the same request.
                if (Session["User"] == null)
                {
                    Response.Redirect("../WebPages/LoginPage.aspx", false);
                }
                else
                {
                    // Convert.ToBoolean of a missing key gives false, so tracking runs by default;
                    // when the flag is true, both steps are skipped, and the flag is removed below
                    // so it affects one load only.
                    if (!Convert.ToBoolean(Session["CalendarLoading"]))
                    {
                        SetCurrentPage();
                        AssignPageReference();
                    }

                    // The cast compares the exact string, so a value such as "Y " with a trailing
                    // space does not show HR, while the Counter check below trims first and would
                    // show Counter.
                    if ((string)Session["isUser"] == "Y") HR.Visible = true;
                    Session.Remove("CalendarLoading");

                    // ToString throws when isUser is absent; the catch below sends that message to
                    // the error page.
                    if (Session["isUser"].ToString().Trim() == "Y") Counter.Visible = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        private void ExceptionRedirect(Exception ex)
        {
            Response.Redirect("ErrorPage.aspx?ErrorMessage=" + ex.Message.Replace('\n', ' '), false);
        }

        /// <summary>
        /// Cleanup must run before PreviousPage is overwritten, since it needs the old name.
        /// Example: FilePath "/app/WebPages/Dashboard.aspx" gives the IndexOf of "/WebPages/", and
        /// adding 10, its length, leaves "Dashboard.aspx". If the path lacks "/WebPages/", IndexOf
        /// returns -1 and the substring starts at index 9, throwing when the path is shorter than
        /// that.
        /// </summary>
        private void AssignPageReference()
        {
            try
            {
                // On the first tracked page there is nothing to clean up, so only the name is
                // stored.
                if (Session["PreviousPage"] != null)
                {
                    CloseUnnecessarySessions(Session["PreviousPage"].ToString().Trim());
                    Session["PreviousPage"] = Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10);
                }
                else
                {
                    Session["PreviousPage"] = Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10);
                }
            }
            catch (Exception ex)
            {
                ExceptionRedirect(ex);
            }
        }

        /// <summary>
        /// Runs in two passes. The first is keyed by the page being left and drops that module's id
        /// unless the current page stays in the module, judged by its name prefix. The second is
        /// keyed by the current page and removes Primary_DGT unless that page is on the keep list
        /// or lies under a Leave folder.
        /// </summary>
        private void CloseUnnecessarySessions(string previousPageName)
        {
            // Calendar Module Sessions
            switch (previousPageName.Trim())
            {
                // Leaving the calendar clears all sixteen of its keys whatever the current page
                // is, unlike the other cases, which check the destination.
                case "taldarenCalendar.aspx":
                    Session.Remove("TempAppointmentId");
                    Session.Remove("DynamicControls");
                    Session.Remove("TempPrimaryPerson");
                    Session.Remove("TempSubject");
                    Session.Remove("TempCompany");
                    Session.Remove("TempContact");
                    Session.Remove("TempDescription");
                    Session.Remove("TempLocation");
                    Session.Remove("TempStartDate");
                    Session.Remove("TempEndDate");
                    Session.Remove("TempAllDay");
                    Session.Remove("TempStartHours");
                    Session.Remove("TempStartMinutes");
                    Session.Remove("TempEndHours");
                    Session.Remove("TempEndMinutes");
                    Session.Remove("TempStatus");
                    break;
                // LeadId is dropped when going to LeadGeneralPage.aspx or to any page whose name
                // does not start with Lead. The operator is the non-short-circuit |, so both sides
                // are evaluated, but the boolean result matches || here.
                case "LeadPotentialsPage.aspx":
                    if (Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().Equals("LeadGeneralPage.aspx")
                        |
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Lead"))
                        Session.Remove("LeadId");
                    break;

                // Example: from CampaignDetailsPage.aspx to CampaignLeadsPage.aspx keeps
                // CampaignId, since the name starts with Campaign and is not the general page;
                // going to CampaignGeneralPage.aspx or Dashboard.aspx removes it.
                case "CampaignDetailsPage.aspx":
                    if (Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().Equals("CampaignGeneralPage.aspx")
                        ||
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Campaign"))
                        Session.Remove("CampaignId");
                    break;
                // Leaving the general page keeps CampaignId on any Campaign page, including a
                // reload of the general page itself.
                case "CampaignGeneralPage.aspx":
                    if (!Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Campaign"))
                        Session.Remove("CampaignId");
                    break;
                case "CampaignLeadDetailsPage.aspx":
                    if (Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().Equals("CampaignGeneralPage.aspx")
                        ||
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Campaign"))
                        Session.Remove("CampaignId");
                    break;
                case "CampaignLeadsPage.aspx":
                    if (Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().Equals("CampaignGeneralPage.aspx")
                        ||
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Campaign"))
                        Session.Remove("CampaignId");
                    break;
                case "CampaignPotentialDetailsPage.aspx":
                    if (Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().Equals("CampaignGeneralPage.aspx")
                        ||
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Campaign"))
                        Session.Remove("CampaignId");
                    break;
                case "CampaignPotentialsPage.aspx":
                    if (Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().Equals("CampaignGeneralPage.aspx")
                        ||
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Campaign"))
                        Session.Remove("CampaignId");
                    break;
                // Every Project case below uses the same rule: ProjectId survives only while the
                // next page name starts with Project.
                case "ProjectDetailsPage.aspx":
                    if (

                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Project"))
                        Session.Remove("ProjectId");
                    break;
                case "ProjectDocumentDetailsPage.aspx":
                    if (
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Project"))
                        Session.Remove("ProjectId");
                    break;
                case "ProjectDocumentsPage.aspx":
                    if (
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Project"))
                        Session.Remove("ProjectId");
                    break;
                case "ProjectMilestoneDetailsPage.aspx":
                    if (
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Project"))
                        Session.Remove("ProjectId");
                    break;
                case "ProjectMilestonesPage.aspx":
                    if (
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Project"))
                        Session.Remove("ProjectId");
                    break;
                case "ProjectsGeneralPage.aspx":
                    if (
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Project"))
                        Session.Remove("ProjectId");
                    break;
                case "ProjectTaskDetailsPage.aspx":
                    if (
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Project"))
                        Session.Remove("ProjectId");
                    break;
                case "ProjectTasksPage.aspx":
                    if (
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Project"))
                        Session.Remove("ProjectId");
                    break;
                case "ProjectTicketingDetailsPage.aspx":
                    if (
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Project"))
                        Session.Remove("ProjectId");
                    break;
                case "ProjectTicketsPage.aspx":
                    if (
                        !Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim().StartsWith("Project"))
                        Session.Remove("ProjectId");
                    break;
            }

            // Starts true so that any current page not listed below discards the shared
            // Primary_DGT table, such as the one Dashboard stores.
            bool RemDataSet = true;
            switch (Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10).Trim())
            {
                case "CampaignGeneralPage.aspx":
                    RemDataSet = false;
                    break;
                case "CampaignLeadsPage.aspx":
                    RemDataSet = false;
                    break;
                case "CampaignPotentialsPage.aspx":
                    RemDataSet = false;
                    break;
                case "CompanyContactsPage.aspx":
                    RemDataSet = false;
                    break;
                case "CompanyGeneralPage.aspx":
                    RemDataSet = false;
                    break;
                case "LeadGeneralPage.aspx":
                    RemDataSet = false;
                    break;
                case "LeadPotentialsPage.aspx":
                    RemDataSet = false;
                    break;
                case "PotentialGeneralPage.aspx":
                    RemDataSet = false;
                    break;
                case "ProductGeneralPage.aspx":
                    RemDataSet = false;
                    break;
                case "ProjectDocumentsPage.aspx":
                    RemDataSet = false;
                    break;
                case "ProjectMilestonesPage.aspx":
                    RemDataSet = false;
                    break;
                case "ProjectsGeneralPage.aspx":
                    RemDataSet = false;
                    break;
                case "ProjectTasksPage.aspx":
                    RemDataSet = false;
                    break;
                case "ProjectTicketsPage.aspx":
                    RemDataSet = false;
                    break;
                case "ReportsPage.aspx":
                    RemDataSet = false;
                    break;
                case "SearchPage.aspx":
                    RemDataSet = false;
                    break;
                case "TicketsGeneralPage.aspx":
                    RemDataSet = false;
                    break;
                case "UserGeneralPage.aspx":
                    RemDataSet = false;
                    break;
                // Leave pages in the WebPages folder keep the table, as do the module list pages
                // above.
                case "Leave_AddGroup.aspx":
                    RemDataSet = false;
                    break;
                case "Leave_AddLeaveType.aspx":
                    RemDataSet = false;
                    break;
                case "Leave_AssignGroupToType.aspx":
                    RemDataSet = false;
                    break;
                case "Leave_Report.aspx":
                    RemDataSet = false;
                    break;
                case "Leave_Requests.aspx":
                    RemDataSet = false;
                    break;
                case "Leave_Balance.aspx":
                case "Leave_Apply.aspx":
                    RemDataSet = false;
                    break;
            }
            // Also keeps the table for any request under a /Leave/ folder with a name after it.
            // Example: "/app/Leave/Apply.aspx" gives the IndexOf of "/Leave/", adding 7 skips it,
            // and "Apply.aspx" has nonzero length.
            if (Page.Request.FilePath.Trim().IndexOf("/Leave/") >= 0 && Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/Leave/") + 7).Trim().Length > 0) RemDataSet = false;
            if (RemDataSet)
                Session.Remove("Primary_DGT");
        }

        /// <summary>
        /// Picks the menu item from the first five characters of the page name. Leave is tested on
        /// its own, and the else-if chain for DashB, Repor and Searc marks at most one of Dash,
        /// Repo or Sear. Substring(0, 5) throws for names shorter than five characters, and
        /// Page_Load's catch handles that.
        /// </summary>
        private void SetCurrentPage()
        {
            string pName = Page.Request.FilePath.Trim().Substring(Page.Request.FilePath.Trim().IndexOf("/WebPages/") + 10);
            if (pName.Trim().Substring(0,5) == "Leave") HR.Attributes.Add("class", "activePage");
            if (pName.Trim().Substring(0, 5) == "DashB") Dash.Attributes.Add("class", "activePage");
            else if (pName.Trim().Substring(0, 5) == "Repor") Repo.Attributes.Add("class", "activePage");
            else if (pName.Trim().Substring(0, 5) == "Searc") Sear.Attributes.Add("class", "activePage");
        }

        /// <summary>
        /// Sends the user to the login page without ending the request; this handler does not touch
        /// session state.
        /// </summary>
        protected void btnLogOut_Click(object sender, EventArgs e)
        {
            Response.Redirect("../WebPages/LoginPage.aspx", false);
        }
    }
}
