-- Leave in use: applications with their attachments, starting balances, decisions, the leave report, e-mail.
-- Procedures that answer with rows of different shapes per transaction type return one cursor a result set.

CREATE TABLE tbl_TALDAREN_LeaveApplication (
    fld_Id serial PRIMARY KEY,
    fld_EmployeeId int NOT NULL,
    fld_LeaveTypeId int NOT NULL,
    fld_TotalDays numeric(6,1) DEFAULT 0,
    fld_UnpaidDays numeric(6,1) NOT NULL DEFAULT 0,
    fld_StartDate timestamp,
    fld_EndDate timestamp,
    fld_Comment citext,
    fld_IsActive boolean DEFAULT true,
    fld_Status char(1) DEFAULT 'P',
    fld_SupervisorId int,
    fld_SupervisorComment citext,
    fld_DateApproved timestamp,
    fld_Reference citext,
    fld_Identifier citext,
    fld_CreatedBy citext,
    fld_DateCreated timestamp DEFAULT localtimestamp,
    fld_ModifiedBy citext,
    fld_DateModified timestamp
);

CREATE TABLE tbl_TALDAREN_LeaveBalance (
    fld_Id serial PRIMARY KEY,
    fld_UserId int NOT NULL,
    fld_LeaveTypeId int NOT NULL,
    fld_StartingBalance numeric(6,1) DEFAULT 0,
    fld_CycleDate timestamp,
    fld_EffectiveCycleDate timestamp,
    fld_Description citext,
    fld_IsActive boolean DEFAULT true,
    fld_CreatedBy citext,
    fld_DateCreated timestamp DEFAULT localtimestamp,
    fld_ModifiedBy citext,
    fld_ModifiedDate timestamp
);

CREATE TABLE tbl_TALDAREN_UploadedFiles (
    fld_Id serial PRIMARY KEY,
    fld_ParentTable citext,
    fld_ParentId int,
    fld_FileName citext,
    fld_FileSize citext,
    fld_FileContentType citext,
    fld_FileData bytea,
    fld_UploadedBy int,
    fld_DateCreated timestamp DEFAULT localtimestamp
);

CREATE TABLE tbl_TALDAREN_EmailLog (
    fld_Id serial PRIMARY KEY,
    fld_UserId int,
    fld_Message citext,
    fld_DateCreated timestamp DEFAULT localtimestamp
);

INSERT INTO tblAdmin (fld_Code, fld_Value, fld_Name, LabId) VALUES
    ('EMAIL_SMTP', '127.0.0.1', 'SMTP server', 0),
    ('EMAIL_ACCUSER', 'taldaren@taldaren.local', 'E-mail account', 0),
    ('EMAIL_ACCPASS', '', 'E-mail password', 0);

-- Days of a leave type for an employee: allocated (days of the employee's groups, active starting balances and the days
-- of an active special type the employee is assigned to),
-- taken (accepted, paid, starting by asat when given) and pending decision.
CREATE FUNCTION fn_TALDAREN_LeaveDays(employeeid int, leavetypeid int, asat timestamp)
RETURNS TABLE(allocated numeric, taken numeric, pending numeric) AS $$
    SELECT
        COALESCE((SELECT SUM(r.fld_NumberOfDays) FROM tbl_TALDAREN_LeaveGroupEmployeeRelation e
            JOIN tbl_TALDAREN_LeaveGroupLeaveTypeRelation r ON r.fld_LeaveGroupId = e.fld_LeaveGroupId AND r.fld_IsActive
            WHERE e.fld_EmployeeId = employeeid AND r.fld_LeaveTypeId = leavetypeid), 0.0)
        + COALESCE((SELECT SUM(fld_StartingBalance) FROM tbl_TALDAREN_LeaveBalance
            WHERE fld_UserId = employeeid AND fld_LeaveTypeId = leavetypeid AND fld_IsActive), 0.0)
        + COALESCE((SELECT SUM(t.fld_AllocatedDays) FROM tbl_TALDAREN_SpecialLeaveManagement s
            JOIN tbl_TALDAREN_LeaveType t ON t.fld_Id = s.fld_LeaveTypeId AND t.fld_SpecialLeave AND t.fld_IsActive
            WHERE s.fld_EmployeeId = employeeid AND s.fld_LeaveTypeId = leavetypeid), 0.0),
        COALESCE(SUM(fld_TotalDays - fld_UnpaidDays) FILTER (WHERE fld_Status = 'A' AND (asat IS NULL OR fld_StartDate < asat)), 0.0),
        COALESCE(SUM(fld_TotalDays - fld_UnpaidDays) FILTER (WHERE fld_Status = 'P'), 0.0)
    FROM tbl_TALDAREN_LeaveApplication
    WHERE fld_EmployeeId = employeeid AND fld_LeaveTypeId = leavetypeid AND fld_IsActive
