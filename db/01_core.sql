-- TALDAREN database for PostgreSQL 15: users, companies, labs, rights, settings and the laboratory tables
-- that several pages share. Names are unquoted (SQL Server compares them case-insensitively); text is citext.

CREATE TABLE tblUser (
    fld_User_ID serial PRIMARY KEY,
    fld_User_Name citext NOT NULL,
    fld_Password citext NOT NULL,
    fld_First_Name citext,
    fld_Last_Name citext,
    fld_Is_User char(1) DEFAULT 'Y',
    fld_Is_Deleted char(1) DEFAULT 'N',
    fld_OnlineUser char(1) DEFAULT 'Y',
    fld_IsTALDARENRecord boolean DEFAULT true,
    ContTelephone citext, ContFax citext, ContCellPhone citext, ContEmail citext, ContDesignation citext,
    Add1 citext, Add2 citext, Add3 citext, Suburb citext, City citext, country citext, postCode citext,
    ContLeft boolean DEFAULT false,
    fld_EmploymentDate timestamp,
    fld_ResignationDate timestamp,
    fld_DateCreated timestamp DEFAULT localtimestamp,
    fld_CreatedBy int,
    fld_ModifiedDate timestamp,
    fld_ModifiedBy int
);

CREATE TABLE tblCompany (
    fld_Company_ID serial PRIMARY KEY,
    fld_Company_Code citext,
    fld_Company_Name citext,
    fld_Is_Lab char(1) DEFAULT 'N',
    fld_Active char(1) DEFAULT 'Y',
    fld_DateCreated timestamp DEFAULT localtimestamp
);

CREATE TABLE tblUser_Company_Relation (fld_User_ID int, fld_Company_ID int);

CREATE TABLE tblLab (fld_ID serial PRIMARY KEY, fld_Name citext, fld_Code citext);

CREATE TABLE tblCompany_Lab_Relation (fld_Company_ID int, fld_Lab_ID int);

CREATE TABLE tblUser_Lab_Relation (fld_User_ID int, fld_Lab_ID int);

CREATE TABLE tblUser_Group (fld_Group_ID serial PRIMARY KEY, fld_Group_Code citext, fld_Group_Name citext);

CREATE TABLE tblUser_Group_Relation (fldUser_Group_ID serial PRIMARY KEY, fld_Group_ID int, fld_User_ID int);

CREATE TABLE tblModule (fld_ID serial PRIMARY KEY, fld_Code citext, fld_Name citext);

CREATE TABLE tblUserGroup_Rights (fld_Right_ID serial PRIMARY KEY, fld_Right_Code citext, fld_Right_Name citext);

CREATE TABLE tblUserGroup_Right_Relation (fld_GroupRight_ID serial PRIMARY KEY, fld_Right_ID int, fld_Group_ID int, fld_Module_ID int);

CREATE TABLE tblAdmin (fld_Code citext, fld_Value citext, fld_Name citext, LabId int DEFAULT 0);

CREATE TABLE tblRequest_Detail (
    fld_Request_ID serial PRIMARY KEY,
    fld_Lab_Ref citext,
    fld_Lab_ID int,
    fld_Item_ID citext,
    fld_Item_Desc citext,
    fld_Company citext,
    fld_Company_ID int,
    fld_Requestor int,
    fld_Email citext,
    fld_Item_Supplier citext,
    fld_Item_Supplier_ID citext,
    fld_Login_User citext,
    fld_Status int DEFAULT 1,
    fld_Remark citext,
    fld_Container citext,
    fld_Request_Date timestamp DEFAULT localtimestamp,
    fld_Due_Date timestamp,
    RptVersion citext,
    DateCompleted timestamp,
    fld_SpecialDesc citext
);

CREATE TABLE tblItem_Detail (
    fld_ItemDetail_ID serial PRIMARY KEY,
    fld_Request_ID int,
    fld_Lab_NO citext,
    fld_Batch_Code citext,
    fld_Desc citext,
    fld_Status int DEFAULT 1,
    fld_Test_Date timestamp
);

CREATE TABLE tblAnalysis (
    fld_Analysis_ID serial PRIMARY KEY,
    fld_Analysis_Code citext,
    fld_Analysis_Name citext,
    fld_Unit citext,
    fld_Method citext,
    fld_Is_Deleted char(1) DEFAULT 'N'
);

CREATE TABLE tblResult (
    fld_Result_ID serial PRIMARY KEY,
    fld_ItemDetail_ID int,
    fld_Analysis_ID int,
    fld_Result citext,
    fld_Status int DEFAULT 1,
    fld_ReportableR char(1) DEFAULT 'Y',
    fld_Result_Batch citext,
    fld_Entered_Datel timestamp DEFAULT localtimestamp
);

-- Seed: one company with one lab, the signed-in staff user, the rights the pages check
INSERT INTO tblCompany (fld_Company_Code, fld_Company_Name, fld_Is_Lab) VALUES ('TAL', 'Taldaren Laboratories', 'Y');
INSERT INTO tblLab (fld_Name, fld_Code) VALUES ('Chemistry Laboratory', 'CHEM');
INSERT INTO tblCompany_Lab_Relation VALUES (1, 1);
INSERT INTO tblUser (fld_User_Name, fld_Password, fld_First_Name, fld_Last_Name, ContEmail, fld_EmploymentDate)
    VALUES ('admin', 'admin', 'Thandi', 'Mokoena', 'admin@taldaren.local', '01/15/2020');
INSERT INTO tblUser_Company_Relation VALUES (1, 1);
INSERT INTO tblUser_Lab_Relation VALUES (1, 1);
INSERT INTO tblUser_Group (fld_Group_Code, fld_Group_Name) VALUES ('ADMINISTRATORS', 'Administrators'), ('LEAVE_GROUP_MANAGER', 'Leave group managers');
INSERT INTO tblUser_Group_Relation (fld_Group_ID, fld_User_ID) VALUES (1, 1), (2, 1);
INSERT INTO tblUserGroup_Rights (fld_Right_Code, fld_Right_Name) VALUES ('READ', 'Read'), ('WRITE', 'Write');
INSERT INTO tblModule (fld_Code, fld_Name) VALUES ('TALDAREN_MODIFY_EMPLOYEE_DETAILS', 'Modify employee details');
INSERT INTO tblUserGroup_Right_Relation (fld_Right_ID, fld_Group_ID, fld_Module_ID) VALUES (2, 1, 1);
INSERT INTO tblAdmin (fld_Code, fld_Value, fld_Name, LabId) VALUES
    ('SAMPLE_ID', '1000', 'Last sample number', 0),
    ('REQUEST_NUMBER', '1000', 'Last request number', 0),
    ('SAMPLE_HEADER', '', 'Sample', 0),
    ('ANALYSIS_HEADER', '', 'Analysis', 0);
