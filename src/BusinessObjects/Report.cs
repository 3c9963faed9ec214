/*
 * Builds SQL text for the report and search screens, runs it through the shared data access
 * object, and returns the resulting table or data set. Each method concatenates its arguments
 * straight into a query or stored-procedure call. The two search methods first call LabList for
 * the user to build a comma-separated list of lab ids for an IN clause. They then append optional
 * filter groups joined by OR inside one parenthesised block, and can follow it with a request-date
 * range joined by AND. DateFrom and DateTo hold dates set by the page; the query methods here read
 * their own date arguments instead.
 */
using System;
using Products.DataLayer;

namespace Products.BusinessObjects
{
    public class Report
    {
        /// <summary>
        /// One data access object per Report instance, shared by every method below.
        /// </summary>
        private DatabaseAccessClass _db = new DatabaseAccessClass(true);
        /// <summary>
        /// Both dates default to the current date and time until the page assigns parsed values.
        /// </summary>
        private DateTime _dateFrom = DateTime.Now;
        private DateTime _dateTo = DateTime.Now;

        public DateTime DateFrom
        {
            get { return _dateFrom; }
            set { _dateFrom = value; }
        }
        public DateTime DateTo
        {
            get { return _dateTo; }
            set { _dateTo = value; }
        }

        //Loads the company based on the UserId
        public System.Data.DataTable LoadCompany(int userId)
        {
            // Returns only companies linked to the user through tblUser_Company_Relation, sorted
            // by name. Name is the trimmed company name, " - ", then the code, e.g. "North - N01".
            string sqlStr = "SELECT fld_Company_ID [ID],RTRIM(fld_Company_Name)+' - '+fld_Company_Code  AS [Name] FROM tblCompany WHERE fld_Company_Id IN (SELECT fld_Company_Id FROM tblUser_Company_Relation WHERE fld_User_Id=" + userId + ") ORDER BY fld_Company_Name ASC ";
            System.Data.DataSet ds = _db.DBDataset(sqlStr);
            return ds.Tables[0];
        }
        public System.Data.DataTable LoadDownloadsPerRequest(int id)
        {
            // Style 106 renders the creation date as day, abbreviated month and year. Only the
            // first result table is returned.
            string sqlStr = "SELECT fld_File_ID [ID],fld_FileName [File Name], fld_Description [Description], CONVERT(VARCHAR(11),fld_DateCreated,106) [Date Created], fld_CreatedBy [Created By], fld_Email_Address [Email] FROM tblRequest_Files  WHERE fld_Request_ID = "+id;
            System.Data.DataSet ds = _db.DBDataset(sqlStr);
            return ds.Tables[0];
        }
        public System.Data.DataTable LoadReportList()
        {
            // Lists only reports that are both not deleted and online.
            string sqlStr = "SELECT fld_Code [Code], fld_Name [Name] FROM tblReport_Summary WHERE fld_Is_deleted='N' AND fld_Online='Y'";
            System.Data.DataSet ds = _db.DBDataset(sqlStr);
            return ds.Tables[0];
        }
        //Loads the lab based on the user id
        public System.Data.DataTable LoadLab(int userId)
        {
            // Lab ids come from the user-to-lab relation table joined to tblLab, so a user with no
            // relations gets an empty table.
            string sqlStr = "SELECT fld_ID AS [ID],fld_Name as [Name],fld_Code AS [Code] FROM dbo.tblUser_Lab_Relation ulr INNER JOIN tblLab l ON l.fld_ID=ulr.fld_Lab_ID WHERE ulr.fld_User_ID= " + userId;
            System.Data.DataSet ds = _db.DBDataset(sqlStr);
            return ds.Tables[0];
        }

        public System.Data.DataTable LoadSite(int companyId,int labId)
        {
            // Returns distinct description and supplier id pairs for one company and lab, skipping
            // rows with status -1, ordered by the first column.
            string sqlStr = "SELECT Distinct fld_Item_Desc,fld_Item_Supplier_ID [SupplierID] FROM tblScheduleSamples " +
               " WHERE fld_CompanyId= " + companyId + " AND fld_Status <> -1 AND fld_LabId = " + labId + " ORDER BY 1 ";
            System.Data.DataSet ds = _db.DBDataset(sqlStr.Trim());
            return ds.Tables[0];
        }

