/*
 * Builds an in-memory result grid of samples against analyses. Initialize sets the filter and
 * layout fields and runs first. LoadResults queries result rows by batch, by date range or by a
 * caller-supplied criteria string, and CreateDataTable pivots them into dTable, exposed as
 * ResultData. A grid style starting with RESULTLAYOUT_TEST puts analyses in columns and samples in
 * rows; any other style swaps them. While pivoting, CreateDataTable records decimal rules,
 * detection limits and upper specs in hashtables and collects the column and row ids.
 * Load_Spec_Table then loads spec limits and sample statuses for those ids, and LoadDecimalRule
 * adds rules for related calculation inputs. Finally, instrument readings fill cells that still
 * hold no result.
 */
namespace Products.BusinessLogic
{

    using System;
    using System.Data;
    using System.Collections;
    using System.Text;
    using Products.DataLayer;


    public class csResult
    {

        private DatabaseAccessClass _db = new DatabaseAccessClass(true);
        /// <summary>
        /// The pivoted grid: a SampleID column holding each row's "name : id" label, optional
        /// header-detail columns, then one "name : id" column per distinct column key.
        /// </summary>
        private DataTable dTable;
        /// <summary>
        /// rowHeaderTable gets one row per grid data row, holding the label without its id;
        /// colHeaderTable gets one column per column key, named by LabNO or analysis code.
        /// </summary>
        private DataTable rowHeaderTable;
        private DataTable colHeaderTable;
        /// <summary>
        /// Filled by Load_Spec_Table: specTable holds limits, with SampleID 0 marking
        /// analysis-level defaults, and statusTable holds each listed sample's status.
        /// </summary>
        private DataTable specTable;
        private DataTable statusTable;
        /// <summary>
        /// Instrument readings passed to LoadResults; Add_Instrument_Results reads
        /// Sample_On_Result, Analysis_On_Result, Result, Analysis_Code and Upload from it.
        /// </summary>
        private DataTable InstrumentTable;
      

        string _includeTestInRecalculate = "";
        string _previousReason = "";
        string _sampleId = "";
        string _listOfCalcAnalysis = "";
        string _analysisId = "";
        /// <summary>
        /// Value every grid cell starts with; a cell still equal to it counts as empty, which is
        /// what lets an instrument reading fill it.
        /// </summary>
        string defaultresult = "";
        string _wrkFlder = "";
        string _clcFlder = "";
        string _existingCriteria = "";
        string _xlsFile = "";
        string _resultCriteria = "";
        private string ResultValue = "";
        private string UserName = "";
        private string _analysisList = "";
        private string _sampleList = "";
        /// <summary>
        /// Counts sample keys met in whichever pass handles samples: columns in the default layout,
        /// rows in the test layout. LoadResults resets it.
        /// </summary>
        private int _noOfSamples ;
        private string _gridStyle = "RESULTLAYOUT_TEST";
        private int _rownumber ;
        private int _columnNumber ;
        private string _sampleHeaderList = "";
        private string _analysisHeaderList = "";

        private bool Recalculate = false;
        private bool Edit_Completed_Result = true;
        private bool _editEnteredResults = true;
        private bool _useUpperSpec = false;
        private bool _newExcel = false;
        private bool _doNotRoundDetection = false;
        private bool _manualResultEntry = false;

        private string _displayBy = "BATCH";
        private string _currentBatch = "";
        private string _currentAnalysis = "";
        private DateTime _selectedStartDate = DateTime.Now;
        private DateTime _selectedEndDate = DateTime.Now;

        Hashtable _h = new Hashtable();
        /// <summary>
        /// _anlRule and _anlDetection are keyed by "analysisId|sampleId" and _anlUpperSpec by
        /// analysis id alone. LoadDecimalRule adds bare analysis-id keys to _anlRule, so that table
        /// mixes both forms. CreateDataTable recreates all three on each load.
        /// </summary>
        Hashtable _anlRule = new Hashtable();
        Hashtable _anlDetection = new Hashtable();
        Hashtable _anlUpperSpec = new Hashtable();
      
        csUtilities _util = new csUtilities();
        StringBuilder _sKey = new StringBuilder();


        public DataTable ResultData
        {
            get { return dTable; }
            set { dTable = value; }
        }

