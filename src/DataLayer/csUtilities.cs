/*
 * Runs SQL lookups through one shared DatabaseAccessClass and returns DataTables or strings: user
 * groups, admin settings, labs, contacts, pick lists, notes and sample requests. It also pivots
 * report data into crosstab tables laid out by a tblReport_Summary row. Numeric ids are bound as
 * typed parameters through AddParameter and LabParameters. Text values are spliced into the SQL
 * after passing through the _db formatting helpers. GetLabList produces the comma-separated lab
 * ids that LabParameters and SearchSamples take apart again. IsNumber and IsEmail are regex checks
 * that never touch the database.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace Products.DataLayer
{
    public class csUtilities
    {
        /// <summary>
        /// One database helper per csUtilities object, used by every instance method that queries;
        /// the static helpers and IsEmail do not use it.
        /// </summary>
        DatabaseAccessClass _db = new DatabaseAccessClass(true);
        public csUtilities() { }
        /// <summary>
        /// Appends name, type and value at the same index of the three parallel lists, so entry i
        /// of each list describes one parameter. It returns the same object, so a call can be
        /// nested inline as the last argument of a GetDataFile call.
        /// </summary>
        private static SqlParametersClass AddParameter(SqlParametersClass parameters, string name, SqlDbType type, object value)
        {
            parameters.ParamName.Add(name);
            parameters.SqlDataType.Add(type);
            parameters.ParamValue.Add(value);
            return parameters;
        }
        // One int parameter (@lab0, @lab1, ...) for each id of a comma-separated list of labs
        private static SqlParametersClass LabParameters(string labs)
        {
            SqlParametersClass parameters = new SqlParametersClass();
            // Each entry goes through Convert.ToInt32, so "3,7" yields @lab0=3 and @lab1=7. An
            // empty string splits into one empty entry, and that entry throws FormatException, as
            // does any non-numeric entry.
            string[] labIds = labs.Split(',');
            for (int i = 0; i < labIds.Length; i++)
                AddParameter(parameters, "@lab" + i, SqlDbType.Int, Convert.ToInt32(labIds[i]));
            return parameters;
        }
        /// <summary>
        /// A value is accepted only if every check holds. It may contain only digits, dots and
        /// minus signs. It may not hold two dots or two minus signs anywhere. It must fit the
        /// anchored real or integer pattern. It may not be a lone "-", which the integer pattern
        /// would otherwise accept. For example "12" and ".5" pass; "1.2.3" fails on the two-dot
        /// check; "1." and "1-2" fit neither anchored pattern. A null argument makes IsMatch throw.
        /// </summary>
        public bool IsNumber(string strNumber)
        {
            Regex objNotNumberPattern = new Regex("[^0-9.-]");
            Regex objTwoDotPattern = new Regex("[0-9]*[.][0-9]*[.][0-9]*");
            Regex objTwoMinusPattern = new Regex("[0-9]*[-][0-9]*[-][0-9]*");
            string strValidRealPattern = "^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$";
            string strValidIntegerPattern = "^([-]|[0-9])[0-9]*$";
            Regex objNumberPattern = new Regex("(" + strValidRealPattern + ")|(" + strValidIntegerPattern + ")");
            return (!objNotNumberPattern.IsMatch(strNumber) && !objTwoDotPattern.IsMatch(strNumber) && !objTwoMinusPattern.IsMatch(strNumber) && objNumberPattern.IsMatch(strNumber) && !strNumber.Trim().Equals("-"));
        }
        public static bool IsEmail(string Email)
        {
            string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" + @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" + @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            Regex re = new Regex(strRegex);
            if (re.IsMatch(Email))
                return true;
            else
                return false;
        }
        public DataTable GetUserGroup(string userId, string groupCode)
        {
            // A row comes back only when the user is in a group with this code, so an empty table
            // means not a member. userId must parse as an int.
            string sql = "Select DISTINCT fld_User_Id FROM tblUser_Group_Relation ugr INNER JOIN tblUser_Group ug ON ugr.fld_Group_ID=ug.fld_Group_ID WHERE ug.fld_Group_Code='" + _db.DBFormat(groupCode) + "' AND ugr.fld_user_Id=@userId";
            return _db.GetDataFile(false, sql, AddParameter(new SqlParametersClass(), "@userId", SqlDbType.Int, Convert.ToInt32(userId)));
        }
        public DataTable GetAllStaffWithCycleDateRange()
        {
            // Lists active users hired in the current calendar month whose count of month
            // boundaries since hiring is a multiple of 60, so they are on a five-year anniversary.
            // The DATEADD condition drops the hire year itself, where DATEDIFF gives 0. For
            // example, someone hired in March of year N is listed in March of N+5 and N+10.
            string sql = "Select DISTINCT fld_First_Name + ' '+fld_last_Name as Staff, fld_EmploymentDate From tblUser Where fld_Is_user='Y' AND ISNULL(ContLeft,0)=0 AND DATEPART(m,fld_EmploymentDate)=DATEPART(m,GETDATE()) AND DATEDIFF(month,fld_EmploymentDate,GETDATE()) % 60 = 0 AND fld_EmploymentDate < DATEADD(year,-1,GETDATE())";
            return _db.DBDataset(sql).Tables[0];
        }
        public string GetAdminSetting(string code, bool labSpecific, string labId)
        {
            string sql;
            // The lab-specific row is used only when labSpecific is true and labId is not blank;
            // otherwise the global row with LabId=0 is read. A null labId throws on Trim.
            if (labId.Trim().Length > 0 && labSpecific)
                sql = "SELECT fld_Value,fld_Code FROM tblAdmin WHERE LabId=@labId AND fld_Code='" + _db.DBFormat(code) + "'";
            else
                sql = "SELECT fld_Value,fld_Code FROM tblAdmin WHERE fld_Code='" + _db.DBFormat(code) + "' AND LabId=0";
            // The @labId parameter is attached in both branches, including the one whose SQL does
            // not reference it. The first column of the first row is returned, or "" when nothing
            // matches.
            DataTable dt = _db.GetDataFile(false, sql, AddParameter(new SqlParametersClass(), "@labId", SqlDbType.NVarChar, labId.Trim()));
            return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "";
        }
        public DataTable GetAdminSettingMultiple(string code, bool labSpecific, string labId)
        {
            // Turns a comma list into a quoted IN list. If DBFormat returns "A,B" unchanged, the
            // SQL becomes IN('A','B'). Spaces after commas stay inside the codes: "A, B" gives
            // 'A',' B'.
            string codes = _db.DBFormat(code).Replace(",", "','");
            string sql;
            if (labId.Trim().Length > 0 && labSpecific)
                sql = "SELECT fld_Value,fld_Code FROM tblAdmin WHERE LabId=@labId AND fld_Code IN('" + codes + "')";
            else
                sql = "SELECT fld_Value,fld_Code FROM tblAdmin WHERE fld_Code IN('" + codes + "') AND LabId=0";
            return _db.GetDataFile(false, sql, AddParameter(new SqlParametersClass(), "@labId", SqlDbType.NVarChar, labId.Trim()));
        }
        public void Update_Code(string Code, string labId)
        {
            // Increments the stored value for this code and lab by one within a single UPDATE.
            // labId must parse as an int here, unlike GetAdminSetting, which binds it as text.
            _db.SaveDataFile(false, "UPDATE tblAdmin SET fld_VALUE=fld_VALUE+1 WHERE fld_CODE='" + _db.DBFormat(Code) + "' AND labId=@labId", AddParameter(new SqlParametersClass(), "@labId", SqlDbType.Int, Convert.ToInt32(labId)));
        }
        public DataTable GetLabs(string usr)
        {
            // The batch starts with the name LabList and has the formatted user appended as its
            // argument. Only the first result table is returned.
            string sql = "LabList " + _db.DBFormatString(usr);
            return _db.DBDataset(sql).Tables[0];
        }
        public string GetLabList(string usr)
        {
            // Joins the trimmed Id values with bare commas. Labs 3 and 7 give "3,7", and no labs
            // gives "". This is the format LabParameters splits.
            string labList = "";
            foreach (DataRow dr in GetLabs(usr).Rows)
            {
                labList += (labList.Length > 0 ? ",": "") + dr["Id"].ToString().Trim();
            }
            return labList;
        }
        public DataTable GetAllLinkedContacts(string companyId)
        {
            // Zone concatenates the company zone with the matching pick-list comment. With no
            // pick-list match the LEFT JOIN leaves the comment NULL, and under SQL Server's
            // default concatenation setting the whole Zone value is then NULL.
            string sql = "SELECT u.fld_user_ID,RTrim(fld_First_Name)+' '+RTrim(fld_Last_Name) As Contact,c.fld_Address_1,c.fld_Address_2,c.fld_Address_3,c.fld_Suburb,c.fld_City,c.fld_Postal_Code,c.fld_Country,c.fld_Telephone,c.fld_Fax,c.fld_FinAddress1,c.fld_FinAddress2,c.fld_FinAddress3,c.fld_FinSuburb,c.fld_FinCity,c.fld_FinPostCode,c.fld_FinCountry,c.fld_FinTelephone,c.fld_FinFax,c.fld_IsListed,c.fld_OrderRequired,c.fld_ClientDiscount,c.fld_VatPercent,C.fld_Zone +' - '+pl.fld_Comment Zone FROM tblUser u INNER JOIN tblUser_Company_Relation ucr ON u.fld_User_Id=ucr.fld_User_Id INNER JOIN tblCompany c On c.fld_company_ID=ucr.fld_Company_ID LEFT JOIN tblPickList PL ON PL.fld_Code=c.fld_Zone WHERE ucr.fld_Company_ID=@companyId";
            return _db.GetDataFile(false, sql, AddParameter(new SqlParametersClass(), "@companyId", SqlDbType.Int, Convert.ToInt32(companyId)));
        }
        public DataTable GetPickListByCategoryAndDept(string category, string labId)
        {
            // labId may be a comma list, and each id becomes its own parameter. For "2,5" the
            // filter reads IN (@lab0,@lab1). Items whose comment contains "Collection" are
            // excluded, and the results are sorted by code.
            SqlParametersClass parameters = LabParameters(labId);
            string sql = "Select pl.fld_code,pl.fld_name,pl.fld_Category,pl.fld_Comment " +
                                        "From tblPickList pl " +
                                        "INNER JOIN tblListMaster_Lab_Relation lm ON pl.fld_Id=lm.fld_Identity AND fld_Entity='tblPickList' " +
                                        "WHERE lm.fld_LabID IN (" + string.Join(",", parameters.ParamName) + ") AND fld_Category = " + _db.DBFormatString(category) + " AND pl.fld_Comment NOT LIKE '%Collection%' ORDER BY pl.fld_code";
            return _db.GetDataFile(false, sql, parameters);
        }
        public DataTable GetSelectedContactsEmailAddress(string contactId)
        {
            // Because of the LEFT JOIN, a user with several address rows returns several rows, and
            // one with none returns a single row whose fld_Email is NULL.
            string sql = "SELECT  u.contEmail,UA.fld_Email FROM tblUser u LEFT JOIN tblUser_Address UA ON u.fld_User_ID=UA.fld_User_ID WHERE u.fld_User_ID =@contactId";
            return _db.GetDataFile(false, sql, AddParameter(new SqlParametersClass(), "@contactId", SqlDbType.Int, Convert.ToInt32(contactId)));
        }
        public DataTable GetPickListByCategory(string category)
        {
            // No lab filter here, unlike the Dept and ClientDept variants; every pick-list row in
            // the category is returned.
            string sql = "Select fld_code, fld_name,fld_Category,fld_Id From tblPickList Where fld_Category = '" + _db.DBFormat(category) + "'";
            return _db.DBDataset(sql).Tables[0];
        }
        public DataTable GetPickListByCategoryAndClientDept(string category, string clientId)
        {
            // Labs come from the company's lab relations, so an item linked to several of that
            // company's labs appears once per lab; the query has no DISTINCT.
            string sql = "Select pl.fld_code [code],pl.fld_name [name],pl.fld_Category,pl.fld_Comment " +
                                        "From tblPickList pl " +
                                        "INNER JOIN tblListMaster_Lab_Relation lm ON pl.fld_Id=lm.fld_Identity AND fld_Entity='tblPickList' " +
                                        "INNER JOIN tblCompany_Lab_Relation cl ON cl.fld_Lab_ID=lm.fld_LabID "+
                                        "WHERE cl.fld_Company_ID=@clientId AND pl.fld_Category = " + _db.DBFormatString(category);
            return _db.GetDataFile(false, sql, AddParameter(new SqlParametersClass(), "@clientId", SqlDbType.Int, Convert.ToInt32(clientId)));
        }
        public string GetNotes(int id)
        {
            string Sql = "Select fld_Note From tblNotes Where fld_Id = " + id;
            return _db.DBGetValue(Sql).Trim();
        }
        public string GetNotesList(int identity, string type, string category)
        {
            // category is matched against fld_Code, and identity is appended as a number.
            string Sql = "Select fld_Id,fld_Note From tblNotes Where fld_Identity = " + identity + " AND fld_Type=" + _db.DBFormatString(type) + " AND fld_Code="+_db.DBFormatString(category);
            return _db.DBGetValue(Sql).Trim();
        }
        public string GetCommentFromPickListbyId(string id)
        {
            // Returns the trimmed comment of the pick-list row with this id, or "" when no row has
            // it; id must parse as an int.
            DataTable dt = _db.GetDataFile(false, "SELECT fld_Comment FROM tblPickList WHERE fld_Id=@id", AddParameter(new SqlParametersClass(), "@id", SqlDbType.Int, Convert.ToInt32(id)));
            return (dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "").Trim();
        }
        
        /// <summary>
        /// Pivots dsData into a crosstab laid out by the tblReport_Summary row whose fld_Code
        /// equals sp. Columns are the row-header fields followed by one column per distinct value
        /// of the first column-header field. The first rows are header rows for the remaining
        /// column-header fields, and then come data rows built by walking dsData in row-sort order.
        /// When no layout row matches, or any of the required settings is empty, an empty table
        /// with no columns is returned.
        /// </summary>
        public DataTable CreateDataTable(DataTable dsData, string sp, DataTable dtSecond, bool source)
        {
            DataTable dtResult = new DataTable();

            bool dataSourceColumnHeader = false;
            string colHeaderSourceField = "";
            string sortRowsBy = "";
            string sortColumnsBy = "";
            string valueField = "";
            string agregate = "";
            string agregateRows = "";
            string mainRowHeaderValue = "";
            string secondRowHeader = "";
            string blankSecondRowHeader = "";
            string blankValue = "";
            string[] mainHeaders = new string[0];
            string[] rowHeaders = new string[0];
            int iPrimary;
            string mainRow;
            string secondRow;
            string lastRow = "";
            DataColumn dc;

            // If several layout rows share the code, each pass overwrites the settings, so the
            // last row read wins.
            foreach (DataRow dr in _db.DBDataset("SELECT * FROM tblReport_Summary WHERE fld_Code='" + _db.DBFormat(sp) + "'").Tables[0].Rows)
            {
                if (dr["fld_ColumnHeaderFields"].ToString().Trim().Length > 0)
                    mainHeaders = dr["fld_ColumnHeaderFields"].ToString().Trim().Replace(";", "|").Replace(",", "|").Split('|');
                if (dr["fld_RowHeaderFields"].ToString().Trim().Length > 0)
                    rowHeaders = dr["fld_RowHeaderFields"].ToString().Trim().Replace(";", "|").Replace(",", "|").Split('|');
                sortRowsBy = dr["fld_SortRows"].ToString().Trim();
                sortColumnsBy = dr["fld_SortColumns"].ToString().Trim();
                valueField = dr["fld_Value"].ToString().Trim();
                agregate = dr["fld_Agregate"].ToString().Trim();
                agregateRows = dr["fld_AgregateRows"].ToString().Trim();
                blankValue = "";
                blankSecondRowHeader = "";
                mainRowHeaderValue = "";
                // Set to true for any layout row found, which makes that term of the merge test
                // further down hold.
                dataSourceColumnHeader = true;
                // The second row-header field decides whether consecutive rows with the same first
                // header are merged into one output row.
                secondRowHeader = rowHeaders.Length > 1 ? rowHeaders[1].Trim() : "";
            }
            if (mainHeaders.Length > 0 && rowHeaders.Length > 0 && sortRowsBy.Length > 0 && sortColumnsBy.Length > 0)
            {
                colHeaderSourceField = mainHeaders[0].Trim();
                iPrimary = 0;
                lastRow = "";
                for (int i = 0; i < rowHeaders.Length; ++i)
                {
                    dc = new DataColumn();
                    dc.DataType = System.Type.GetType("System.String");
                    dc.ColumnName = rowHeaders[i].Trim();
                    dtResult.Columns.Add(dc);
                }
                // One header row per column-header field after the first, labelled in the last
                // row-header column. For fields [Test, Method, Unit] this adds rows "Method" and
                // "Unit". They are added before any data column exists, so that Rows[j - 1]
                // further down lines up with mainHeaders[j].
                for (int i = 1; i < mainHeaders.Length; ++i)
                {
                    DataRow drTemp = dtResult.NewRow();
                    drTemp[rowHeaders[rowHeaders.Length - 1].Trim()] = mainHeaders[i].Trim();
                    dtResult.Rows.Add(drTemp);
                }
                // The "> ''" filter drops rows whose column-header value is empty or null. Sorting
                // by sortColumnsBy fixes the left-to-right order of the new columns.
                DataRow[] dr1 = dsData.Select(" [" + mainHeaders[0].Trim() + "]> ''", sortColumnsBy);
                if (dr1.Length > 0)
                {
                    for (int i = 0; i < dr1.Length; ++i)
                    {
                        mainRow = dr1[i][colHeaderSourceField].ToString().Trim();
                        // lastRow skips consecutive repeats, and Contains skips values already
                        // seen. A value that already names a column, including a row-header
                        // column, adds nothing.
                        if (lastRow != mainRow)
                            if (!dtResult.Columns.Contains(mainRow))
                            {
                                dc = new DataColumn();
                                dc.DataType = System.Type.GetType("System.String");
                                dc.ColumnName = dr1[i][colHeaderSourceField].ToString().Trim();
                                dtResult.Columns.Add(dc);
                                for (int j = 1; j < mainHeaders.Length; ++j)
                                    if (agregate.ToUpper().IndexOf(mainHeaders[j].Trim().ToUpper()) > -1)
                                        dtResult.Rows[j - 1][dc.ColumnName] = dsData.Compute(agregate, "[" + colHeaderSourceField + "]=" + _db.DBFormatString(dc.ColumnName)).ToString();
                                    else
                                        dtResult.Rows[j - 1][dc.ColumnName] = dr1[i][mainHeaders[j].Trim()].ToString().Trim();
                            }
                        lastRow = mainRow;
                    }
                }
                // Second pass: rows with a non-empty first row-header value, in row-sort order,
                // are folded into dtTempRow, which is flushed as an output row when the merge test
                // allows.
                dr1 = dsData.Select(" [" + rowHeaders[0].Trim() + "]> ''", sortRowsBy);

                DataRow dtTempRow = dtResult.NewRow();
                for (int k = 0; k < dtResult.Columns.Count; ++k)
                    dtTempRow[k] = mainRowHeaderValue;
                if (dr1.Length > 0)
                {
                    lastRow = dr1[0][rowHeaders[0].Trim()].ToString().Trim();
                    mainRow = lastRow;
                    bool equalSecondRow = false;
                    bool mandatorySecondRow = false;
                    for (int i = 0; i < dr1.Length; ++i)
                    {
                        secondRow = dr1[i][colHeaderSourceField].ToString().Trim();
                        if (source)
                            dtTempRow[secondRow] = dr1[i][valueField].ToString().Replace('<', ' ').Trim();
                        else
                            dtTempRow[secondRow] = dr1[i][valueField].ToString().Trim();
                       
                        // Look-ahead: mainRow holds the current row's first header value, lastRow
                        // the next row's value. equalSecondRow tells whether the next row has the
                        // same column value, and mandatorySecondRow whether it has the same
                        // second-header value.
                        if (i < dr1.Length - 1) // if not the last row
                        {
                            mainRow = lastRow;
                            lastRow = dr1[i + 1][rowHeaders[0].Trim()].ToString().Trim();
                            equalSecondRow = secondRow == dr1[i + 1][colHeaderSourceField].ToString().Trim();
                            if (secondRowHeader.Length > 0)
                                mandatorySecondRow = dr1[i + 1][secondRowHeader].ToString().Trim() == dr1[i][secondRowHeader].ToString().Trim();

                            // The row is held for merging only when the next row has the same
                            // first and second header values but a different column value. With a
                            // single row-header field, mandatorySecondRow stays false, so every
                            // source row is flushed as its own output row.
                            if ((lastRow != mainRow) || (mainRow == lastRow && dataSourceColumnHeader && (equalSecondRow && mandatorySecondRow == true || (!mandatorySecondRow))))
                            {
                                for (int j = 0; j < rowHeaders.Length; ++j)
                                {
                                    // Row-header cells are copied from the current source row.
                                    // Aggregation follows the same substring match as the header
                                    // rows. The Compute filter compares field rowHeaders[j] with
                                    // the value already written to the first column.
                                    dtTempRow[rowHeaders[j].Trim()] = dr1[i][rowHeaders[j].Trim()].ToString().Trim();
                                    if (agregateRows.ToUpper().IndexOf(rowHeaders[j].Trim().ToUpper()) > -1)
                                        dtTempRow[rowHeaders[j].Trim()] = dsData.Compute(agregateRows, "[" + rowHeaders[j].Trim() + "]=" + _db.DBFormatString(dtTempRow[0].ToString().Trim())).ToString();

                                }
                                dtResult.Rows.Add(dtTempRow);
                                if (secondRowHeader.Length > 0 && blankSecondRowHeader.Length > 0 && dtSecond.Rows.Count > 0 && lastRow != mainRow)
                                    foreach (DataRow dr5 in dtSecond.Rows)
                                        if (dtResult.Select(" [" + rowHeaders[0].Trim() + "]=" + _db.DBFormatString(mainRow.Trim()) + " AND " + secondRowHeader + "=" + _db.DBFormatString(dr5[blankSecondRowHeader].ToString().Trim())).Length == 0)
                                        {
                                            dtTempRow = dtResult.NewRow();
                                            dtTempRow[rowHeaders[0].Trim()] = mainRow.Trim();
                                            dtTempRow[secondRowHeader.Trim()] = dr5[blankSecondRowHeader].ToString().Trim();
                                            for (int k = 2; k < dtResult.Columns.Count; ++k)
                                                dtTempRow[k] = blankValue;
                                            dtResult.Rows.Add(dtTempRow);
                                        }
                                dtTempRow = dtResult.NewRow();
                                for (int k = 0; k < dtResult.Columns.Count; ++k)
                                    dtTempRow[k] = mainRowHeaderValue;
                                iPrimary = iPrimary + 1;
                            }
                        }
                        else if (i == dr1.Length - 1) //if last row
                        {
                            // The final source row has no look-ahead, so its accumulated row is
                            // flushed unconditionally.
                            for (int j = 0; j < rowHeaders.Length; ++j)
                            {
                                dtTempRow[rowHeaders[j].Trim()] = dr1[i][rowHeaders[j].Trim()].ToString().Trim();
                                if (agregateRows.ToUpper().IndexOf(rowHeaders[j].Trim().ToUpper()) > -1)
                                    dtTempRow[rowHeaders[j].Trim()] = dsData.Compute(agregateRows, "[" + rowHeaders[j].Trim() + "]=" + _db.DBFormatString(dtTempRow[0].ToString().Trim())).ToString();
                            }
                            dtResult.Rows.Add(dtTempRow);
                            if (secondRowHeader.Length > 0 && blankSecondRowHeader.Length > 0 && dtSecond.Rows.Count > 0 && lastRow != mainRow)
                                foreach (DataRow dr6 in dtSecond.Rows)
                                    if (dtResult.Select(" [" + rowHeaders[0].Trim() + "]=" + _db.DBFormatString(mainRow.Trim()) + " AND " + secondRowHeader + "=" + _db.DBFormatString(dr6[blankSecondRowHeader].ToString().Trim())).Length == 0)
                                    {
                                        dtTempRow = dtResult.NewRow();
                                        dtTempRow[rowHeaders[0].Trim()] = mainRow.Trim();
                                        dtTempRow[secondRowHeader.Trim()] = dr6[blankSecondRowHeader].ToString().Trim();
                                        for (int k = 2; k < dtResult.Columns.Count; ++k)
                                            dtTempRow[k] = blankValue;
                                        dtResult.Rows.Add(dtTempRow);
                                    }
                        }
                    }
                }

            }
            // Cells never written, such as header-row cells outside the last row-header column or
            // data cells with no value, are DBNull. DBNull prints as "", so they are set to an
            // empty string here.
            for (int i = 0; i < dtResult.Rows.Count; ++i)
            {
                for (int j = 0; j < dtResult.Columns.Count; ++j)
                    if (dtResult.Rows[i][j].ToString().Trim() == "")
                        dtResult.Rows[i][j] = "";
            }
            return dtResult;
        }
        /// <summary>
        /// Same layout lookup and header rows as CreateDataTable, but read from the first table of
        /// dsData. Data rows are keyed only on the first row-header field, and there is no "&lt;"
        /// stripping and no dtSecond input. Consecutive sorted rows with the same first header
        /// merge into one output row, each writing its value under the column named by its
        /// column-header field; a later row for the same column overwrites. For example, (S1,Ca,5),
        /// (S1,Mg,2), (S2,Ca,7) give S1 with Ca=5 and Mg=2, and S2 with Ca=7.
        /// </summary>
        public DataTable CreateDataTableSingleRowHeader(DataSet dsData, string sp)
        {
            DataTable dtResult = new DataTable();

            string colHeaderSourceField = "";
            string sortRowsBy = "";
            string sortColumnsBy = "";
            string valueField = "";
            string agregate = "";
            string agregateRows = "";
            string[] mainHeaders = new string[0];
            string[] rowHeaders = new string[0];
            int iPrimary;
            string mainRow;
            string secondRow;
            string lastRow;
            DataColumn dc;

            foreach (DataRow dr in _db.DBDataset("SELECT * FROM tblReport_Summary WHERE fld_Code='" + _db.DBFormat(sp) + "'").Tables[0].Rows)
            {
                if (dr["fld_ColumnHeaderFields"].ToString().Trim().Length > 0)
                    mainHeaders = dr["fld_ColumnHeaderFields"].ToString().Trim().Replace(";", "|").Replace(",", "|").Split('|');
                if (dr["fld_RowHeaderFields"].ToString().Trim().Length > 0)
                    rowHeaders = dr["fld_RowHeaderFields"].ToString().Trim().Replace(";", "|").Replace(",", "|").Split('|');
                sortRowsBy = dr["fld_SortRows"].ToString().Trim();
                sortColumnsBy = dr["fld_SortColumns"].ToString().Trim();
                valueField = dr["fld_Value"].ToString().Trim();
                agregate = dr["fld_Agregate"].ToString().Trim();
                agregateRows = dr["fld_AgregateRows"].ToString().Trim();
            }
            if (mainHeaders.Length > 0 && rowHeaders.Length > 0 && sortRowsBy.Length > 0 && sortColumnsBy.Length > 0)
            {
                colHeaderSourceField = mainHeaders[0].Trim();
                dtResult = new DataTable();
                iPrimary = 0;
                mainRow = "";
                lastRow = "";
                for (int i = 0; i < rowHeaders.Length; ++i)
                {
                    dc = new DataColumn();
                    dc.DataType = System.Type.GetType("System.String");
                    dc.ColumnName = rowHeaders[i].Trim();
                    dtResult.Columns.Add(dc);
                }
                for (int i = 1; i < mainHeaders.Length; ++i)
                {
                    DataRow drTemp = dtResult.NewRow();
                    drTemp[rowHeaders[rowHeaders.Length - 1].Trim()] = mainHeaders[i].Trim();
                    dtResult.Rows.Add(drTemp);
                }
                // Rows with an empty column-header value are filtered out here. Any row reaching
                // the later value loop must carry a column-header value that became a column, or
                // dr[secondRow] throws ArgumentException.
                DataRow[] dr1 = dsData.Tables[0].Select(" [" + mainHeaders[0].Trim() + "]> ''", sortColumnsBy);
                if (dr1.Length > 0)
                {
                    for (int i = 0; i < dr1.Length; ++i)
                    {
                        secondRow = dr1[i][colHeaderSourceField].ToString().Trim();
                        if (lastRow != secondRow)
                            if (!dtResult.Columns.Contains(secondRow))
                            {
                                dc = new DataColumn();
                                dc.DataType = System.Type.GetType("System.String");
                                dc.ColumnName = dr1[i][colHeaderSourceField].ToString().Trim();
                                dtResult.Columns.Add(dc);
                                for (int j = 1; j < mainHeaders.Length; ++j)
                                    if (agregate.ToUpper().IndexOf(mainHeaders[j].Trim().ToUpper()) > -1)
                                        dtResult.Rows[j - 1][dc.ColumnName] = dsData.Tables[0].Compute(agregate, "[" + colHeaderSourceField + "]=" + _db.DBFormatString(dc.ColumnName)).ToString();
                                    else
                                        dtResult.Rows[j - 1][dc.ColumnName] = dr1[i][mainHeaders[j].Trim()].ToString().Trim();
                            }
                        lastRow = secondRow;
                    }

                }

                dr1 = dsData.Tables[0].Select(" [" + rowHeaders[0].Trim() + "]> ''", sortRowsBy);
                DataRow dr = dtResult.NewRow();
                if (dr1.Length > 0)
                {
                    mainRow = dr1[0][rowHeaders[0].Trim()].ToString().Trim();
                    lastRow = mainRow;
                    for (int i = 0; i < dr1.Length; ++i)
                    {
                        secondRow = dr1[i][colHeaderSourceField].ToString().Trim();
                        dr[secondRow] = dr1[i][valueField].ToString().Trim();
                        // Here lastRow holds the current row's first header value and mainRow the
                        // next row's; a row is flushed only when they differ.
                        if (i < dr1.Length - 1)
                        {
                            lastRow = mainRow;
                            mainRow = dr1[i + 1][rowHeaders[0].Trim()].ToString().Trim();

                            if (mainRow != lastRow)
                            {
                                for (int j = 0; j < rowHeaders.Length; ++j)
                                {
                                    dr[rowHeaders[j].Trim()] = dr1[i][rowHeaders[j].Trim()].ToString().Trim();
                                    if (agregateRows.ToUpper().IndexOf(rowHeaders[j].Trim().ToUpper()) > -1)
                                        dr[rowHeaders[j].Trim()] = dsData.Tables[0].Compute(agregateRows, "[" + rowHeaders[j].Trim() + "]=" + _db.DBFormatString(dr[0].ToString().Trim())).ToString();
                                }
                                dtResult.Rows.Add(dr);
                                dr = dtResult.NewRow();
                                iPrimary = iPrimary + 1;
                            }
                        }
                        else if (i == dr1.Length - 1)
                        {
                            for (int j = 0; j < rowHeaders.Length; ++j)
                            {
                                dr[rowHeaders[j].Trim()] = dr1[i][rowHeaders[j].Trim()].ToString().Trim();
                                if (agregateRows.ToUpper().IndexOf(rowHeaders[j].Trim().ToUpper()) > -1)
                                    dr[rowHeaders[j].Trim()] = dsData.Tables[0].Compute(agregateRows, "[" + rowHeaders[j].Trim() + "]=" + _db.DBFormatString(dr[0].ToString().Trim())).ToString();
                            }
                            dtResult.Rows.Add(dr);

                        }
                    }

                }
            }
            for (int i = 0; i < dtResult.Rows.Count; ++i)
            {
                for (int j = 0; j < dtResult.Columns.Count; ++j)
                    if (dtResult.Rows[i][j].ToString().Trim() == "")
                        dtResult.Rows[i][j] = "";
            }
            return dtResult;
        }
        public DataTable SearchSamples(bool exact, string reportNo, string itemName, string other,string client, string contactName, string orderNo, bool searchByDate, DateTime dFrom, DateTime dTo, string labs)
        {
            DataTable result = new DataTable();
            string addition = "";
            // labs is a comma list of numeric ids, typically from GetLabList, and each id becomes
            // its own IN parameter.
            SqlParametersClass parameters = LabParameters(labs);
            string Sql = "SELECT DISTINCT " +
                                        "  RD.fld_Lab_Ref as [Report No],RD.fld_Item_Desc AS [Description],RD.fld_Request_date AS [Request Date],RD.fld_Due_Date AS [Due Date],RD.fld_Login_User AS [Logged By],L.fld_Name AS [Dept],RD.fld_Company as [Company],U.fld_First_Name AS [First Name],U.fld_Last_Name AS [Last Name],RD.fld_Item_ID AS [Item ID],RD.fld_Request_ID as [ID] " +
                                        " FROM " +
                                        " tblRequest_Detail RD,tblLab L, tblUser U WHERE " +
                                        " RD.fld_Requestor=U.fld_User_ID " +
                                        " AND RD.fld_Lab_ID=L.fld_ID AND RD.fld_Lab_ID IN(" + string.Join(",", parameters.ParamName) + ") AND (";
            // Each non-empty criterion adds a clause OR-ed inside the parentheses opened above.
            // The exact branch compares with "=", the other branch matches substrings with LIKE.
            // orderNo is applied only in the LIKE branch.
            if (exact)
            {
                if (reportNo != "")
                {
                    Sql += @"   (RD.fld_Lab_Ref = " + _db.DBFormatString(reportNo) + " OR RD.fld_Request_ID IN (SELECT fld_Request_ID FROM tblItem_Detail WHERE fld_Lab_NO=" + _db.DBFormatString(reportNo) + ")) ";
                    addition = @" OR ";
                }
                if (itemName != "")
                {
                    Sql += addition+ "  (RD.fld_Item_Desc=" + _db.DBFormatString(itemName.Trim()) + " OR RD.fld_Request_ID IN (SELECT fld_Request_ID FROM tblItem_Detail WHERE fld_Batch_Code=" + _db.DBFormatString(itemName.Trim()) + ")) ";
                    addition = @" OR ";
                }
                if (other != "")
                {
                    Sql += addition + "  (RD.fld_Item_Supplier=" + _db.DBFormatString(other.Trim()) + " OR RD.fld_Item_Supplier_ID=" + _db.DBFormatString(other.Trim()) + " OR RD.fld_Remark=" + _db.DBFormatString(other.Trim()) + ")";
                    addition = @" OR ";
                }
                if(client != "")
                {
                    Sql += addition + "  RD.fld_Company = " + _db.DBFormatString(client.Trim());
                    addition = " OR ";
                }
                if (contactName != "")
                {
                    // First or last name may match; both terms sit inside the open parenthesis, so
                    // this OR stays within the criteria group.
                    Sql += addition+ "U.fld_First_Name=" + _db.DBFormatString(contactName.Trim());
                    Sql += "   OR U.fld_Last_Name = " + _db.DBFormatString(contactName.Trim());
                    addition = " OR ";
                }
            }
            else
            {
                if (reportNo != "")
                {
                    Sql += " (RD.fld_Lab_Ref LIKE '%" + _db.DBFormat(reportNo) + @"%' OR RD.fld_Request_ID IN (SELECT fld_Request_ID FROM tblItem_Detail WHERE fld_Lab_NO LIKE '%" + _db.DBFormat(reportNo) + @"%'))";
                    addition = " OR ";
                }
                if (itemName != "")
                {
                    Sql += addition + "\t(RD.fld_Item_Desc LIKE '%" + _db.DBFormat(itemName.Trim()) + @"%' OR RD.fld_Request_ID IN (SELECT fld_Request_ID FROM tblItem_Detail WHERE fld_Batch_Code LIKE '%" + _db.DBFormat(itemName.Trim()) + @"%'))";
                    addition = " OR ";
                }
                if (other != "")
                {
                    Sql += addition + "  (RD.fld_Item_Supplier  LIKE '%" + _db.DBFormat(other.Trim()) + "%' OR RD.fld_Item_Supplier_ID  LIKE '%" + _db.DBFormat(other.Trim()) + "%' OR RD.fld_Remark  LIKE '%" + _db.DBFormat(other.Trim()) + "%')";
                    addition = " OR ";
                }
                if (client != "")
                {
                    Sql += addition + " RD.fld_Company LIKE '%" + _db.DBFormat(client.Trim()) + "%' ";
                    addition = " OR ";
                }
                if (orderNo != "")
                {
                    Sql += addition + " RD.fld_Container LIKE '%" + _db.DBFormat(orderNo.Trim()) + "%' ";
                    addition = " OR ";
                }
                if (contactName != "")
                {
                    Sql += addition + " U.fld_First_Name LIKE '%" + _db.DBFormat(contactName.Trim()) + "%'";
                    Sql += "   OR U.fld_Last_Name LIKE '%" + _db.DBFormat(contactName.Trim()) + "%'";
                    addition = " OR ";
                }
            }
            if (searchByDate)
            {
                // With earlier criteria the date range is AND-ed as a separate group, e.g. "AND
                // ((...) OR (...)) AND ( ... BETWEEN ... )". With none, the range becomes the
                // whole group, and setting addition then lets the query run.
                addition = addition.Length > 0 ? ") AND (" : "";
                Sql += addition + " RD.fld_Request_Date BETWEEN '" + string.Format("{0:MM/dd/yyyy}", dFrom) + "' AND '" + string.Format("{0:MM/dd/yyyy}", dTo) + "')";
                addition = "OR";
            }
            else
                Sql+=")";
            // When no criterion was given and searchByDate is false, nothing is queried and an
            // empty DataTable with no columns is returned.
            if (addition != "")
                result = _db.GetDataFile(false, Sql, parameters);
            return result;
        }
    }
}
