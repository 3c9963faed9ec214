-- Search and reports: request files, sites, the report list with its procedures, and the lab list of a user.

ALTER TABLE tblItem_Detail ADD COLUMN IF NOT EXISTS fld_Sample_ID citext,
    ADD COLUMN IF NOT EXISTS fld_count int,
    ADD COLUMN IF NOT EXISTS fld_Date_Recieved timestamp;
ALTER TABLE tblResult ADD COLUMN IF NOT EXISTS fld_Unit citext,
    ADD COLUMN IF NOT EXISTS fld_Analysis_Due timestamp,
    ADD COLUMN IF NOT EXISTS fld_Order int;
ALTER TABLE tblAnalysis ADD COLUMN IF NOT EXISTS fld_Sequence int;

CREATE TABLE tblRequest_Files (
    fld_File_ID serial PRIMARY KEY,
    fld_Request_ID int,
    fld_FileName citext,
    fld_Description citext,
    fld_DateCreated timestamp DEFAULT localtimestamp,
    fld_CreatedBy citext,
    fld_Email_Address citext
);

CREATE TABLE tblScheduleSamples (
    fld_ID serial PRIMARY KEY,
    fld_CompanyId int,
    fld_LabId int,
    fld_Status int DEFAULT 0,
    fld_Item_Desc citext,
    fld_Item_Supplier_ID citext
);

CREATE TABLE tblReport_Summary (
    fld_Code citext PRIMARY KEY,
    fld_Name citext,
    fld_Is_deleted char(1) DEFAULT 'N',
    fld_Online char(1) DEFAULT 'Y',
    fld_ColumnHeaderFields citext,
    fld_RowHeaderFields citext,
    fld_SortRows citext,
    fld_SortColumns citext,
    fld_Value citext,
    fld_Agregate citext,
    fld_AgregateRows citext
);

-- The labs a user may see
CREATE OR REPLACE FUNCTION LabList(username citext)
RETURNS TABLE("ID" int, "Name" citext) LANGUAGE plpgsql AS $$
BEGIN
    RETURN QUERY SELECT l.fld_ID, l.fld_Name FROM tblLab l
        JOIN tblUser_Lab_Relation ulr ON ulr.fld_Lab_ID = l.fld_ID
        JOIN tblUser u ON u.fld_User_ID = ulr.fld_User_ID
        WHERE u.fld_User_Name = username ORDER BY l.fld_Name;
END $$;

-- Report: the requests of the period
CREATE OR REPLACE FUNCTION stp_Report_Requests(datefrom timestamp, dateto timestamp, companyid int, labid int, "user" citext, siteid citext)
RETURNS TABLE("Report No" citext, "Company" citext, "Description" citext, "Site" citext, "Lab" citext, "Request Date" timestamp, "Due Date" timestamp)
LANGUAGE plpgsql AS $$
BEGIN
    RETURN QUERY SELECT rd.fld_Lab_Ref, rd.fld_Company, rd.fld_Item_Desc, rd.fld_Item_Supplier, l.fld_Name, rd.fld_Request_Date, rd.fld_Due_Date
        FROM tblRequest_Detail rd JOIN tblLab l ON l.fld_ID = rd.fld_Lab_ID
        WHERE rd.fld_Request_Date BETWEEN datefrom AND dateto
            AND (companyid IS NULL OR rd.fld_Company_ID = companyid)
            AND (labid IS NULL OR rd.fld_Lab_ID = labid)
            AND (siteid IS NULL OR rd.fld_Item_Supplier_ID = siteid)
        ORDER BY rd.fld_Request_Date;
END $$;

-- GRID report: the reportable results of the period, one row per sample and one column per analysis
CREATE OR REPLACE FUNCTION stp_Report_ResultsGRID(datefrom timestamp, dateto timestamp, companyid int, labid int, "user" citext, siteid citext)
RETURNS TABLE("Lab-No" citext, "SampleName" citext, "fld_Analysis_Name" citext, "fld_Result" citext)
LANGUAGE plpgsql AS $$
BEGIN
    RETURN QUERY SELECT id.fld_Lab_NO, id.fld_Batch_Code, a.fld_Analysis_Name, r.fld_Result
        FROM tblRequest_Detail rd JOIN tblItem_Detail id ON id.fld_Request_ID = rd.fld_Request_ID
        JOIN tblResult r ON r.fld_ItemDetail_ID = id.fld_ItemDetail_ID
        JOIN tblAnalysis a ON a.fld_Analysis_ID = r.fld_Analysis_ID
        WHERE r.fld_ReportableR = 'Y' AND rd.fld_Request_Date BETWEEN datefrom AND dateto
            AND (companyid IS NULL OR rd.fld_Company_ID = companyid)
            AND (labid IS NULL OR rd.fld_Lab_ID = labid)
            AND (siteid IS NULL OR rd.fld_Item_Supplier_ID = siteid);
END $$;

INSERT INTO tblReport_Summary (fld_Code, fld_Name, fld_ColumnHeaderFields, fld_RowHeaderFields, fld_SortRows, fld_SortColumns, fld_Value) VALUES
    ('stp_Report_Requests', 'Requests', NULL, NULL, NULL, NULL, NULL),
    ('stp_Report_ResultsGRID', 'Results per sample', 'fld_Analysis_Name', 'Lab-No,SampleName', '[Lab-No]', 'fld_Analysis_Name', 'fld_Result');
