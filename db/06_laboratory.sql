-- Laboratory: analysis groups, sample items with their tests and pick lists, the labs of a user group.

CREATE TABLE tblAnalysis_Group (
    fld_AnalysisGroup_ID serial PRIMARY KEY,
    fld_AnalysisGroup_Code citext,
    fld_AnalysisGroup_Name citext,
    ShortDesc citext,
    fld_Is_Deleted char(1) DEFAULT 'N',
    fld_QA_Group int DEFAULT 0,
    fld_LeadTime int,
    fld_ProdTime int,
    fld_Capacity int,
    fld_Weight int,
    Category citext,
    Sequence citext,
    method citext,
    labId int DEFAULT 0,
    fld_Desc citext
);

CREATE TABLE tblAnalysisGroupToGroup_Relation (fld_Group_ID int, fld_Parent_Group_ID int);

CREATE TABLE tblAnalysisGroup_Relation (
    fld_AnalysisGroup_relation_ID serial PRIMARY KEY,
    fld_Analysis_ID int,
    fld_AnalysisGroup_ID int
);

CREATE TABLE tblItem_AnalysisGroup_Relation (
    fld_ID serial PRIMARY KEY,
    fld_ItemDetail_ID int,
    fld_Group_ID int,
    fld_QA citext,
    fld_BatchedBy citext,
    fld_GroupOrder citext,
    fld_CreatedBy citext,
    fld_BatchSequence citext
);

CREATE TABLE tblItem_Condition (fld_Code citext, fld_Name citext);

CREATE TABLE tblPickList (fld_ID serial PRIMARY KEY, fld_Code citext, fld_Name citext, fld_Category citext);

CREATE TABLE tblUserGroup_Lab_Relation (fld_ID serial PRIMARY KEY, fld_Group_ID int, fld_Lab_Id int);

ALTER TABLE tblItem_Detail ADD COLUMN IF NOT EXISTS fld_Sample_ID citext,
    ADD COLUMN IF NOT EXISTS fld_Date_Recieved timestamp,
    ADD COLUMN IF NOT EXISTS fld_Sell_By_Date timestamp,
    ADD COLUMN IF NOT EXISTS fld_Production_Date timestamp,
    ADD COLUMN IF NOT EXISTS fld_Use_By_Date timestamp,
    ADD COLUMN IF NOT EXISTS fld_BestBeforeDte timestamp,
    ADD COLUMN IF NOT EXISTS fld_SamplingDate timestamp,
    ADD COLUMN IF NOT EXISTS fld_Sample_Condition citext,
    ADD COLUMN IF NOT EXISTS fld_ClientSample_ID citext,
    ADD COLUMN IF NOT EXISTS fld_NoSamples citext,
    ADD COLUMN IF NOT EXISTS fld_Temperature citext,
    ADD COLUMN IF NOT EXISTS fld_SpecRule citext,
    ADD COLUMN IF NOT EXISTS fld_Sample_Type citext,
    ADD COLUMN IF NOT EXISTS fld_Sample_Priority citext,
    ADD COLUMN IF NOT EXISTS fld_Barcode citext,
    ADD COLUMN IF NOT EXISTS fld_Recieved_By citext,
    ADD COLUMN IF NOT EXISTS fld_Modifier citext,
    ADD COLUMN IF NOT EXISTS fld_Scheduled_By citext,
    ADD COLUMN IF NOT EXISTS fld_Logged_By citext;
ALTER TABLE tblAnalysis ADD COLUMN IF NOT EXISTS fld_Price numeric,
    ADD COLUMN IF NOT EXISTS fld_Analysis_Value citext,
    ADD COLUMN IF NOT EXISTS fld_Is_Accredited citext;
ALTER TABLE tblResult ADD COLUMN IF NOT EXISTS fld_Unit citext,
    ADD COLUMN IF NOT EXISTS fld_Price numeric,
    ADD COLUMN IF NOT EXISTS fld_MethodR citext,
    ADD COLUMN IF NOT EXISTS fld_Is_AccreditedR citext;

-- Analysis groups: 'I' insert, 'U' update (arguments in this order), 'R' the group of id (the caller sends the
-- other arguments in another order, so 'R' reads only id and flag).
CREATE OR REPLACE FUNCTION sp_UIR_Analysis_Group(id int, groupname text, groupcode text, isdeleted text, qagroup int, leadtime int,
    prodtime int, capacity int, shortdesc text, category text, sequence text, labid int, method text, description text,
    weight int, flag text)
RETURNS TABLE("fld_AnalysisGroup_Name" citext, "fld_AnalysisGroup_Code" citext, "fld_Is_Deleted" char(1), "fld_QA_Group" int,
    "fld_LeadTime" int, "fld_ProdTime" int, "fld_Capacity" int, "fld_Weight" int, "ShortDesc" citext, "Category" citext,
    "Sequence" citext, "labId" int, "Method" citext, "fld_Desc" citext) AS $$
