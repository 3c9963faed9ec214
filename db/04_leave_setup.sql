-- Leave set-up: leave types, leave groups, days per group and type, employees in groups, special leave.

CREATE TABLE tbl_TALDAREN_LeaveType (
    fld_Id serial PRIMARY KEY,
    fld_Name citext NOT NULL,
    fld_Description citext,
    fld_NeverExpires boolean DEFAULT true,
    fld_Expires boolean DEFAULT false,
    fld_ExpiresAfterDuration int DEFAULT 0,
    fld_HasCyclePeriod boolean DEFAULT false,
    fld_CycleDuration int DEFAULT 0,
    fld_SpecialLeave boolean DEFAULT false,
    fld_AllocatedDays int DEFAULT 0,
    fld_IsActive boolean DEFAULT true,
    fld_CreatedBy citext,
    fld_DateCreated timestamp DEFAULT localtimestamp,
    fld_ModifiedBy citext,
    fld_ModifiedDate timestamp
);

CREATE TABLE tbl_TALDAREN_LeaveGroup (
    fld_Id serial PRIMARY KEY,
    fld_Name citext NOT NULL,
    fld_Description citext,
    fld_IsActive boolean DEFAULT true,
    fld_ManagerId int NOT NULL,
    fld_CreatedBy citext,
    fld_DateCreated timestamp DEFAULT localtimestamp,
    fld_ModifiedBy citext,
    fld_ModifiedDate timestamp
);

CREATE TABLE tbl_TALDAREN_LeaveGroupLeaveTypeRelation (
    fld_Id serial PRIMARY KEY,
    fld_LeaveGroupId int NOT NULL,
    fld_LeaveTypeId int NOT NULL,
    fld_NumberOfDays numeric(6,1) DEFAULT 0,
    fld_Description citext,
    fld_IsActive boolean DEFAULT true,
    fld_CreatedBy citext,
    fld_DateCreated timestamp DEFAULT localtimestamp,
    fld_ModifiedBy citext,
    fld_ModifiedDate timestamp
);

CREATE TABLE tbl_TALDAREN_LeaveGroupEmployeeRelation (
    fld_Id serial PRIMARY KEY,
    fld_LeaveGroupId int NOT NULL,
    fld_EmployeeId int NOT NULL,
    fld_IsActive boolean DEFAULT true,
    fld_CreatedBy citext,
    fld_DateCreated timestamp DEFAULT localtimestamp,
    fld_ModifiedBy citext,
    fld_ModifiedDate timestamp
);

CREATE TABLE tbl_TALDAREN_SpecialLeaveManagement (
    fld_Id serial PRIMARY KEY,
    fld_LeaveTypeId int NOT NULL,
    fld_EmployeeId int NOT NULL,
    fld_DateCreated timestamp DEFAULT localtimestamp
);

-- Leave types; flags R one type, A all types, S standard (not special) types, I insert, U update
CREATE FUNCTION sp_TALDAREN_UIR_LeaveType(id int, name text, description text, neverexpires boolean, expires boolean,
    expiresafterduration int, hascycleperiod boolean, cycleduration int, specialleave boolean, allocateddays int,
    isactive boolean, currentuser text, flag text)
RETURNS TABLE("ID" int, "Name" citext, fld_Id int, fld_Name citext, fld_Description citext, fld_NeverExpires boolean,
    fld_Expires boolean, fld_ExpiresAfterDuration int, fld_HasCyclePeriod boolean, fld_CycleDuration int,
    fld_SpecialLeave boolean, fld_AllocatedDays int, fld_IsActive boolean) AS $$