        /// <summary>
        /// Stores the settings LoadResults reads, so it must be called first; an empty displayBy
        /// falls back to BATCH, and user must not be null since it is trimmed.
        /// </summary>
        public void Initialize(string displayBy
              , string currentBatch
              , string currentAnalysis
              , string existingCriteria
              ,string gridStyle
              ,DateTime selectedStartDate
              ,DateTime selectedEndDate
              ,string user
              , string sampleHeaderList
              ,string analysisHeaderList
              )
        {
           
            _displayBy = displayBy.Length>0?displayBy:"BATCH";
            _currentBatch = currentBatch;
            _currentAnalysis = currentAnalysis;
            _existingCriteria = existingCriteria;
            _gridStyle = gridStyle;
            _selectedStartDate = selectedStartDate;
            _selectedEndDate = selectedEndDate;
            UserName = user.Trim();

            _sampleHeaderList = sampleHeaderList;
            _analysisHeaderList = analysisHeaderList;
        }


        /// <summary>
        /// iTable must be non-null, because its row count is read even when no readings are
        /// supplied.
        /// </summary>
        public void LoadResults(DataTable iTable)
        {

            _noOfSamples = 0;

            // CreateDataTable reads columns by position (2 Analysis, 3 Result, 5 Sample ID, 6
            // analysis name, 7 LabNO), so this select order must stay. The statement ends in AND
            // so the chosen criteria can be appended.
            string selectStatement = "SELECT DISTINCT ID.fld_Test_Date TestDate,RD.fld_Request_ID [Request ID],R.fld_Analysis_ID [Analysis],R.fld_Result [Result],R.fld_Result_Batch [QABatch],ID.fld_ItemDetail_ID [Sample ID],RTRIM(A.fld_Analysis_Name) fld_Analysis_Name ,ID.fld_Lab_NO LabNO,RD.fld_Item_Desc,[dbo].[GetAnalysisGroupBatchDetails](ID.fld_ItemDetail_ID,R.fld_Result_Batch,'SA') fld_Sample_ID,fld_Sequence,R.fld_Status,R.decimalRuleR AS decimalRule,R.fld_Detection_LimitR,A.fld_Analysis_Code,A.fld_Upper_Spec,ID.fld_Desc,RD.fld_Company,RD.fld_SpecialDesc,A.fld_Method,A.fld_Unit,RD.fld_Lab_Ref,ID.fld_Batch_code FROM tblRequest_Detail RD RIGHT JOIN tblItem_Detail ID ON RD.fld_Request_ID=ID.fld_Request_ID INNER JOIN  tblResult R ON ID.fld_ItemDetail_ID = R.fld_ItemDetail_ID INNER JOIN tblAnalysis A ON A.fld_Analysis_ID = R.fld_Analysis_ID WHERE ID.fld_Status> 0 AND R.fld_ReportableR='Y' AND ";
            #region forming condition

            // A current batch takes priority over existing criteria and the display mode.
            if (_currentBatch != "")
            {
                

                    _resultCriteria =
                            " R.fld_Result_Batch =" + _db.DBFormatString(_currentBatch);
 
            }

            else if (_existingCriteria == "")
            {
                if (_displayBy.ToUpper().Trim() == "BATCH")
                {

                    _resultCriteria =
                            " (R.fld_Result_Batch =" + _db.DBFormatString(_currentBatch.Trim()) +
                        " OR  R.fld_Analysis_Id IN (SELECT fld_AnalysisId FROM tblResultBatch RB WHERE RB.fld_SampleId=R.fld_ItemDetail_ID AND  fld_ResultBatch ="
                        + _db.DBFormatString(_currentBatch.Trim()) + "))";

                }
                else if (_displayBy.ToUpper().Trim() == "DATE")
                {

                    string analysisGroupCriteria = "";

                    if (_currentAnalysis.Length != 0 && _currentAnalysis.Trim() != "0") // 0 means all anallysis group
                    {
                        // A group code limits results to analyses related to that group.
                        analysisGroupCriteria =
                        " AND A.fld_Analysis_ID IN (SELECT DISTINCT AGR.fld_Analysis_ID FROM tblAnalysisGroup_Relation AGR INNER JOIN tblAnalysis_Group AG ON AG.fld_AnalysisGroup_ID=AGR.fld_AnalysisGroup_ID WHERE AG.fld_AnalysisGroup_Code=" +
                        _db.DBFormatString(_currentAnalysis) + ") ";
                    }


                    // Dates become month/day/year literals without time, and BETWEEN includes both
                    // ends.
                    string start_date = string.Format("{0:MM/dd/yyyy}", _selectedStartDate);
                    string end_date = string.Format("{0:MM/dd/yyyy}", _selectedEndDate);

                    _resultCriteria
                        = " ID.fld_Test_Date BETWEEN  '" + start_date
                        + "' AND '" + end_date + "' "
                        + analysisGroupCriteria;



                }



            }

            else _resultCriteria = _existingCriteria;
            #endregion

            selectStatement = selectStatement + _resultCriteria;

            DataSet resultData = _db.DBDataset(selectStatement);
            InstrumentTable = iTable;
       
            CreateDataTable(resultData, _gridStyle);

            // Readings are merged only after the grid exists, since they are written into its
            // cells.
            if (InstrumentTable.Rows.Count > 0)
                Add_Instrument_Results(_gridStyle);
          
        }