#variable_conflict use_variable
BEGIN
    IF flag = 'R' THEN
        RETURN QUERY SELECT g.fld_AnalysisGroup_Name, g.fld_AnalysisGroup_Code, g.fld_Is_Deleted, g.fld_QA_Group, g.fld_LeadTime,
            g.fld_ProdTime, g.fld_Capacity, g.fld_Weight, g.ShortDesc, g.Category, g.Sequence, g.labId, g.method, g.fld_Desc
        FROM tblAnalysis_Group g WHERE g.fld_AnalysisGroup_ID = id;
    ELSIF flag = 'I' THEN
        INSERT INTO tblAnalysis_Group (fld_AnalysisGroup_Name, fld_AnalysisGroup_Code, fld_Is_Deleted, fld_QA_Group, fld_LeadTime,
            fld_ProdTime, fld_Capacity, ShortDesc, Category, Sequence, labId, method, fld_Desc, fld_Weight)
        VALUES (groupname, groupcode, isdeleted, qagroup, leadtime, prodtime, capacity, shortdesc, category, sequence, labid,
            method, description, weight);
    ELSIF flag = 'U' THEN
        UPDATE tblAnalysis_Group g SET fld_AnalysisGroup_Name = groupname, fld_AnalysisGroup_Code = groupcode,
            fld_Is_Deleted = isdeleted, fld_QA_Group = qagroup, fld_LeadTime = leadtime, fld_ProdTime = prodtime,
            fld_Capacity = capacity, ShortDesc = shortdesc, Category = category, Sequence = sequence, labId = labid,
            method = method, fld_Desc = description, fld_Weight = weight
        WHERE g.fld_AnalysisGroup_ID = id;
    END IF;
END $$ LANGUAGE plpgsql;