$$ LANGUAGE sql;

CREATE FUNCTION sp_TALDAREN_UIR_LeaveApplication(id int, employeeid int, leavetypeid int, totaldays numeric, unpaiddays numeric,
    startdate timestamp, enddate timestamp, comment text, isactive boolean, currentuser text, guid text, transtype text)
RETURNS SETOF refcursor AS $$
DECLARE
    c refcursor;
BEGIN
    IF transtype = 'I' THEN
        INSERT INTO tbl_TALDAREN_LeaveApplication (fld_EmployeeId, fld_LeaveTypeId, fld_TotalDays, fld_UnpaidDays, fld_StartDate,
            fld_EndDate, fld_Comment, fld_IsActive, fld_Identifier, fld_CreatedBy)
        VALUES (employeeid, leavetypeid, totaldays, unpaiddays, startdate, enddate, comment, isactive, guid, currentuser)
        RETURNING fld_Id INTO id;
        UPDATE tbl_TALDAREN_LeaveApplication SET fld_Reference = 'LV' || lpad(id::text, 6, '0') WHERE fld_Id = id;
    ELSIF transtype = 'U' THEN
        UPDATE tbl_TALDAREN_LeaveApplication SET fld_EmployeeId = employeeid, fld_LeaveTypeId = leavetypeid, fld_TotalDays = totaldays,
            fld_UnpaidDays = unpaiddays, fld_StartDate = startdate, fld_EndDate = enddate, fld_Comment = comment,
            fld_IsActive = isactive, fld_ModifiedBy = currentuser, fld_DateModified = localtimestamp
        WHERE fld_Id = id;
    ELSIF transtype = 'R' THEN
        OPEN c FOR SELECT l.*, RTRIM(s.fld_First_Name || ' ' || s.fld_Last_Name) AS "SupervisorName"
            FROM tbl_TALDAREN_LeaveApplication l LEFT JOIN tblUser s ON s.fld_User_ID = l.fld_SupervisorId
            WHERE l.fld_Id = id;
        RETURN NEXT c;
    ELSIF transtype = 'A' THEN
        OPEN c FOR SELECT l.fld_Id AS "ID", t.fld_Name AS "LeaveType", l.fld_StartDate AS "DateFrom", l.fld_EndDate AS "DateTo",
                l.fld_TotalDays AS "Days", l.fld_UnpaidDays AS "UnpaidDays",
                CASE l.fld_Status WHEN 'P' THEN 'Pending' WHEN 'A' THEN 'Accepted' WHEN 'X' THEN 'Recalled' ELSE 'Rejected' END AS "Status",
                l.fld_Reference AS "Reference"
            FROM tbl_TALDAREN_LeaveApplication l JOIN tbl_TALDAREN_LeaveType t ON t.fld_Id = l.fld_LeaveTypeId
            WHERE l.fld_EmployeeId = employeeid
            ORDER BY l.fld_StartDate DESC;
        RETURN NEXT c;
    ELSIF transtype = 'C' THEN
        OPEN c FOR SELECT trim_scale(allocated - taken) || ' Days Remaining / ' || trim_scale(pending) || ' Days Pending Decision' AS "LeaveDays",
                allocated - taken AS "DaysRemaining", pending AS "DaysPending"
            FROM fn_TALDAREN_LeaveDays(employeeid, leavetypeid, NULL);
        RETURN NEXT c;
    ELSIF transtype = 'ER' THEN
        OPEN c FOR SELECT fld_User_ID AS "ID", RTRIM(fld_First_Name || ' ' || fld_Last_Name) AS "Name"
            FROM tblUser WHERE fld_Is_User = 'Y' AND fld_Is_Deleted = 'N' ORDER BY 2;
        RETURN NEXT c;
    END IF;
END
$$ LANGUAGE plpgsql;

-- Decisions: 'M' how many groups the user manages, 'G' the pending requests of their groups' staff, 'I' the decision.
CREATE FUNCTION sp_TALDAREN_GRA_LeaveApplication(id int, supervisorid int, status text, supervisorcomment text,
    dateapproved timestamp, isactive boolean, username text, transtype text)