        /// <summary>
        /// Maps each reading's sample and analysis to row and column by layout, and writes it only
        /// into a matching cell still holding defaultresult, so database results are kept. An
        /// exception ends the merge, keeping values already written.
        /// </summary>
        private void Add_Instrument_Results(string gridStyle)
        {
            try
            {
                DataRow[] result; string sampleID; string analysisID; string res; string dispANal; string dispSample; int colI = 0;
                int rowI = 0;

                // Rows without an analysis code or not marked Y for upload are skipped.
                DataRow[] instrumentResults = InstrumentTable.Select("Analysis_Code<>'' AND Upload='Y'");

                foreach (DataRow dRow in instrumentResults)
                {

                    {

                        sampleID = dRow["Sample_On_Result"].ToString().Trim();
                        analysisID = dRow["Analysis_On_Result"].ToString().Trim();
                        res = dRow["Result"].ToString().Trim();


                        // Same layout roles as CreateDataTable: analyses as columns in the test
                        // layout, samples otherwise.
                        if (gridStyle.Trim().ToUpper().StartsWith("RESULTLAYOUT_TEST"))
                        {
                            dispANal = analysisID;
                            dispSample = sampleID;
                        }
                        else
                        {
                            dispANal = sampleID;
                            dispSample = analysisID;
                        }



                        result = dTable.Select(" [ID]='" + dispSample + "'", "[ID] Asc");

                        if (result.Length > 0)
                        {
                            rowI = 0;
                            // foreach gives no index, so rowI counts rows to reach the same row
                            // through dTable.Rows.
                            foreach (DataRow row in dTable.Rows)
                            {
                                if (row["ID"].ToString().Trim() == dispSample)
                                {
                                    if (dTable.Columns.Contains(dispANal))
                                    {
                                        colI = dTable.Columns[dispANal].Ordinal;

                                        if (dTable.Rows[rowI][dispANal].ToString().Trim() == defaultresult)
                                        {
                                            dTable.Rows[rowI][dispANal] = res;
                                        }

                                    }
                                }

                                rowI++;
                            }


                        }
                    }

                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Pivots the rows in two passes. The first, sorted by column key, adds a column whenever
        /// the key changes. The second, sorted by row key, merges consecutive rows with the same
        /// label into one grid row and puts each Result under its column, so equal keys must be
        /// adjacent in each sort order. Header-detail rows are added between the passes and so sit
        /// above the data rows.
        /// </summary>
        private DataTable CreateDataTable(DataSet dsData, string gridStyle)
        {
            bool _isRow = true;

            _anlDetection = new Hashtable();

            _anlRule = new Hashtable();
            _anlUpperSpec = new Hashtable();

            rowHeaderTable = new DataTable();
            colHeaderTable = new DataTable();
            dTable = new DataTable();

            StringBuilder _sampleIdList = new StringBuilder();

            // Defaults describe the sample layout: columns keyed by Sample ID and named by LabNO,
            // rows keyed by Analysis and named by analysis name.
            int columnIdOrdinal = 5;
            int columnNameOrdinal = 7;
            int rowIdOrdinal = 2;
            int rowNameOrdinal = 6;

            string rowHeader = "Analysis";

            string index = "";

            string workString = "LabNO";

            // Splitting an empty list yields one empty entry, so the Length > 1 checks only act
            // when a list contains a comma.
            string[] sampleHeaders = _sampleHeaderList.Split(',');

            string[] analysisHeaders = _analysisHeaderList.Split(',');


            if (gridStyle.Trim().ToUpper().StartsWith("RESULTLAYOUT_TEST"))
            {
                columnIdOrdinal = 2;
                columnNameOrdinal = 6;
                rowIdOrdinal = 5;
                rowNameOrdinal = 7;
                rowHeader = "Samples";
                workString = "fld_Analysis_Code";


                sampleHeaders = _analysisHeaderList.Split(',');

                analysisHeaders = _sampleHeaderList.Split(',');


            }

            dTable.Columns.Add("SampleID");

            rowHeaderTable.Columns.Add(rowHeader);

            string analysisName = "";

            DataRow[] result = dsData.Tables[0].Select(" [Sample ID]> 0", "[fld_Sample_ID] ASC,LabNO ASC");

            if (gridStyle.Trim().ToUpper().StartsWith("RESULTLAYOUT_TEST"))
            {
                _isRow = false;
                result = dsData.Tables[0].Select(" [Analysis]> 0", "[fld_Sequence],[fld_Analysis_Code] Asc");

            }


            if (result.Length > 0)
            {
                
                

                if (analysisHeaders.Length > 1)
              foreach (string s in analysisHeaders)
              {
                  dTable.Columns.Add(s.Trim());
              }

                for (int i = 0; i < result.Length; i++)
                {

                   index = result[i]["Analysis"].ToString().Trim() + "|" + result[i]["Sample ID"].ToString().Trim();

                   // The sample layout captures rule, detection limit and upper spec here; the
                   // test layout does so in the second pass. The null checks keep Hashtable.Add
                   // from throwing on repeated keys, so the first non-empty value wins.
                   if (rowHeader == "Analysis" && result[i]["DecimalRule"].ToString().Trim() != "" && _anlRule[index] == null)
                       _anlRule.Add(index, result[i]["DecimalRule"].ToString().Trim());

                   if (rowHeader == "Analysis" && result[i]["fld_Detection_LimitR"].ToString().Trim() != "" && _anlDetection[index] == null)
                    _anlDetection.Add(index, result[i]["fld_Detection_LimitR"].ToString().Trim());

                   if (rowHeader == "Analysis" && result[i]["fld_Upper_Spec"].ToString().Trim() != "" && _anlUpperSpec[result[i]["Analysis"].ToString().Trim()] == null)
                       _anlUpperSpec.Add(result[i]["Analysis"].ToString().Trim(), result[i]["fld_Upper_Spec"].ToString().Trim());

                   

                    // analysisName holds the previous row's key, so keys 345, 345, 346 give
                    // columns for 345 and 346 only.
                    if (analysisName != result[i][columnIdOrdinal].ToString())
                    {

                        // Names look like "L12 : 345"; the second pass rebuilds the same string to
                        // find the cell.
                        dTable.Columns.Add(
                              result[i][columnNameOrdinal].ToString().Trim() + " : "
                            + result[i][columnIdOrdinal].ToString().Trim());

                        colHeaderTable.Columns.Add(result[i][workString].ToString().Trim());


                        // Column ids go before a "|" that the second pass appends, followed by row
                        // ids.
                        _sampleIdList.Append(i > 0 ? "," + result[i][columnIdOrdinal].ToString() : result[i][columnIdOrdinal].ToString());

                        if (_isRow)
                            _noOfSamples++;
                    }

                    analysisName = result[i][columnIdOrdinal].ToString();
                }
            }

            if (sampleHeaders.Length > 1)
            {
                foreach (string s in sampleHeaders)
                {


                    if (s.Trim().Length > 0)
                    {
                        // One row per named header field: a column gets that field from the first
                        // data row whose workString value equals the column name, and stays empty
                        // otherwise.
                        DataRow headerRow = dTable.NewRow();

                        foreach (DataColumn dRow in dTable.Columns)
                        {

                            result = dsData.Tables[0].Select(
                               workString + "=" + _db.DBFormatString(dRow.ColumnName.Trim()));

                            if (result.Length > 0)
                                headerRow[dRow.ColumnName] = result[0][s].ToString().Trim();

                        }
                        dTable.Rows.Add(headerRow);

                    }

                    
                }
            }



            result = dsData.Tables[0].Select(" [Analysis]> 0", "[fld_Sequence],[fld_Analysis_Code] Asc");

            if (gridStyle.Trim().ToUpper().StartsWith("RESULTLAYOUT_TEST"))
            {
                _isRow = true;
                result = dsData.Tables[0].Select(" [Sample ID]> 0", "[fld_Sample_ID] ASC,LabNO ASC");
            }
            else _isRow = false;

            // Every cell starts as defaultresult, so pairs with no result remain recognisably
            // empty.
            DataRow toInsert = dTable.NewRow();

            DataRow rowHeaderRow = rowHeaderTable.NewRow();

            for (int i = 0; i < dTable.Columns.Count; i++)
                toInsert[i] = defaultresult;


            if (result.Length > 0)
            {
                // analysisName is the current row's label and newHeader1 the previous one; the
                // first id is appended here and again when its group closes, which only repeats a
                // value in the id list.
                analysisName = result[0][rowNameOrdinal].ToString().Trim() + " : " + result[0][rowIdOrdinal].ToString().Trim();

                string newHeader1 = analysisName;
                _sampleIdList.Append("|" + newHeader1.Substring(newHeader1.LastIndexOf(":") + 1).Trim());

                for (int i = 0; i < result.Length; i++)
                {

                    index = result[i]["Analysis"].ToString().Trim() + "|" + result[i]["Sample ID"].ToString().Trim();

                    if (rowHeader == "Samples" && result[i]["DecimalRule"].ToString().Trim() != "" && _anlRule[index] == null)
                        _anlRule.Add(index, result[i]["DecimalRule"].ToString().Trim());

                    if (rowHeader=="Samples" && result[i]["fld_Detection_LimitR"].ToString().Trim() != "" && _anlDetection[index] == null)
                        _anlDetection.Add(index, result[i]["fld_Detection_LimitR"].ToString().Trim());

                    if (rowHeader == "Samples" && result[i]["fld_Upper_Spec"].ToString().Trim() != "" && _anlUpperSpec[result[i]["Analysis"].ToString().Trim()] == null)
                          _anlUpperSpec.Add(result[i]["Analysis"].ToString().Trim(), result[i]["fld_Upper_Spec"].ToString().Trim());


                    

                    if (analysisName == newHeader1)
                    {
                        string newHeader = result[i][columnNameOrdinal].ToString().Trim() +
                                                 " : " +
                                                 result[i][columnIdOrdinal].ToString().Trim();

                        toInsert[newHeader] = result[i][3].ToString();

                    }
                    else
                    {

                        // Label changed: the open row gets header-detail values from the current
                        // result row and its SampleID label, is added to dTable and
                        // rowHeaderTable, and a fresh row starts with this result.
                        if (analysisHeaders.Length > 1)
                            foreach (string s in analysisHeaders)
                            {
                                toInsert[s.Trim()] = result[i][s.Trim()].ToString().Trim();

                            }

                        toInsert["SampleID"] = newHeader1;
                      
                        dTable.Rows.Add(toInsert);
                        toInsert = dTable.NewRow();

                        _sampleIdList.Append("," + newHeader1.Substring(newHeader1.LastIndexOf(":") + 1).Trim());

                        rowHeaderRow[rowHeader] = newHeader1.Substring(0, newHeader1.LastIndexOf(":")).Trim();

                        rowHeaderTable.Rows.Add(rowHeaderRow);

                        rowHeaderRow = rowHeaderTable.NewRow();

                        for (int j = 0; j < dTable.Columns.Count; j++)
                            toInsert[j] = defaultresult;

                        string newHeader = result[i][columnNameOrdinal].ToString().Trim() +
                                                   " : " +
                                                   result[i][columnIdOrdinal].ToString().Trim();

                        toInsert[newHeader] = result[i][3].ToString();


                        if (_isRow)
                            _noOfSamples++;
                    }

                    // Look ahead one row so the next iteration can compare labels.
                    if (i < result.Length - 1)
                    {
                        newHeader1 = analysisName;

                        analysisName = result[i + 1][rowNameOrdinal].ToString().Trim() +
                                                 " : " +
                                                 result[i + 1][rowIdOrdinal].ToString().Trim();
                    }
                    else if (i == result.Length - 1)
                    {
                        // On the last row the open grid row is always added, whether it continued
                        // a label or started one.
                        if (analysisHeaders.Length > 1)
                            foreach (string s in analysisHeaders)
                            {
                                toInsert[s.Trim()] = result[i][s.Trim()].ToString().Trim();

                            }

                        toInsert["SampleID"] = analysisName;

                 
                        dTable.Rows.Add(toInsert);
                        _sampleIdList.Append("," + analysisName.Substring(analysisName.LastIndexOf(":") + 1).Trim());

                        rowHeaderRow[rowHeader] = analysisName.Substring(0, analysisName.LastIndexOf(":"));

                        rowHeaderTable.Rows.Add(rowHeaderRow);
                        if (_isRow)
                            _noOfSamples++;

                    }
                }


                // Example, sample layout: columns 345,346 and rows 12,13 give "345,346|12,12,13";
                // the part after "|" is the analysis list and the part before it the sample list,
                // swapped in the test layout.
                int posit = _sampleIdList.ToString().IndexOf("|");



                if (gridStyle.Trim().ToUpper().StartsWith("RESULTLAYOUT_TEST"))
                    Load_Spec_Table(_sampleIdList.ToString().Substring(0, posit), _sampleIdList.ToString().Substring(posit + 1, _sampleIdList.ToString().Length - (posit + 1)));

                    
                else Load_Spec_Table(_sampleIdList.ToString().Substring(posit + 1, _sampleIdList.ToString().Length - (posit + 1)), _sampleIdList.ToString().Substring(0, posit));
            }
            return dTable;
        }

        /// <summary>
        /// Both lists go straight into IN clauses as comma-separated ids, and any failure leaves
        /// specTable and statusTable as the empty tables created first.
        /// </summary>
        private void Load_Spec_Table(string Analysislist, string sampleList)
        {
            try
            {
                specTable = new DataTable();
                statusTable = new DataTable();


                _sampleList = sampleList;
                _analysisList = Analysislist;

                string selectStatement =
                  "SELECT R.fld_Analysis_ID AS AnalysisID,R.fld_ItemDetail_ID AS SampleID, fld_Lower_Spec,fld_Lower_warning,fld_Compare,fld_Upper_Warning,fld_Upper_Spec FROM ";
                selectStatement =
                      selectStatement
                    + " tblResult_Spec RS, tblResult R WHERE RS.fld_Result_ID= R.fld_Result_ID AND R.fld_Analysis_ID IN("
                    + Analysislist
                    + ") AND R.fld_ItemDetail_ID IN ("
                    + sampleList
                    + ")";


                selectStatement =
                    selectStatement
                   + " UNION SELECT fld_Analysis_ID AS AnalysisID,0 AS SampleID,fld_Lower_Spec,fld_Lower_warning,fld_Compare,fld_Upper_Warning,fld_Upper_Spec FROM tblAnalysis";


                selectStatement =
                    selectStatement
                    + " WHERE fld_Analysis_ID IN ("
                        + Analysislist + ")";

                specTable = _db.DBDataset(selectStatement).Tables[0];

                selectStatement =
                 "SELECT DISTINCT fld_ItemDetail_ID AS SampleID,fld_Status AS Status FROM tblItem_Detail WHERE fld_ItemDetail_ID IN ("
                 + sampleList + ")";

                statusTable = _db.DBDataset(selectStatement).Tables[0];

                LoadDecimalRule(Analysislist);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Finds analyses whose RESULT values feed calculations involving any listed analysis, and
        /// adds their non-empty rules to _anlRule under the bare analysis id where no entry exists.
        /// It runs after CreateDataTable has filled the pair keys.
        /// </summary>
        private void LoadDecimalRule(string Analysislist)
        {
            try
            {
                string sql = "Select fld_Analysis_ID,DecimalRule FROM tblAnalysis WHERE fld_Analysis_ID IN ";
                sql +=
                    "(SELECT fld_Analysis_ID from tblCalc_Detail WHERE fld_Calc_ID IN(SELECT fld_Calc_ID ";
                sql +=
                    "FROM tblCalc_Detail WHERE fld_Analysis_ID IN ("
                + Analysislist + ")) AND fld_Value_Type='RESULT')";

                sql +=
                  " UNION Select fld_Analysis_ID,DecimalRule FROM tblAnalysis WHERE fld_Analysis_ID IN ";
                sql += " (Select fld_Analysis_ID FROM tblAnalysis WHERE fld_Analysis_ID IN ";
                sql +=
                    "(SELECT fld_Analysis_ID from tblCalc_Detail WHERE fld_Calc_ID IN(SELECT fld_Calc_ID ";
                sql +=
                    "FROM tblCalc_Detail WHERE fld_Analysis_ID IN ("
                + Analysislist + ")) AND fld_Value_Type='RESULT'))";

                DataSet dsCalcRT = _db.DBDataset(sql);

                foreach (DataRow row in dsCalcRT.Tables[0].Rows)
                    if (_anlRule[row["fld_Analysis_ID"].ToString().Trim()] == null && row["DecimalRule"].ToString().Trim() != "")
                        _anlRule.Add(row["fld_Analysis_ID"].ToString().Trim(), row["DecimalRule"].ToString().Trim());

            }
            catch (Exception) { }
        }


      
    }
}
