-- Products: the product list (HomePage), the product hierarchy, product categories and product history.

CREATE TABLE tblLocation (fld_Id serial PRIMARY KEY, fld_name citext);
CREATE TABLE tblDefinition (fld_Id serial PRIMARY KEY, fld_definition citext);
CREATE TABLE tblSpecification (fld_ID serial PRIMARY KEY, fld_specName citext);

CREATE TABLE tblHierarchy (
    fld_Id serial PRIMARY KEY,
    fld_name citext,
    fld_code citext,
    fld_description citext,
    fld_level citext,
    fld_parentId int DEFAULT -1,
    fld_User citext
);

CREATE TABLE tblHierarchyRelation (fld_Hierarchy_Id int PRIMARY KEY, fld_Parent_Id int);

CREATE TABLE tblCategory (fld_Id serial PRIMARY KEY, fld_name citext, fld_code citext, fld_description citext, fld_User citext);

CREATE TABLE tblProduct (
    fld_Id serial PRIMARY KEY,
    fld_name citext,
    fld_code citext,
    fld_uniqueId int,
    fld_description citext,
    fld_quantity int,
    fld_type char(1),
    fld_LocationId int,
    fld_DefinitionId int,
    fld_SpecificatioId int,
    fld_User citext
);

CREATE TABLE tblProductHierarchy (fld_ProductId int PRIMARY KEY, fld_HierarchyId int);

CREATE TABLE tblstock (fld_productId int PRIMARY KEY, fld_supplierID int);

CREATE TABLE tblHistory (
    fld_Id serial PRIMARY KEY,
    fld_Description citext,
    fld_Responsible int,
    fld_Comment citext,
    fld_Status char(1),
    fld_LocationId int,
    fld_CategoryId int,
    fld_ProductId int,
    fld_User citext
);

-- No page maintains these lists; the product form picks from them.
INSERT INTO tblLocation (fld_name) VALUES ('Main warehouse'), ('Cold store');
INSERT INTO tblDefinition (fld_definition) VALUES ('Raw material'), ('Finished good');
INSERT INTO tblSpecification (fld_specName) VALUES ('Food grade'), ('Industrial grade');

-- Level 'Division' > 'Department' > 'Class'; parentid -1 = none (then no relation row: a root of the tree).
CREATE FUNCTION sp_UIR_Hierarchy(id int, name citext, code citext, description citext, level citext, parentid int,
                                 username citext, flag citext)
RETURNS TABLE(fld_code citext, fld_name citext, fld_description citext, fld_level citext, fld_parentId int) AS $$
#variable_conflict use_column
BEGIN
    IF flag = 'I' THEN
        INSERT INTO tblHierarchy (fld_name, fld_code, fld_description, fld_level, fld_parentId, fld_User)
        VALUES (name, code, description, level, parentid, username) RETURNING tblHierarchy.fld_Id INTO id;
    ELSIF flag = 'U' THEN
        UPDATE tblHierarchy SET fld_name = name, fld_code = code, fld_description = description, fld_level = level,
            fld_parentId = parentid, fld_User = username WHERE tblHierarchy.fld_Id = id;
        DELETE FROM tblHierarchyRelation WHERE fld_Hierarchy_Id = id;
    END IF;
    IF flag IN ('I', 'U') AND parentid > 0 THEN
        INSERT INTO tblHierarchyRelation (fld_Hierarchy_Id, fld_Parent_Id) VALUES (id, parentid);
    END IF;
    RETURN QUERY SELECT h.fld_code, h.fld_name, h.fld_description, h.fld_level, h.fld_parentId
        FROM tblHierarchy h WHERE flag = 'R' AND h.fld_Id = id;
END $$ LANGUAGE plpgsql;

CREATE FUNCTION sp_UIR_Category(id int, name citext, code citext, description citext, username citext, flag citext)
RETURNS void AS $$
BEGIN
    IF flag = 'I' THEN
        INSERT INTO tblCategory (fld_name, fld_code, fld_description, fld_User) VALUES (name, code, description, username);
    ELSIF flag = 'U' THEN
        UPDATE tblCategory SET fld_name = name, fld_code = code, fld_description = description, fld_User = username
        WHERE fld_Id = id;
    END IF;
END $$ LANGUAGE plpgsql;