RETURNS SETOF refcursor AS $$
DECLARE
    c refcursor;
BEGIN
    IF transtype = 'I' THEN
        UPDATE tbl_TALDAREN_LeaveApplication SET fld_Status = status, fld_SupervisorId = supervisorid,
            fld_SupervisorComment = supervisorcomment, fld_DateApproved = dateapproved, fld_ModifiedBy = username,
            fld_DateModified = localtimestamp
        WHERE fld_Id = id;
    ELSIF transtype = 'M' THEN
        OPEN c FOR SELECT count(*) FROM tbl_TALDAREN_LeaveGroup g JOIN tblUser u ON u.fld_User_ID = g.fld_ManagerId
            WHERE u.fld_User_Name = username AND g.fld_IsActive;
        RETURN NEXT c;
    ELSIF transtype = 'G' THEN
        OPEN c FOR SELECT DISTINCT l.fld_Id AS "ID", RTRIM(u.fld_First_Name || ' ' || u.fld_Last_Name) AS "Employee",
                t.fld_Name AS "LeaveType", l.fld_StartDate AS "DateFrom", l.fld_EndDate AS "DateTo", l.fld_TotalDays AS "Days",
                l.fld_Comment AS "Comment", l.fld_Reference AS "Reference"
            FROM tbl_TALDAREN_LeaveApplication l
            JOIN tbl_TALDAREN_LeaveGroupEmployeeRelation e ON e.fld_EmployeeId = l.fld_EmployeeId
            JOIN tbl_TALDAREN_LeaveGroup g ON g.fld_Id = e.fld_LeaveGroupId
            JOIN tblUser m ON m.fld_User_ID = g.fld_ManagerId AND m.fld_User_Name = username
            JOIN tblUser u ON u.fld_User_ID = l.fld_EmployeeId
            JOIN tbl_TALDAREN_LeaveType t ON t.fld_Id = l.fld_LeaveTypeId
            WHERE l.fld_Status = 'P' AND l.fld_IsActive
            ORDER BY "DateFrom";
        RETURN NEXT c;
    END IF;
END
$$ LANGUAGE plpgsql;

CREATE FUNCTION sp_TALDAREN_UIR_LeaveBalance(id int, userid int, leavetypeid int, startingbalance numeric, cycledate timestamp,
    effectivecycledate timestamp, description text, isactive boolean, currentuser text, transtype text)
RETURNS SETOF refcursor AS $$
DECLARE
    c refcursor;
BEGIN
    IF transtype = 'I' THEN
        INSERT INTO tbl_TALDAREN_LeaveBalance (fld_UserId, fld_LeaveTypeId, fld_StartingBalance, fld_CycleDate, fld_EffectiveCycleDate,
            fld_Description, fld_IsActive, fld_CreatedBy)
        VALUES (userid, leavetypeid, startingbalance, cycledate, effectivecycledate, description, isactive, currentuser);
    ELSIF transtype = 'U' THEN
        UPDATE tbl_TALDAREN_LeaveBalance SET fld_UserId = userid, fld_LeaveTypeId = leavetypeid, fld_StartingBalance = startingbalance,
            fld_CycleDate = cycledate, fld_EffectiveCycleDate = effectivecycledate, fld_Description = description,
            fld_IsActive = isactive, fld_ModifiedBy = currentuser, fld_ModifiedDate = localtimestamp
        WHERE fld_Id = id;
    ELSIF transtype = 'R' THEN
        OPEN c FOR SELECT * FROM tbl_TALDAREN_LeaveBalance WHERE fld_Id = id;
        RETURN NEXT c;
    ELSIF transtype = 'A' THEN
        OPEN c FOR SELECT b.fld_Id AS "ID", t.fld_Name AS "LeaveType", b.fld_StartingBalance AS "StartingBalance",
                b.fld_CycleDate AS "CycleDate", b.fld_EffectiveCycleDate AS "EffectiveCycleDate", b.fld_Description AS "Description",
                b.fld_IsActive AS "Active"
            FROM tbl_TALDAREN_LeaveBalance b JOIN tbl_TALDAREN_LeaveType t ON t.fld_Id = b.fld_LeaveTypeId
            WHERE b.fld_UserId = userid
            ORDER BY b.fld_CycleDate DESC;
        RETURN NEXT c;
    ELSIF transtype = 'ER' THEN
        OPEN c FOR SELECT fld_User_ID AS "ID", RTRIM(fld_First_Name || ' ' || fld_Last_Name) AS "Name"
            FROM tblUser WHERE fld_Is_User = 'Y' AND fld_Is_Deleted = 'N' ORDER BY 2;
        RETURN NEXT c;
    END IF;