#variable_conflict use_variable
BEGIN
    IF flag IN ('R', 'A', 'S') THEN
        RETURN QUERY SELECT t.fld_Id, t.fld_Name, t.fld_Id, t.fld_Name, t.fld_Description, t.fld_NeverExpires, t.fld_Expires,
            t.fld_ExpiresAfterDuration, t.fld_HasCyclePeriod, t.fld_CycleDuration, t.fld_SpecialLeave, t.fld_AllocatedDays, t.fld_IsActive
        FROM tbl_TALDAREN_LeaveType t
        WHERE (flag <> 'R' OR t.fld_Id = id) AND (flag <> 'S' OR NOT t.fld_SpecialLeave)
        ORDER BY t.fld_Name;
    ELSIF flag = 'I' THEN
        INSERT INTO tbl_TALDAREN_LeaveType (fld_Name, fld_Description, fld_NeverExpires, fld_Expires, fld_ExpiresAfterDuration,
            fld_HasCyclePeriod, fld_CycleDuration, fld_SpecialLeave, fld_AllocatedDays, fld_IsActive, fld_CreatedBy)
        VALUES (name, description, neverexpires, expires, expiresafterduration, hascycleperiod, cycleduration, specialleave,
            allocateddays, isactive, currentuser);
    ELSIF flag = 'U' THEN
        UPDATE tbl_TALDAREN_LeaveType t SET fld_Name = name, fld_Description = description, fld_NeverExpires = neverexpires,
            fld_Expires = expires, fld_ExpiresAfterDuration = expiresafterduration, fld_HasCyclePeriod = hascycleperiod,
            fld_CycleDuration = cycleduration, fld_SpecialLeave = specialleave, fld_AllocatedDays = allocateddays,
            fld_IsActive = isactive, fld_ModifiedBy = currentuser, fld_ModifiedDate = localtimestamp
        WHERE t.fld_Id = id;
    END IF;
END $$ LANGUAGE plpgsql;

-- Leave groups; flags R one group, A all groups, M manager candidates, I insert, U update
CREATE FUNCTION sp_TALDAREN_UIR_LeaveGroup(id int, name text, description text, isactive boolean, currentuser text,
    managerid int, flag text)
RETURNS TABLE("ID" int, "Name" citext, "Manager" text, fld_Id int, fld_Name citext, fld_Description citext,
    fld_IsActive boolean, fld_ModifiedBy citext, fld_CreatedBy citext, fld_DateCreated timestamp,
    fld_ModifiedDate timestamp, fld_ManagerId int) AS $$
#variable_conflict use_variable
BEGIN
    IF flag IN ('R', 'A') THEN
        RETURN QUERY SELECT g.fld_Id, g.fld_Name, trim(u.fld_First_Name || ' ' || u.fld_Last_Name), g.fld_Id, g.fld_Name,
            g.fld_Description, g.fld_IsActive, g.fld_ModifiedBy, g.fld_CreatedBy, g.fld_DateCreated, g.fld_ModifiedDate, g.fld_ManagerId
        FROM tbl_TALDAREN_LeaveGroup g LEFT JOIN tblUser u ON u.fld_User_ID = g.fld_ManagerId
        WHERE flag <> 'R' OR g.fld_Id = id
        ORDER BY g.fld_Name;
    ELSIF flag = 'M' THEN
        RETURN QUERY SELECT u.fld_User_ID, trim(u.fld_First_Name || ' ' || u.fld_Last_Name)::citext,
            NULL::text, NULL::int, NULL::citext, NULL::citext, NULL::boolean, NULL::citext, NULL::citext, NULL::timestamp, NULL::timestamp, NULL::int
        FROM tblUser u WHERE u.fld_Is_User = 'Y' AND u.fld_Is_Deleted = 'N' AND NOT COALESCE(u.ContLeft, false)
        ORDER BY 2;
    ELSIF flag = 'I' THEN
        INSERT INTO tbl_TALDAREN_LeaveGroup (fld_Name, fld_Description, fld_IsActive, fld_ManagerId, fld_CreatedBy)
        VALUES (name, description, isactive, managerid, currentuser);
    ELSIF flag = 'U' THEN
        UPDATE tbl_TALDAREN_LeaveGroup g SET fld_Name = name, fld_Description = description, fld_IsActive = isactive,
            fld_ManagerId = managerid, fld_ModifiedBy = currentuser, fld_ModifiedDate = localtimestamp
        WHERE g.fld_Id = id;
    END IF;
