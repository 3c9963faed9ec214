using System;
using System.Text;
using System.Data;
using Products.DataLayer;


namespace Products.BusinessObjects
{
    /// <summary>
    /// Dashboard figures for one company. Every query filters on the company ID, and every
    /// week-based figure restarts each Sunday.
    /// </summary>
    public class Dashboard
    {
        DatabaseAccessClass _dbAccessClass = new DatabaseAccessClass(true);

        public string WeeklyNoSamples(int CompanyID)
        {
            StringBuilder strGetSqlStatement = new StringBuilder();
            strGetSqlStatement.Append("select COUNT(ID.fld_ItemDetail_ID) AS [Sample Count] from tblItem_Detail ID INNER JOIN tblRequest_Detail RD ON ");
            // datediff counts the week boundaries from day 0 to today, and adding that many weeks
            // to day -1 (a Sunday) gives the latest Sunday at midnight. For example, on a
            // Wednesday the cut-off is the Sunday three days earlier.
            strGetSqlStatement.Append("RD.fld_Request_ID = ID.fld_Request_ID where RD.fld_Request_Date >= dateadd(week, datediff(week, 0, getdate()), -1) and RD.fld_Company_ID = " + CompanyID);
            // The count comes back as text from DBGetValue, not as a number.
            return _dbAccessClass.DBGetValue(strGetSqlStatement.ToString().Trim());
        }
        public DataTable SampleInfo(int CompanyID)
        {
            StringBuilder strGetSqlStatement = new StringBuilder();
            // Status 1 shows as Receiving, 2 as Analysis and 4 as Verification. Any other value, 3
            // and null included, shows as Completed.
            strGetSqlStatement.Append("select Top 5 ID.fld_ItemDetail_ID AS [ID],ID.fld_Lab_NO AS [Sample_No], ID.fld_Batch_Code AS [Sample_Desc], (CASE WHEN ID.fld_status=1 THEN 'Receiving' ");
            strGetSqlStatement.Append("ELSE CASE WHEN ID.fld_status =2 THEN 'Analysis' ELSE CASE WHEN ID.fld_status =4 THEN 'Verification' ELSE  'Completed' END END END) AS [Status] ");
            strGetSqlStatement.Append("from tblItem_Detail ID INNER JOIN tblRequest_Detail RD on RD.fld_Request_ID = ID.fld_Request_ID where RD.fld_Request_Date >=  ");
            // Sorting by item ID descending makes the five rows the newest samples of the week.
            strGetSqlStatement.Append("dateadd(week, datediff(week, 0, getdate()), -1) AND RD.fld_Company_ID = " + CompanyID + " order by ID.fld_ItemDetail_ID desc");
            return _dbAccessClass.DBDataset(strGetSqlStatement.ToString().Trim()).Tables[0];
        }
        public string WeeklyNoRequests(int CompanyID)
        {
            StringBuilder strGetSqlStatement = new StringBuilder();
            strGetSqlStatement.Append("select COUNT(fld_Request_ID) AS [Request Count] from tblRequest_Detail where fld_Request_Date >= dateadd(week, datediff(week, 0, getdate()), -1) ");
            strGetSqlStatement.Append("AND fld_Company_ID = " + CompanyID);
            return _dbAccessClass.DBGetValue(strGetSqlStatement.ToString().Trim());
        }
        public DataTable RequestInfo(int CompanyID)
        {
            StringBuilder strGetSqlStatement = new StringBuilder();
            strGetSqlStatement.Append("select TOP 5 fld_Request_ID AS [ID],fld_Lab_Ref AS [Request_No], fld_Item_ID AS [Sample_Count],fld_Due_Date AS [Due_Date] from tblRequest_Detail ");
            // The same Sunday cut-off as WeeklyNoRequests, so the list and the count cover the
            // same requests.
            strGetSqlStatement.Append("where fld_Request_Date >= dateadd(week, datediff(week, 0, getdate()), -1) AND fld_Company_ID = " + CompanyID + " order by fld_Request_ID desc");
            return _dbAccessClass.DBDataset(strGetSqlStatement.ToString().Trim()).Tables[0];
        }

        public DataTable TopAnalysis(int CompanyID)
        {
            StringBuilder strGetSqlStatement = new StringBuilder();
            // COUNT OVER() is worked out over every joined row before DISTINCT and TOP apply.
            // TotalAnalysis therefore holds the same company-wide number of reportable results in
            // every row, not a count per analysis.
            strGetSqlStatement.Append("SELECT distinct TOP 5 R.fld_Analysis_ID AS [ID],COUNT(R.fld_Analysis_ID) OVER() AS TotalAnalysis, A.fld_Analysis_Name AS [Analysis] FROM tblResult R ");
            strGetSqlStatement.Append("INNER JOIN tblAnalysis A on A.fld_Analysis_ID = R.fld_Analysis_ID INNER JOIN tblItem_Detail ID ON ID.fld_ItemDetail_ID = R.fld_ItemDetail_ID ");
            strGetSqlStatement.Append("INNER JOIN tblRequest_Detail RD ON RD.fld_Request_ID = ID.fld_Request_ID where R.fld_ReportableR = 'Y' and RD.fld_Company_ID = " + CompanyID);
            return _dbAccessClass.DBDataset(strGetSqlStatement.ToString().Trim()).Tables[0];
        }
    }

}