-- Sample items: 'I' insert, 'U' update (the lab number and sample id given at insert stay), 'R' the item of itemid
-- (a date not given reads as SQL Server's zero date, 1900-01-01, which the page expects).
CREATE OR REPLACE FUNCTION sp_UIR_ItemDetail(itemid int, requestid int, labno text, status int, sampleid text, batchcode text,
    testdate timestamp, sellbydate timestamp, productiondate timestamp, usebydate timestamp, samplecondition text,
    daterecieved timestamp, recievedby text, modifier text, description text, scheduledby text, clientsampleid text,
    sampletype text, samplepriority text, samplingdate timestamp, specrule text, temperature text, bestbeforedate timestamp,
    nosamples text, barcode text, loggedby text, flag text)
RETURNS TABLE("fld_Desc" citext, "fld_NoSamples" citext, "fld_ClientSample_ID" citext, "fld_Status" int, "fld_Sample_ID" citext,
    "fld_Batch_Code" citext, "fld_Test_Date" timestamp, "fld_Sell_By_Date" timestamp, "fld_Production_Date" timestamp,
    "fld_Use_By_Date" timestamp, "fld_Sample_Condition" citext, "fld_Date_Recieved" timestamp, "fld_Sample_Type" citext,
    "fld_Sample_Priority" citext, "fld_SamplingDate" timestamp, "fld_SpecRule" citext, "fld_Temperature" citext,
    "fld_BestBeforeDte" timestamp, "fld_Barcode" citext) AS $$
#variable_conflict use_variable
DECLARE
    d timestamp := '1900-01-01';
BEGIN
    IF flag = 'R' THEN
        RETURN QUERY SELECT i.fld_Desc, i.fld_NoSamples, i.fld_ClientSample_ID, i.fld_Status, i.fld_Sample_ID, i.fld_Batch_Code,
            COALESCE(i.fld_Test_Date, d), COALESCE(i.fld_Sell_By_Date, d), COALESCE(i.fld_Production_Date, d),
            COALESCE(i.fld_Use_By_Date, d), i.fld_Sample_Condition, COALESCE(i.fld_Date_Recieved, d), i.fld_Sample_Type,
            i.fld_Sample_Priority, COALESCE(i.fld_SamplingDate, d), i.fld_SpecRule, i.fld_Temperature,
            COALESCE(i.fld_BestBeforeDte, d), i.fld_Barcode
        FROM tblItem_Detail i WHERE i.fld_ItemDetail_ID = itemid;
    ELSIF flag = 'I' THEN
        INSERT INTO tblItem_Detail (fld_Request_ID, fld_Lab_NO, fld_Status, fld_Sample_ID, fld_Batch_Code, fld_Test_Date,
            fld_Sell_By_Date, fld_Production_Date, fld_Use_By_Date, fld_Sample_Condition, fld_Date_Recieved, fld_Recieved_By,
            fld_Modifier, fld_Desc, fld_Scheduled_By, fld_ClientSample_ID, fld_Sample_Type, fld_Sample_Priority, fld_SamplingDate,
            fld_SpecRule, fld_Temperature, fld_BestBeforeDte, fld_NoSamples, fld_Barcode, fld_Logged_By)
        VALUES (requestid, labno, status, sampleid, batchcode, testdate, sellbydate, productiondate, usebydate, samplecondition,
            daterecieved, recievedby, modifier, description, scheduledby, clientsampleid, sampletype, samplepriority, samplingdate,
            specrule, temperature, bestbeforedate, nosamples, barcode, loggedby);
    ELSIF flag = 'U' THEN
        UPDATE tblItem_Detail i SET fld_Batch_Code = batchcode, fld_Test_Date = testdate, fld_Sell_By_Date = sellbydate,
            fld_Production_Date = productiondate, fld_Use_By_Date = usebydate, fld_Sample_Condition = samplecondition,
            fld_Date_Recieved = daterecieved, fld_Recieved_By = recievedby, fld_Modifier = modifier, fld_Desc = description,
            fld_Scheduled_By = scheduledby, fld_ClientSample_ID = clientsampleid, fld_Sample_Type = sampletype,
            fld_Sample_Priority = samplepriority, fld_SamplingDate = samplingdate, fld_SpecRule = specrule,
            fld_Temperature = temperature, fld_BestBeforeDte = bestbeforedate, fld_NoSamples = nosamples, fld_Barcode = barcode,
            fld_Logged_By = loggedby
        WHERE i.fld_ItemDetail_ID = itemid;
    END IF;
END $$ LANGUAGE plpgsql;

-- The tests (analysis groups) of a sample item: 'R' the link of id, 'I' links the group to the item once.
CREATE OR REPLACE FUNCTION sp_UIR_Item_AnalysisGroup_Relation(id int, itemid int, groupid int, qa text, batchedby text, grouporder text,
    createdby text, batchsequence text, flag text)
RETURNS TABLE("fld_ItemDetail_ID" int, "fld_Group_ID" int, "fld_QA" citext, "fld_BatchedBy" citext, "fld_GroupOrder" citext,
    "fld_CreatedBy" citext, "fld_BatchSequence" citext) AS $$
#variable_conflict use_variable
BEGIN
    IF flag = 'R' THEN
        RETURN QUERY SELECT r.fld_ItemDetail_ID, r.fld_Group_ID, r.fld_QA, r.fld_BatchedBy, r.fld_GroupOrder, r.fld_CreatedBy,
            r.fld_BatchSequence
        FROM tblItem_AnalysisGroup_Relation r WHERE r.fld_ID = id;
    ELSIF flag = 'I' AND NOT EXISTS (SELECT 1 FROM tblItem_AnalysisGroup_Relation r
            WHERE r.fld_ItemDetail_ID = itemid AND r.fld_Group_ID = groupid) THEN
        INSERT INTO tblItem_AnalysisGroup_Relation (fld_ItemDetail_ID, fld_Group_ID, fld_QA, fld_BatchedBy, fld_GroupOrder,
            fld_CreatedBy, fld_BatchSequence)
        VALUES (itemid, groupid, qa, batchedby, grouporder, createdby, batchsequence);
    END IF;
END $$ LANGUAGE plpgsql;

-- The labs of a user group: 'A' linked, 'NL' not linked, 'I' link, 'U' change the link of id.
CREATE OR REPLACE FUNCTION sp_UIR_User_Lab_Relation(id int, groupid int, labid int, flag text)
RETURNS TABLE("Name" citext, "ID" int) AS $$
#variable_conflict use_variable
BEGIN
    IF flag = 'A' THEN
        RETURN QUERY SELECT l.fld_Name, l.fld_ID FROM tblLab l JOIN tblUserGroup_Lab_Relation r ON r.fld_Lab_Id = l.fld_ID
        WHERE r.fld_Group_ID = groupid ORDER BY l.fld_Name;
    ELSIF flag = 'NL' THEN
        RETURN QUERY SELECT l.fld_Name, l.fld_ID FROM tblLab l
        WHERE l.fld_ID NOT IN (SELECT r.fld_Lab_Id FROM tblUserGroup_Lab_Relation r WHERE r.fld_Group_ID = groupid)
        ORDER BY l.fld_Name;
    ELSIF flag = 'I' THEN
        INSERT INTO tblUserGroup_Lab_Relation (fld_Group_ID, fld_Lab_Id) VALUES (groupid, labid);
    ELSIF flag = 'U' THEN
        UPDATE tblUserGroup_Lab_Relation r SET fld_Group_ID = groupid, fld_Lab_Id = labid WHERE r.fld_ID = id;
    END IF;
END $$ LANGUAGE plpgsql;

-- Pick lists of the sample form
INSERT INTO tblItem_Condition (fld_Code, fld_Name) VALUES ('GOOD', 'Good'), ('DAMAGED', 'Damaged'), ('WARM', 'Received warm');
INSERT INTO tblPickList (fld_Code, fld_Name, fld_Category) VALUES
    ('RAW', 'Raw material', 'SAMPLECATEGORY'), ('FINISHED', 'Finished product', 'SAMPLECATEGORY'),
    ('ROUTINE', 'Routine', 'SAMPLETYPE'), ('COMPLAINT', 'Complaint', 'SAMPLETYPE'),
    ('NORMAL', 'Normal', 'SAMPLEPRIORITY'), ('URGENT', 'Urgent', 'SAMPLEPRIORITY'),
    ('INTERNAL', 'Internal specification', 'SPECIFICATION_RULES'), ('CUSTOMER', 'Customer specification', 'SPECIFICATION_RULES');