END $$ LANGUAGE plpgsql;

-- Days per leave group and leave type; flags R one relation, A all, I insert, U update
CREATE FUNCTION sp_TALDAREN_UIR_LeaveGroupLeaveTypeRelation(id int, leavegroupid int, leavetypeid int, numberofdays numeric,
    description text, isactive boolean, currentuser text, flag text)
RETURNS TABLE("ID" int, "Group" citext, "Leave Type" citext, fld_Id int, fld_LeaveGroupId int, fld_LeaveTypeId int,
    fld_NumberOfDays numeric, fld_Description citext, fld_IsActive boolean, fld_ModifiedBy citext, fld_CreatedBy citext,
    fld_DateCreated timestamp, fld_ModifiedDate timestamp) AS $$
#variable_conflict use_variable
BEGIN
    IF flag IN ('R', 'A') THEN
        RETURN QUERY SELECT r.fld_Id, g.fld_Name, t.fld_Name, r.fld_Id, r.fld_LeaveGroupId, r.fld_LeaveTypeId, r.fld_NumberOfDays,
            r.fld_Description, r.fld_IsActive, r.fld_ModifiedBy, r.fld_CreatedBy, r.fld_DateCreated, r.fld_ModifiedDate
        FROM tbl_TALDAREN_LeaveGroupLeaveTypeRelation r
            JOIN tbl_TALDAREN_LeaveGroup g ON g.fld_Id = r.fld_LeaveGroupId
            JOIN tbl_TALDAREN_LeaveType t ON t.fld_Id = r.fld_LeaveTypeId
        WHERE flag <> 'R' OR r.fld_Id = id
        ORDER BY g.fld_Name, t.fld_Name;
    ELSIF flag = 'I' THEN
        INSERT INTO tbl_TALDAREN_LeaveGroupLeaveTypeRelation (fld_LeaveGroupId, fld_LeaveTypeId, fld_NumberOfDays, fld_Description,
            fld_IsActive, fld_CreatedBy)
        VALUES (leavegroupid, leavetypeid, numberofdays, description, isactive, currentuser);
    ELSIF flag = 'U' THEN
        UPDATE tbl_TALDAREN_LeaveGroupLeaveTypeRelation r SET fld_LeaveGroupId = leavegroupid, fld_LeaveTypeId = leavetypeid,
            fld_NumberOfDays = numberofdays, fld_Description = description, fld_IsActive = isactive, fld_ModifiedBy = currentuser,
            fld_ModifiedDate = localtimestamp
        WHERE r.fld_Id = id;
    END IF;
END $$ LANGUAGE plpgsql;

-- Employees of a leave group; flags A members, NL staff not in the (existing) group, I link, DL unlink
CREATE FUNCTION sp_TALDAREN_UIR_LeaveGroupEmployeeRelation(id int, employeeid int, leavegroupid int, isactive boolean,
    currentuser text, flag text)
RETURNS TABLE("ID" int, "Name" text) AS $$
#variable_conflict use_variable
BEGIN
    IF flag IN ('A', 'NL') THEN
        RETURN QUERY SELECT u.fld_User_ID, trim(u.fld_First_Name || ' ' || u.fld_Last_Name)
        FROM tblUser u
        WHERE u.fld_Is_User = 'Y' AND u.fld_Is_Deleted = 'N'
            AND EXISTS (SELECT 1 FROM tbl_TALDAREN_LeaveGroup g WHERE g.fld_Id = leavegroupid)
            AND (flag = 'A') = EXISTS (SELECT 1 FROM tbl_TALDAREN_LeaveGroupEmployeeRelation r
                                       WHERE r.fld_LeaveGroupId = leavegroupid AND r.fld_EmployeeId = u.fld_User_ID)
        ORDER BY 2;
    ELSIF flag = 'I' THEN
        INSERT INTO tbl_TALDAREN_LeaveGroupEmployeeRelation (fld_LeaveGroupId, fld_EmployeeId, fld_CreatedBy)
        VALUES (leavegroupid, employeeid, currentuser);
    ELSIF flag = 'DL' THEN
        DELETE FROM tbl_TALDAREN_LeaveGroupEmployeeRelation r WHERE r.fld_LeaveGroupId = leavegroupid AND r.fld_EmployeeId = employeeid;
    END IF;