-- An update keeps the entry's product (the page locks the product of a selected entry and does not send it).
CREATE FUNCTION sp_UIR_History(id int, description citext, responsible int, comment citext, status citext,
                               locationid int, categoryid int, productid int, username citext, flag citext)
RETURNS TABLE(fld_Id int, fld_Description citext, fld_Responsible int, fld_Comment citext, fld_Status char(1),
              fld_LocationId int, fld_CategoryId int, fld_ProductId int) AS $$
#variable_conflict use_column
BEGIN
    IF flag = 'I' THEN
        INSERT INTO tblHistory (fld_Description, fld_Responsible, fld_Comment, fld_Status, fld_LocationId, fld_CategoryId,
                                fld_ProductId, fld_User)
        VALUES (description, responsible, comment, status, locationid, categoryid, productid, username);
    ELSIF flag = 'U' THEN
        UPDATE tblHistory SET fld_Description = description, fld_Responsible = responsible, fld_Comment = comment,
            fld_Status = status, fld_LocationId = locationid, fld_CategoryId = categoryid, fld_User = username
        WHERE tblHistory.fld_Id = id;
    END IF;
    RETURN QUERY SELECT h.fld_Id, h.fld_Description, h.fld_Responsible, h.fld_Comment, h.fld_Status, h.fld_LocationId,
                        h.fld_CategoryId, h.fld_ProductId
        FROM tblHistory h WHERE flag = 'R' AND h.fld_Id = id;
END $$ LANGUAGE plpgsql;

-- I/U: id, name, code, uniqueid, description, quantity, type, locationid, definitionid, specificationid, hierarchyid,
-- supplierid, user, flag. R sends the same order with '' for type, hierarchyid and supplierid; it reads only id.
-- On 'U' a link given as 0 (the list's own edit row sends 0 for all of them) keeps the product's current one.
CREATE FUNCTION stp_UIR_Products(id int, name citext, code citext, uniqueid int, description citext, quantity int,
                                 type citext, locationid int, definitionid int, specificationid int, hierarchyid int,
                                 supplierid int, username citext, flag citext)
RETURNS TABLE(fld_name citext, fld_code citext, fld_uniqueId int, fld_description citext, fld_quantity int,
              fld_type char(1), fld_locationId int, fld_definitionId int, fld_SpecificatioId int) AS $$
#variable_conflict use_column
BEGIN
    IF flag = 'I' THEN
        INSERT INTO tblProduct (fld_name, fld_code, fld_uniqueId, fld_description, fld_quantity, fld_type, fld_LocationId,
                                fld_DefinitionId, fld_SpecificatioId, fld_User)
        VALUES (name, code, uniqueid, description, quantity, type, locationid, definitionid, specificationid, username)
        RETURNING tblProduct.fld_Id INTO id;
    ELSIF flag = 'U' THEN
        UPDATE tblProduct SET fld_name = name, fld_code = code, fld_uniqueId = uniqueid, fld_description = description,
            fld_quantity = quantity, fld_type = type,
            fld_LocationId = COALESCE(NULLIF(locationid, 0), tblProduct.fld_LocationId),
            fld_DefinitionId = COALESCE(NULLIF(definitionid, 0), tblProduct.fld_DefinitionId),
            fld_SpecificatioId = COALESCE(NULLIF(specificationid, 0), tblProduct.fld_SpecificatioId),
            fld_User = COALESCE(NULLIF(username, ''), tblProduct.fld_User)
        WHERE tblProduct.fld_Id = id;
    END IF;
    IF flag IN ('I', 'U') AND hierarchyid > 0 THEN
        DELETE FROM tblProductHierarchy WHERE fld_ProductId = id;
        INSERT INTO tblProductHierarchy (fld_ProductId, fld_HierarchyId) VALUES (id, hierarchyid);
    END IF;
    IF flag IN ('I', 'U') AND supplierid > 0 THEN
        DELETE FROM tblstock WHERE fld_productId = id;
        INSERT INTO tblstock (fld_productId, fld_supplierID) VALUES (id, supplierid);
    END IF;
    RETURN QUERY SELECT p.fld_name, p.fld_code, p.fld_uniqueId, p.fld_description, p.fld_quantity, p.fld_type,
                        p.fld_LocationId, p.fld_DefinitionId, p.fld_SpecificatioId
        FROM tblProduct p WHERE flag = 'R' AND p.fld_Id = id;
END $$ LANGUAGE plpgsql;