        public System.Data.DataSet GetReport(string report, DateTime datFrom, DateTime datTo, int companyId, int labId, string user, string siteId)
        {
            // Dates are written month/day/year whatever the server culture.
            string dtFrom = string.Format(@"{0:MM/dd/yyyy}", datFrom);
            // Appending 23:59:59 makes the range include all of the end day rather than stopping
            // at its midnight.
            string dtTo = string.Format(@"{0:MM/dd/yyyy}", datTo) + " 23:59:59";
            // The report argument is used as the procedure name. The two quoted dates are its
            // positional arguments, and the rest are named parameters.
            string sqlStr = report + " '" + dtFrom + "','" + dtTo + "'";
            // A company id of zero or less sends NULL, e.g. companyId 0 gives ",@companyID=NULL";
            // the lab id below follows the same rule.
            sqlStr += companyId > 0 ? ",@companyID=" + companyId : ",@companyID=NULL";
            sqlStr += labId > 0 ? ",@labId=" + labId : ",@labId=NULL";
            sqlStr += ",@user=" + _db.DBFormatString(user);
            // An empty site id sends NULL. siteId must not be null, because its Length is read.
            sqlStr += siteId.Length > 0 ? ",@siteId=" + _db.DBFormatString(siteId) : ",@siteId=NULL";
            return _db.DBDataset(sqlStr);
        }