END
$$ LANGUAGE plpgsql;

-- Attachments, called with typed parameters: 'I' store, 'A' list a parent's files, 'R' remove, 'D' one file with its data.
CREATE FUNCTION sp_TALDAREN_UIR_UploadedFiles(id int, parenttable text, parentid int, filename text, filesize text,
    filecontenttype text, filedata bytea, uploadedby int, flag text)
RETURNS SETOF refcursor AS $$
DECLARE
    c refcursor;
BEGIN
    IF flag = 'I' THEN
        INSERT INTO tbl_TALDAREN_UploadedFiles (fld_ParentTable, fld_ParentId, fld_FileName, fld_FileSize, fld_FileContentType,
            fld_FileData, fld_UploadedBy)
        VALUES (parenttable, parentid, filename, filesize, filecontenttype, filedata, uploadedby);
    ELSIF flag = 'R' THEN
        DELETE FROM tbl_TALDAREN_UploadedFiles WHERE fld_Id = id;
    ELSIF flag = 'A' THEN
        OPEN c FOR SELECT fld_Id AS "ID", fld_FileName AS "FileName", fld_FileSize AS "FileSize", fld_DateCreated AS "DateUploaded"
            FROM tbl_TALDAREN_UploadedFiles WHERE fld_ParentTable = parenttable AND fld_ParentId = parentid ORDER BY fld_Id;
        RETURN NEXT c;
    ELSIF flag = 'D' THEN
        OPEN c FOR SELECT fld_FileName AS "FileName", fld_FileContentType AS "FileContentType", fld_FileData AS "FileData"
            FROM tbl_TALDAREN_UploadedFiles WHERE fld_Id = id;
        RETURN NEXT c;
    END IF;
END
$$ LANGUAGE plpgsql;

-- Leave per employee and type as at a date: report type 'D' counts the leave taken by that date, the others all leave taken.
CREATE FUNCTION sp_TALDAREN_LeaveReport(datetoo timestamp, flag text)
RETURNS TABLE("Employee" text, "LeaveType" text, "DaysAllocated" numeric, "DaysTaken" numeric, "DaysPending" numeric, "DaysRemaining" numeric) AS $$
    SELECT RTRIM(u.fld_First_Name || ' ' || u.fld_Last_Name), t.fld_Name::text, d.allocated, d.taken, d.pending, d.allocated - d.taken
    FROM (SELECT e.fld_EmployeeId AS employeeid, r.fld_LeaveTypeId AS leavetypeid FROM tbl_TALDAREN_LeaveGroupEmployeeRelation e
            JOIN tbl_TALDAREN_LeaveGroupLeaveTypeRelation r ON r.fld_LeaveGroupId = e.fld_LeaveGroupId AND r.fld_IsActive
          UNION SELECT fld_UserId, fld_LeaveTypeId FROM tbl_TALDAREN_LeaveBalance WHERE fld_IsActive
          UNION SELECT s.fld_EmployeeId, s.fld_LeaveTypeId FROM tbl_TALDAREN_SpecialLeaveManagement s
            JOIN tbl_TALDAREN_LeaveType t ON t.fld_Id = s.fld_LeaveTypeId AND t.fld_SpecialLeave AND t.fld_IsActive) p
    JOIN tblUser u ON u.fld_User_ID = p.employeeid
    JOIN tbl_TALDAREN_LeaveType t ON t.fld_Id = p.leavetypeid
    CROSS JOIN LATERAL fn_TALDAREN_LeaveDays(p.employeeid, p.leavetypeid, CASE WHEN flag = 'D' THEN datetoo + interval '1 day' END) d
    ORDER BY 1, 2
$$ LANGUAGE sql;

CREATE FUNCTION stp_TALDAREN_Select_EmailSettings()
RETURNS TABLE("Code" text, "Value" text) AS $$
    SELECT fld_Code, fld_Value FROM tblAdmin WHERE fld_Code IN ('EMAIL_SMTP', 'EMAIL_ACCUSER', 'EMAIL_ACCPASS') AND LabId = 0
$$ LANGUAGE sql;

CREATE FUNCTION stp_TALDAREN_DIU_EmailLog(userid int, message text)
RETURNS void AS $$
    INSERT INTO tbl_TALDAREN_EmailLog (fld_UserId, fld_Message) VALUES (userid, message)
$$ LANGUAGE sql;