END $$ LANGUAGE plpgsql;

-- Special leave; flags L special leave types, D days allocated, V employees available, S employees assigned, Y assign, N remove
CREATE FUNCTION sp_TALDAREN_UIR_SpecialLeaveManagement(leavetypeid int, employeeid int, flag text)
RETURNS TABLE("ID" int, "Name" text, "DaysAllocated" text) AS $$
#variable_conflict use_variable
BEGIN
    IF flag = 'L' THEN
        RETURN QUERY SELECT t.fld_Id, t.fld_Name::text, NULL::text FROM tbl_TALDAREN_LeaveType t
        WHERE t.fld_SpecialLeave AND t.fld_IsActive ORDER BY t.fld_Name;
    ELSIF flag = 'D' THEN
        RETURN QUERY SELECT t.fld_Id, t.fld_Name::text, t.fld_AllocatedDays || ' Days Allocated' FROM tbl_TALDAREN_LeaveType t
        WHERE t.fld_Id = leavetypeid;
    ELSIF flag IN ('V', 'S') THEN
        RETURN QUERY SELECT u.fld_User_ID, trim(u.fld_First_Name || ' ' || u.fld_Last_Name), NULL::text
        FROM tblUser u
        WHERE u.fld_Is_User = 'Y' AND u.fld_Is_Deleted = 'N'
            AND (flag = 'S') = EXISTS (SELECT 1 FROM tbl_TALDAREN_SpecialLeaveManagement s
                                       WHERE s.fld_LeaveTypeId = leavetypeid AND s.fld_EmployeeId = u.fld_User_ID)
        ORDER BY 2;
    ELSIF flag = 'Y' THEN
        INSERT INTO tbl_TALDAREN_SpecialLeaveManagement (fld_LeaveTypeId, fld_EmployeeId)
        SELECT leavetypeid, employeeid WHERE NOT EXISTS (SELECT 1 FROM tbl_TALDAREN_SpecialLeaveManagement s
            WHERE s.fld_LeaveTypeId = leavetypeid AND s.fld_EmployeeId = employeeid);
    ELSIF flag = 'N' THEN
        DELETE FROM tbl_TALDAREN_SpecialLeaveManagement s WHERE s.fld_LeaveTypeId = leavetypeid AND s.fld_EmployeeId = employeeid;
    END IF;
END $$ LANGUAGE plpgsql;

-- Employment and resignation dates of an employee (tblUser); flags R read, U update
CREATE FUNCTION sp_TALDAREN_UIR_LeaveManage(id int, employeeleft boolean, resignationdate timestamp, employmentdate timestamp,
    currentuser text, flag text)
RETURNS TABLE(fld_User_Id int, fld_ResignationDate timestamp, fld_EmploymentDate timestamp, fld_ModifiedBy int,
    ContLeft boolean, fld_DateCreated timestamp, fld_ModifiedDate timestamp) AS $$
#variable_conflict use_variable
BEGIN
    IF flag = 'R' THEN
        RETURN QUERY SELECT u.fld_User_ID, u.fld_ResignationDate, u.fld_EmploymentDate, u.fld_ModifiedBy, u.ContLeft,
            u.fld_DateCreated, u.fld_ModifiedDate
        FROM tblUser u WHERE u.fld_User_ID = id;
    ELSIF flag = 'U' THEN
        UPDATE tblUser u SET ContLeft = employeeleft, fld_ResignationDate = CASE WHEN employeeleft THEN resignationdate END,
            fld_EmploymentDate = employmentdate, fld_ModifiedDate = localtimestamp,
            fld_ModifiedBy = (SELECT m.fld_User_ID FROM tblUser m WHERE m.fld_User_Name = currentuser LIMIT 1)
        WHERE u.fld_User_ID = id;
    END IF;
END $$ LANGUAGE plpgsql;