        /// <summary>
        /// Works like the non-exact branch of Search, but returns one row per reportable analysis
        /// result rather than per request. It always applies the date condition instead of taking a
        /// searchByDate flag.
        /// </summary>
        public System.Data.DataSet GetSearchCriteria(string reportNo, string description, string other, string requestor, string orderNumber, DateTime dateFrom, DateTime dateTo, int companyId, int labId, string user)
        {
            string sql_or = "";
            string _reportNo = _db.DBFormat(reportNo.Trim());
            string labStr = "";
            // LabList is called with the user's login name, and its first table supplies the
            // candidate lab ids.
            string sqlStr = "LabList '" + _db.DBFormat(user.Trim()) + "'";
            System.Data.DataSet ds = _db.DBDataset(sqlStr);
            //load the records in the particula lab when Ail is not selected
            System.Data.DataRow[] dr = ds.Tables[0].Select("ID>0");
            if (labId == 0)
            {
                for (int labIndex = 0; labIndex < dr.Length; labIndex++)
                {
                    // Joins the ids with commas, e.g. ids 3, 7 and 9 give "3,7,9". A non-zero
                    // labId replaces the whole list with that single id.
                    labStr += labIndex == 0 ? dr[0]["ID"].ToString().Trim() : "," + dr[labIndex]["ID"].ToString().Trim();
                }
            }
            else
                labStr = labId.ToString();

            // When labStr is empty, sqlStr still holds the LabList call, so the data set returned
            // at the end is the lab list itself.
            if (labStr != "")
            {
                // The WHERE clause ends with "AND (", which the filter and date branches below
                // must close.
                sqlStr = " SELECT DISTINCT RD.fld_Request_ID,RTRIM(RD.fld_Lab_Ref) +  CASE WHEN ISNULL(RptVersion,'')='' THEN '' ELSE '-'+RTRIM(RptVersion) END [Report-No], ID.fld_Lab_No [Lab-No],RD.fld_Lab_ID,RD.fld_Request_Date,ID.fld_Sample_ID,ID.fld_count,Row_number() Over(partition by ID.fld_ItemDetail_ID Order by (select Distinct(select 0 )+ 0) asc ) AS fld_Analysis_Code,ID.fld_ItemDetail_ID,ID.fld_Batch_code SampleName,RD.fld_Lab_Ref,RD.fld_Company AS fld_Company_Name, ID.fld_Lab_NO,ID.fld_test_Date TestDate,CASE WHEN ISNULL(R.fld_Result,'')='' THEN 'Pending' ELSE R.fld_Result END fld_Result,R.fld_Unit,ID.fld_Date_Recieved, R.fld_ReportableR,R.fld_Analysis_Due, "
              +" R.fld_Result_Batch AS AnalysisBatch,A.fld_Analysis_Name,A.fld_Analysis_Code AS Analysis_Code,A.fld_Sequence, "
              +" R.fld_Unit [Unit],R.fld_Analysis_ID,R. fld_Order From dbo.tblRequest_Detail RD LEFT JOIN dbo.tblItem_Detail ID ON RD.fld_Request_ID=ID.fld_Request_ID "
              +" LEFT JOIN dbo.tblResult R ON ID.fld_ItemDetail_ID=R.fld_ItemDetail_ID "
              + "LEFT JOIN tblAnalysis A ON R.fld_Analysis_ID = A.fld_Analysis_ID inner join tblUser U on U.fld_User_ID = RD.fld_Requestor "
              + " Where R.fld_ReportableR='Y' and  RD.fld_Requestor=U.fld_User_ID AND RD.fld_Lab_ID IN(" + labStr + ") AND RD.fld_Company_Id = " + companyId +" AND (";
               
                // Each filled-in term appends one group. After the first group sql_or becomes " OR
                // ", so a report number plus a description gives "(ref…) OR (description…)".
                if (reportNo != "")
                {
                    sqlStr += " (RD.fld_Lab_Ref LIKE '%" + _reportNo + "%' OR RD.fld_Request_ID IN (SELECT fld_Request_ID FROM tblItem_Detail WHERE fld_Lab_NO LIKE '%" + _reportNo + "%'))";
                    sql_or = " OR ";
                }

                if (description != "")
                {
                    sqlStr += sql_or + " (ID.fld_Batch_code LIKE '%" + _db.DBFormat(description.Trim()) + "%' OR RD.fld_Request_ID IN (SELECT fld_Request_ID FROM tblItem_Detail WHERE fld_Desc LIKE '%" + _db.DBFormat(description.Trim()) + "%')) ";
                    sql_or = " OR ";
                }

                if (other != "")
                {
                    sqlStr += sql_or + "  (RD.fld_Item_Supplier  LIKE '%" + _db.DBFormat(other.Trim()) + "%' OR RD.fld_Item_Supplier_ID  LIKE '%" + _db.DBFormat(other.Trim()) + "%' OR RD.fld_Remark  LIKE '%" + _db.DBFormat(other.Trim()) + "%')";
                    sql_or = " OR ";
                }

                if (orderNumber != "")
                {
                    sqlStr += sql_or+" RD.fld_Container LIKE '%" + _db.DBFormat(orderNumber.Trim()) + "%' ";
                    sql_or = " OR ";
                }

                if (requestor != "")
                {
                    sqlStr += sql_or + " U.fld_First_Name LIKE '%" + _db.DBFormat(requestor.Trim()) + "%'";
                    sqlStr += "   OR U.fld_Last_Name LIKE '%" + _db.DBFormat(requestor.Trim()) + "%'";
                    sql_or = " OR ";
                }

                // When an earlier group was added, ") AND (" closes the OR block and opens the
                // date condition, which then ends with ")". With no filters, sql_or is empty and
                // the condition sits alone inside the "AND (" opened above.
                if (dateFrom < dateFrom.AddDays(1))
                {
                    sql_or = sql_or.Length > 0 ? ") AND (" : "";
                    string fromDate = string.Format(@"{0:MM/dd/yyyy}", dateFrom);
                    string toDate = string.Format(@"{0:MM/dd/yyyy}", dateTo) + " 23:59:59";
                    sqlStr += sql_or + " RD.fld_Request_Date BETWEEN '" + fromDate + "' AND '" + toDate + "')";

                    sql_or = "OR";
                }
                else
                    sqlStr += ")";
            }
             // Runs whatever sqlStr holds at this point: the search query, or the LabList call
             // when no lab ids were found.
             return _db.DBDataset(sqlStr);
        }

        //Returns the data set for search
        public System.Data.DataSet Search(bool exact, string reportNo, string description, string other, string requestor, string orderNumber, bool searchByDate, DateTime datFrom, DateTime datTo, int companyId, int labId, string user)
        {
            // Used as the separator before each filter group. It stays empty until the first group
            // is written.
            string sql_or = "";
            string _reportNo=_db.DBFormat(reportNo.Trim());
            string labStr = "";
            string sqlStr = "LabList '" + _db.DBFormat(user.Trim()) + "'";            
            System.Data.DataSet ds=_db.DBDataset(sqlStr);
            //load the records in the particula lab when Ail is not selected
            System.Data.DataRow[] dr = ds.Tables[0].Select("ID>0");
            if (labId == 0)
            {
                for (int labIndex = 0; labIndex < dr.Length; labIndex++)
                {
                    labStr += labIndex == 0 ? dr[0]["ID"].ToString().Trim() : "," + dr[labIndex]["ID"].ToString().Trim();
                }
            }
            else
                labStr = labId.ToString();

            if (labStr != "")
            {
                // Returns one row per request, with lab and requestor columns. The trailing "AND
                // (" is closed by the date branch or the else branch below.
                sqlStr = "SELECT  DISTINCT RD.fld_Request_ID as [ID], RTRIM(RD.fld_Lab_Ref) +  CASE WHEN ISNULL(RptVersion,'')='' THEN '' ELSE '-'+RTRIM(RptVersion) END [Report No],RD.fld_Company as [Company],RD.fld_Item_Desc AS [Description],RD.fld_Request_date AS [Request Date],RD.fld_Due_Date AS [Due Date],RD.fld_Login_User AS [Logged By],L.fld_Name AS [Dept],U.fld_First_Name AS [First Name],U.fld_Last_Name AS [Last Name], RD.fld_Item_ID AS [Item ID]  FROM tblRequest_Detail RD,tblLab L,tblUser U WHERE RD.fld_Requestor=U.fld_User_ID AND RD.fld_Lab_ID=L.fld_ID AND RD.fld_Lab_ID IN(" + labStr + ") AND RD.fld_Company_Id = " + companyId + " AND (";

                // Exact mode compares with "=" and has no order-number filter. Non-exact mode
                // wraps every term in LIKE '%…%'.
                if (exact)
                {
                    if (reportNo != "")
                    {
                        sqlStr += "   (RD.fld_Lab_Ref = '" + _reportNo + "' OR RD.fld_Request_ID IN (SELECT fld_Request_ID FROM tblItem_Detail WHERE fld_Lab_NO='" + _reportNo + "')) ";
                        sql_or = " OR ";
                    }

                    if (description != "")
                    {
                        // Here the description goes through DBFormatString untrimmed, while the
                        // other exact terms are trimmed and quoted by hand.
                        sqlStr += sql_or + "  (RD.fld_Item_Desc=" + _db.DBFormatString(description) + " OR RD.fld_Request_ID IN (SELECT fld_Request_ID FROM tblItem_Detail WHERE fld_Batch_Code=" + _db.DBFormatString(description) + " OR fld_Desc=" + _db.DBFormatString(description) + ")) ";
                        sql_or = " OR ";
                    }

                    if (other != "")
                    {
                        sqlStr += sql_or + "  (RD.fld_Item_Supplier='" + _db.DBFormat(other.Trim()) + "' OR RD.fld_Item_Supplier_ID='" + _db.DBFormat(other.Trim()) + "' OR RD.fld_Remark='" + _db.DBFormat(other.Trim()) + "')";
                        sql_or = " OR ";
                    }

                    if (requestor != "")
                    {
                        // The first-name and last-name tests are appended without their own
                        // parentheses, so they join the surrounding OR chain directly.
                        sqlStr += sql_or + "U.fld_First_Name='" + _db.DBFormat(requestor.Trim()) + "'";
                        sqlStr += "   OR U.fld_Last_Name = '" + _db.DBFormat(requestor.Trim()) + "'";
                        sql_or = " OR ";
                    }
                   
                }
                else
                {
                    if (reportNo != "")
                    {
                        sqlStr += " (RD.fld_Lab_Ref LIKE '%" + _reportNo + "%' OR RD.fld_Request_ID IN (SELECT fld_Request_ID FROM tblItem_Detail WHERE fld_Lab_NO LIKE '%" + _reportNo + "%'))";
                        sql_or = " OR ";
                    }

                    if (description != "")
                    {
                        sqlStr += sql_or + " (RD.fld_Item_Desc LIKE '%" + _db.DBFormat(description.Trim()) + "%' OR RD.fld_Request_ID IN (SELECT fld_Request_ID FROM tblItem_Detail WHERE fld_Batch_Code LIKE '%" + _db.DBFormat(description.Trim()) + "%' OR fld_Desc LIKE '%" + _db.DBFormat(description.Trim()) + "%')) ";
                        sql_or = " OR ";
                    }

                    if (other != "")
                    {
                        sqlStr += sql_or + "  (RD.fld_Item_Supplier  LIKE '%" + _db.DBFormat(other.Trim()) + "%' OR RD.fld_Item_Supplier_ID  LIKE '%" + _db.DBFormat(other.Trim()) + "%' OR RD.fld_Remark  LIKE '%" + _db.DBFormat(other.Trim()) + "%')";
                        sql_or = " OR ";
                    }

                    if (orderNumber != "")
                    {
                        sqlStr += sql_or + " RD.fld_Container LIKE '%" + _db.DBFormat(orderNumber.Trim()) + "%' ";
                        sql_or = " OR ";
                    }

                    if (requestor != "")
                    {
                        sqlStr += sql_or + " U.fld_First_Name LIKE '%" + _db.DBFormat(requestor.Trim()) + "%'";
                        sqlStr += "   OR U.fld_Last_Name LIKE '%" + _db.DBFormat(requestor.Trim()) + "%'";
                        sql_or = " OR ";
                    }
                }
                // When searchByDate is set, the date condition closes the block, as in
                // GetSearchCriteria.
                if (searchByDate)
                {
                    if (datFrom < datFrom.AddDays(1))
                    {
                        sql_or = sql_or.Length > 0 ? ") AND (" : "";
                        string fromDate = string.Format(@"{0:MM/dd/yyyy}", datFrom);
                        string toDate = string.Format(@"{0:MM/dd/yyyy}", datTo) + " 23:59:59";
                        sqlStr += sql_or + " RD.fld_Request_Date BETWEEN '" + fromDate + "' AND '" + toDate + "')";

                        sql_or = "OR";
                    }
                }
                else
                    sqlStr += sql_or.Length > 0 ? ")" : "1=1)";

                // The query runs only when at least one lab id was found.
                return _db.DBDataset(sqlStr);
            }
            else
                return new System.Data.DataSet();
        }
        //Loads all the report 
        public System.Data.DataSet LoadAllReports(int companyId)
        {
            // Lists completed requests (DateCompleted set) with status above zero, requested in
            // the 30 days before the database server's current time, for one company, newest
            // request id first.
            string sqlStr = "SELECT DISTINCT RD.fld_Request_ID as [ID], RTRIM(RD.fld_Lab_Ref) +  CASE WHEN ISNULL(RptVersion,'')='' THEN '' ELSE '-'+RTRIM(RptVersion) END [Report No],RD.fld_Company as [Client Name],(U.fld_First_Name + ' ' + U.fld_Last_Name) AS [Client Contact],RD.fld_Item_Desc AS [Description],RD.fld_Request_date AS [Request Date],RD.fld_Due_Date AS [Due Date],RD.fld_Login_User AS [Logged By],L.fld_Name AS [Lab] FROM tblRequest_Detail RD,tblLab L,tblUser U WHERE RD.fld_Requestor=U.fld_User_ID AND RD.fld_Lab_ID=L.fld_ID AND RD.DateCompleted is not null AND RD.fld_Request_Date > DATEADD(day,-30,getdate()) AND RD.fld_Status > 0 AND RD.fld_Company_Id = "+companyId+" Order by RD.fld_Request_ID desc";
            // Returns the full data set, so the caller reads Tables[0].
            return _db.DBDataset(sqlStr);
        }

    }
}
