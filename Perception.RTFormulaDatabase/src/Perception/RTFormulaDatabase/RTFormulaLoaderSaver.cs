/*
 * Loads and saves real-time formula definitions as tab-separated text, one line per formula,
 * grouped into sections that each begin with a "Mainframe ID:" line. On load, file, Excel or
 * stream input becomes one string, and ReadFormulasFromString splits it into one RTFormulasSet per
 * mainframe section; an optional header row can remap columns through the static _IndexArray.
 * LoadRTFormulasFromFormulaSet pairs each set with a formulas collection through RTFLinker, and
 * LoadFromFormulasFromList replaces that collection's formulas while keeping the block that ends
 * at the last locked formula. On save, SaveRTFormulasToString walks every collection of the
 * manager and writes the header once, then a mainframe line and the formula lines for each
 * collection. The static column map and locked expressions are shared across calls, so
 * RemoveExistingFormulas must run before RemoveLockedFormulas in each load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Xml;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.RTFormulaDatabase;
using Perception.Win32;


namespace Perception.RTFormulaDatabase
{
	/// <summary>
	/// Static helper with no instance state; every member works on the static fields below or on
	/// collections passed in or taken from RTFormulasManager.Instance.
	/// </summary>
	public class RTFormulaLoaderSaver
	{

		/// <summary>
		/// Prefix that starts each mainframe section; GetMainframeID returns the text after it as
		/// the mainframe name.
		/// </summary>
		internal const string MAINFRAME_ID = "Mainframe ID:";
		/// <summary>
		/// Used when an ID line has nothing after the prefix, or when formula lines come before any
		/// ID line.
		/// </summary>
		internal const string MAINFRAME_ID_UNKNOWN = "UNKNOWN";

		/// <summary>
		/// Written after every line on save; on load each of its two characters splits lines on its
		/// own, so CR-only and LF-only files also split.
		/// </summary>
		internal const string MAINFRAME_LINE_SEPARATOR = "\r\n";
		/// <summary>
		/// Column separator (tab) within a header or formula line.
		/// </summary>
		internal const char SEPARATOR = '\x9';

        /// <summary>
        /// Column positions in the default layout, also used as slots in _IndexArray to find each
        /// field's real column when a header row remaps them.
        /// </summary>
        private const int IDX_LINENR = 0;
		private const int IDX_NAME = 1;
		private const int IDX_FORMULA = 2;
		private const int IDX_UNITS = 3;
		private const int IDX_STORAGE_ENABLED = 4;
		private const int IDX_PRIMARYCOLOR = 5;
		private const int IDX_RANGE_MULTIPLIER = 6;
		private const int IDX_RANGE_OFFSET = 7;
		private const int IDX_NUMBER_FORMATTING = 8;
		/// <summary>
		/// Count of basic columns (9); when the flag is 0 only these columns are written, and the
		/// publishing columns start at this index.
		/// </summary>
		private const int IDX_TOTAL_NUMBER_OF_FORMULA_FIELDS = 9;

        /// <summary>
        /// Publishing columns follow the basic ones: 9 through 16.
        /// </summary>
        private const int IDX_PUBLISH_TO_ETHERCAT = IDX_TOTAL_NUMBER_OF_FORMULA_FIELDS;
		private const int IDX_ETHERCAT_OBJECTID = IDX_PUBLISH_TO_ETHERCAT + 1;
		private const int IDX_PUBLISH_TO_CAN = IDX_ETHERCAT_OBJECTID + 1;
		private const int IDX_CAN_MESSAGE_ID = IDX_PUBLISH_TO_CAN + 1;
		private const int IDX_CAN_MESSAGE_START_BIT = IDX_CAN_MESSAGE_ID + 1;
        private const int IDX_PUBLISH_TO_GENDAQAPI = IDX_CAN_MESSAGE_START_BIT + 1;
        private const int IDX_FIELDBUSNAME = IDX_PUBLISH_TO_GENDAQAPI + 1;
        private const int IDX_PUBLISH_TO_XCP_ON_ETH = IDX_FIELDBUSNAME + 1;

        /// <summary>
        /// Evaluates to 17 (9 basic plus 8 publishing columns), the length of a full line and of
        /// _IndexArray.
        /// </summary>
        private const int IDX_TOTAL_NUMBER_OF_ALL_FIELDS = IDX_PUBLISH_TO_XCP_ON_ETH + 1;
		private const int IDX_TOTAL_NUMBER_OF_EXTRA_FIELDS = 5;

        // Use this tag to decide what to write out to file
		internal const string TAG_LINE_NUMBER = "Line#";
        internal const string TAG_NAME = "Name";
        internal const string TAG_FORMULA = "Expression";
        internal const string TAG_UNITS = "Unit";
        internal const string TAG_STORAGE_ENABLED = "Storage";
        internal const string TAG_PRIMARYCOLOR = "Color";
        internal const string TAG_RANGEMULTIPLIER = "Display range scaling factor";
        internal const string TAG_RANGEOFFSET = "Display range offset";
        internal const string TAG_NUMBER_FORMATTING = "Number formatting";
        internal const string TAG_PUBLISH_ETHERCAT = "Publish to EtherCAT";
        internal const string TAG_ETHERCAT_OBJECTID = "EtherCAT Publish Index";
        internal const string TAG_PUBLISH_TO_CAN = "Publish to CAN";
        internal const string TAG_CAN_MESSAGE_ID = "CAN Message ID";
		internal const string TAG_CAN_MESSAGE_STARTBIT = "CAN Message Byte Range";
		internal const string TAG_PUBLISH_TO_GENDAQAPI = "Publish to GENDAQAPI";
        internal const string TAG_FIELDBUSNAME = "Fieldbus Name";
        internal const string TAG_PUBLISH_TO_XCP_ON_ETH = "Publish to XCP on Ethernet";

        internal const string TAG_RESULT_TYPE = "Result type";
        internal const string TAG_LATENCY = "Latency";
        internal const string TAG_LOAD_LOCATION = "Load/deployment location";
        internal const string TAG_STORAGE_LOAD = "Synchronous storage load";
        internal const string TAG_FIELDBUS = "Fieldbus name";

        internal const string XPATH_PREFIX = "//";

        /// <summary>
        /// States of RemoveLockedFormulas as it scans incoming lines for the locked block.
        /// </summary>
        private enum enumCopyState
		{
			BeforeFirstLockedFound = 0,
			FirstLockedFound = 1,
			AfterLastLockedFound = 2
		}

        // Pointers into the index array
 		private static int[] _IndexArray = new int[IDX_TOTAL_NUMBER_OF_ALL_FIELDS];

		/// <summary>
		/// Set by RemoveExistingFormulas to the expressions of the first and last locked formulas
		/// of the target collection; empty means no locked formula, and RemoveLockedFormulas reads
		/// them to drop the matching incoming lines.
		/// </summary>
		private static string _firstLockedExpression = "";
		private static string _lastLockedExpression = "";

		/// <summary>
		/// Loads a file into the collections of the manager singleton; returns false with a message
		/// when the file is missing or parsing or linking fails.
		/// </summary>
		public static bool LoadRTFormulasFromFile(String rtfFileName, out String errorMsg)
		{
			errorMsg = string.Empty;
			if (!File.Exists(rtfFileName)) {
				errorMsg = "Can not find the file: " + rtfFileName;
				return false;
			}
			
			byte[] buf;
			// The whole file is read into memory so the parser gets a seekable stream, which
			// ReadFormulasFromStream needs because it rewinds to position 0.
			buf = File.ReadAllBytes(rtfFileName);
			RTFormulasManager manager = RTFormulasManager.Instance;
			using (MemoryStream fs = new MemoryStream(buf)) {
				return LoadRTFormulasFromStream(manager, fs, out errorMsg);
			}
		}

		/// <summary>
		///Read Formulas From ExcelFile (rtFormulaFileName)
		///</summary>
		public static bool LoadRTFormulasFromExcelFile(String rtfFileName, out String errorMsg)
		{
			errorMsg = string.Empty;
			if (!File.Exists(rtfFileName)) {
				errorMsg = "Can not find the file: " + rtfFileName;
				return false;
			}

			String strFormulas = null;
			// ExcelHelper turns the workbook into the same tab-separated text the file path reads.
			if (!ExcelHelper.ReadFormulasFromExcel(rtfFileName, out strFormulas, out errorMsg))
				return false;

			// skipFirstLine is true, so neither the header nor the mainframe ID lines become
			// formula lines.
			List<RTFormulasSet> rtFormulasSets = ReadFormulasFromString(strFormulas, out errorMsg,true);
			if (rtFormulasSets == null)
                return false;

			RTFormulasManager manager = RTFormulasManager.Instance;

            return LoadRTFormulasFromFormulaSet(manager, rtFormulasSets, out errorMsg);
        }

        /// <summary>
        /// Parses the stream and applies the result; the stream is closed afterwards because the
        /// reader that wraps it is disposed.
        /// </summary>
        public static bool LoadRTFormulasFromStream(RTFormulasManager manager, Stream formulaStream, out String errorMsg)
		{
			List<RTFormulasSet> rtFormulasSets = ReadFormulasFromStream(formulaStream, out errorMsg );
			if (rtFormulasSets == null)
				return false;

			return LoadRTFormulasFromFormulaSet(manager, rtFormulasSets, out errorMsg);
		}

		/// <summary>
		/// Pairs each parsed set with a collection and replaces its formulas.
		/// RTFLinker.CreateResultList fills linkResults, each linking a file ID (Original) to a
		/// target (Destination) with its collection. Sets without a matching link are skipped, and
		/// the result of each replacement is not checked, so this returns true once the manager
		/// holds any collections.
		/// </summary>
		internal static bool LoadRTFormulasFromFormulaSet(RTFormulasManager manager, List<RTFormulasSet> rtFormulasSets, out String errorMsg)
		{
			errorMsg = string.Empty;
			// Returns false with an empty message when there is nothing to load.
			if (rtFormulasSets == null || rtFormulasSets.Count < 1)
				return false;

			ReadOnlyCollection<RTFormulas> manaFormulasList = manager.GetFormulas();
			if (manaFormulasList == null) {
				errorMsg = "No formulas found";
				return false;
			}
			if (manaFormulasList.Count < 1) {
				errorMsg = "No formulas found";
				return false;
			}

            // db list info
			List<RTFormulasInfo> dbRtfFormulasList = new List<RTFormulasInfo>();
			// Wraps each existing collection as the linker's view of the targets.
			foreach (RTFormulas rtfFormulas in manaFormulasList) {
				RTFormulasInfo rtFormulasInfo = new RTFormulasInfo(rtfFormulas);
				dbRtfFormulasList.Add(rtFormulasInfo);
			}
            // text files list
			List<string> readFormulasID = new List<string>();
			for (int i = 0; i < rtFormulasSets.Count; i++) {
				readFormulasID.Add(rtFormulasSets[i].MainframeID);
			}

			List<RTFLinkInfo> linkResults = new List<RTFLinkInfo>();
			RTFLinker.CreateResultList(readFormulasID, dbRtfFormulasList, linkResults);

			for (int i = 0; i < rtFormulasSets.Count; i++) {
				string destID = String.Empty;
				string origID = rtFormulasSets[i].MainframeID;
				// The first link whose Original equals the set's mainframe ID decides the
				// destination; destID stays empty if none matches.
				for (int j = 0; j < linkResults.Count; j++) {
					if (linkResults[j].Original == origID) {
						destID = linkResults[j].Destination;
						break;
					}
				}
				// Looks up the collection for that destination; null means the set is not applied.
				RTFormulas rtFormulas = GetRTFormulas(linkResults, destID);
				if (rtFormulas != null) {
					LoadFromFormulasFromList(rtFormulas, rtFormulasSets[i].FormulaLines);
				}
			}
			return true;
		}

		/// <summary>
		/// Applies lines to the manager's first collection; the manager must hold at least one
		/// collection, since index 0 is read without a check.
		/// </summary>
		internal static bool LoadFromFormulasFromList(List<String> formulaLines)
		{
			RTFormulasManager manager = RTFormulasManager.Instance;
			ReadOnlyCollection<RTFormulas> formulas = manager.GetFormulas();
			RTFormulas rtFormulas = formulas[0];
			return LoadFromFormulasFromList(rtFormulas, formulaLines);
		}

		/// <summary>
		/// Replaces formulas in one collection. Collection indexing is one-based. Formulas up to
		/// the last locked one are kept, incoming lines matching the locked block are dropped, the
		/// collection is grown if needed, and the remaining lines fill the slots after the kept
		/// formulas in order. Any exception returns false; the finally block always re-enables
		/// events and ends the update.
		/// </summary>
		internal static bool LoadFromFormulasFromList(RTFormulas rtFormulas, List<String> formulaLines)
		{
			try
			{
				rtFormulas.StartFormulaUpdate();
				rtFormulas.SupressEvents(true);

				// Must run first: it records the locked expressions that RemoveLockedFormulas
				// matches against.
				int iExistingFormulasLeft = RemoveExistingFormulas(rtFormulas);

				formulaLines = RemoveLockedFormulas(formulaLines);

				// Slots after the kept formulas. Example: 10 formulas with the last locked at 4 →
				// 5..10 deleted, Count 4, kept 4, so 0 slots; 6 lines then need 6 more formulas.
				int iNumOfFormulasChange = rtFormulas.Count - iExistingFormulasLeft; //does not include the locked formulas
				if (iNumOfFormulasChange < formulaLines.Count)
				{
					// Called with position Count + 1 and the shortfall; in the example above,
					// Insert(5, 6).
					rtFormulas.Insert(rtFormulas.Count + 1, formulaLines.Count - iNumOfFormulasChange);
				}

				for (int i = 0; i < formulaLines.Count; i++)
				{
					// Line i goes to position kept + i + 1, e.g. positions 5..10 in the example.
					RTFormula rtFormula = rtFormulas[iExistingFormulasLeft + i + 1];
					SetFormulaByString(rtFormula, formulaLines[i]);
				}
			}
			catch 
			{
				return false;
			}
			finally
			{
				rtFormulas.SupressEvents(false);
				rtFormulas.EndFormulaUpdate(false);
			}

			return true;
		}

		/// <summary>
		/// Drops incoming lines from the first one containing the first locked expression through
		/// the first later one containing the last locked expression. Example: lines A, L1, X, L2,
		/// B, with the first expression in L1 and the last in L2 → A, B. Matching is by substring.
		/// If the first expression never appears, every line is kept; if the last never follows it,
		/// all lines after the first match are dropped. When no locked expression is recorded, the
		/// input list is returned as is.
		/// </summary>
		private static List<String> RemoveLockedFormulas(List<String> formulaLines)
		{
			if (string.IsNullOrEmpty(_firstLockedExpression) || string.IsNullOrEmpty(_lastLockedExpression))
				return formulaLines; //none locked

			List<String> cleanFormulas = new List<String>();
			enumCopyState copyState = enumCopyState.BeforeFirstLockedFound;
			for (int i = 0; i < formulaLines.Count; i++)
			{
				switch (copyState)
				{
					case enumCopyState.BeforeFirstLockedFound:
						// When one locked formula is both first and last, only that single line is
						// dropped before copying resumes.
						if (formulaLines[i].Contains(_firstLockedExpression))
							copyState = _firstLockedExpression == _lastLockedExpression ? enumCopyState.AfterLastLockedFound : enumCopyState.FirstLockedFound;
						else
							cleanFormulas.Add(formulaLines[i]);
						break;
					case enumCopyState.FirstLockedFound:
						if (formulaLines[i].Contains(_lastLockedExpression))
							copyState = enumCopyState.AfterLastLockedFound;
						break;
					case enumCopyState.AfterLastLockedFound:
						cleanFormulas.Add(formulaLines[i]);
						break;
				}
			}
			return cleanFormulas;
		}

		/// <summary>
		/// Scans from the front and from the back for locked formulas, records their expressions,
		/// and deletes only the formulas after the last locked one. Formulas before it, unlocked or
		/// not, stay. Returns the number kept: Count if the last formula is locked, the last locked
		/// position otherwise, and 0 after clearing everything when none is locked.
		/// </summary>
		private static int RemoveExistingFormulas(RTFormulas rtFormulas)
		{
			// Cleared on every call so expressions from an earlier load do not carry over.
			_firstLockedExpression = "";
			_lastLockedExpression = "";

			int iFirstRemovableFormula = -1; 
			int iLastRemovableFormula = -1; 
			for (int i = 1; i <= rtFormulas.Count; i++)
			{
				RTFormula rtFormula = rtFormulas[i];
				if (IsFormulaLocked(rtFormula))
				{
					iFirstRemovableFormula = i;
					_firstLockedExpression = rtFormula.Expression;
					break;
				}
			}
			for (int i = rtFormulas.Count; i > 0; i--)
			{
				RTFormula rtFormula = rtFormulas[i];
				if (IsFormulaLocked(rtFormula))
				{
					iLastRemovableFormula = i;
					_lastLockedExpression = rtFormula.Expression;
					break;
				}
			}

            //delete formulas after last removable index
            if (iLastRemovableFormula == rtFormulas.Count)
				return iLastRemovableFormula;
			if (iLastRemovableFormula >= 0)
			{
				// Example: Count 10, last locked 4 → Delete(5, 6) removes positions 5..10.
				rtFormulas.Delete(iLastRemovableFormula+1, rtFormulas.Count - iLastRemovableFormula);
				return iLastRemovableFormula;
			}
			rtFormulas.Clear();
			return 0;
		}

        /// <summary>
        /// A null formula is ignored; otherwise fields are filled from the text line using the
        /// current column map.
        /// </summary>
        internal static void SetFormulaByString(RTFormula formula, string textLine)
        {
            if (formula == null)
                return;

            DeserializeString2Formula(formula, textLine);

        }

        /// <summary>
        /// Returns the collection of the first link whose Destination equals the ID, or null.
        /// </summary>
        private static RTFormulas GetRTFormulas(List<RTFLinkInfo> linkResults, String mainframeID)
		{
			for (int i = 0; i < linkResults.Count; i++) {
				if (linkResults[i].Destination == mainframeID) {
					return linkResults[i].DestinationRtFormulas;
				}
			}
			return null;
		}

		/// <summary>
		///Read Formulas From Stream (formulaStream) 
		///</summary>
		internal static List<RTFormulasSet> ReadFormulasFromStream(Stream formulaStream, out String errorMsg )
		{
			formulaStream.Position = 0;
			errorMsg = string.Empty;

			using (StreamReader r = new StreamReader (formulaStream, true)) {
				String strFormulas = r.ReadToEnd();
				return ReadFormulasFromString(strFormulas, out errorMsg );
			}
		}

		/// <summary>
		///Read Formulas From String (strFormulas) 
		///</summary>
		internal static List<RTFormulasSet> ReadFormulasFromString(String strFormulas, out String errorMsg, bool skipFirstLine = true)
		{

			string csvfileHeader = "";


			if (string.IsNullOrEmpty(strFormulas)) {
				errorMsg = "No formulas found";
				return null;
			}

			// Resets the column map to the default layout so a header from an earlier parse does
			// not apply to this one.
			SetDefaultIndexes();
			List<RTFormulasSet> rtFormulasSets = new List<RTFormulasSet>();
			char[] separator = new char[] { MAINFRAME_LINE_SEPARATOR[0], MAINFRAME_LINE_SEPARATOR[1] };
			// Splitting "a\r\nb" gives "a", "", "b"; the empty entry is skipped below.
			String[] lineEof = strFormulas.Split(separator);
			int idx = -1;
			errorMsg = string.Empty;

			int count = 0;
			for (int i = 0; i < lineEof.Length; i++) {
				String line = lineEof[i];
				if (String.IsNullOrEmpty(line))
					continue;
				count++;

                // count counts only non-blank lines, so header detection applies to the first
                // non-blank line even after leading blank lines.
                if (count == 1)
                {
                    csvfileHeader = line;
                    if (line.StartsWith(TAG_LINE_NUMBER))
                    {
                        SetIndexArray(line);
                        continue;
                    }
                }

				if (line.StartsWith(MAINFRAME_ID)) {
                    string strMainframeID = GetMainframeID(line);
					if (string.IsNullOrEmpty(strMainframeID))
                        strMainframeID = MAINFRAME_ID_UNKNOWN;
                    RTFormulasSet rtFormulasSet = new RTFormulasSet(strMainframeID);
					rtFormulasSets.Add(rtFormulasSet);
					idx = rtFormulasSets.Count - 1;

					// With skipFirstLine false each set begins with the stored first line and its
					// own ID line before the formula lines.
					if (!skipFirstLine) {
						rtFormulasSets[idx].FormulaLines.Add(csvfileHeader);
						rtFormulasSets[idx].FormulaLines.Add(line);
					}
				}
				else {
					if (idx == -1) {
						RTFormulasSet rtFormulasSet = new RTFormulasSet(MAINFRAME_ID_UNKNOWN);
						rtFormulasSets.Add(rtFormulasSet);
						idx = rtFormulasSets.Count - 1;
					}
					if (idx > -1 && idx < rtFormulasSets.Count) {
						rtFormulasSets[idx].FormulaLines.Add(line);
					} 
				}
			}
			return rtFormulasSets;
		}


        /// <summary>
        /// Builds the header tag for each column index, in the same order
        /// SerializeFormula2StringHeaders writes them.
        /// </summary>
        private static string[] InitFieldsArray()
        {
            string[] Header = new string[IDX_TOTAL_NUMBER_OF_ALL_FIELDS];
            Header[IDX_LINENR]                      = TAG_LINE_NUMBER;
            Header[IDX_NAME]                        = TAG_NAME;
            Header[IDX_FORMULA]                     = TAG_FORMULA;
            Header[IDX_UNITS]                       = TAG_UNITS;
            Header[IDX_STORAGE_ENABLED]             = TAG_STORAGE_ENABLED;
            Header[IDX_PRIMARYCOLOR]                = TAG_PRIMARYCOLOR;
            Header[IDX_RANGE_MULTIPLIER]            = TAG_RANGEMULTIPLIER;
            Header[IDX_RANGE_OFFSET]                = TAG_RANGEOFFSET;
            Header[IDX_NUMBER_FORMATTING]           = TAG_NUMBER_FORMATTING;
            Header[IDX_PUBLISH_TO_ETHERCAT]         = TAG_PUBLISH_ETHERCAT;
            Header[IDX_ETHERCAT_OBJECTID]           = TAG_ETHERCAT_OBJECTID;
            Header[IDX_PUBLISH_TO_CAN]              = TAG_PUBLISH_TO_CAN;
            Header[IDX_CAN_MESSAGE_ID]              = TAG_CAN_MESSAGE_ID;
            Header[IDX_CAN_MESSAGE_START_BIT]       = TAG_CAN_MESSAGE_STARTBIT;
            Header[IDX_PUBLISH_TO_GENDAQAPI]        = TAG_PUBLISH_TO_GENDAQAPI;
            Header[IDX_FIELDBUSNAME]                = TAG_FIELDBUSNAME;
            Header[IDX_PUBLISH_TO_XCP_ON_ETH]       = TAG_PUBLISH_TO_XCP_ON_ETH;
            return Header;
        }

        /// <summary>
        /// Maps every field to its column in the header row. Example: "Line#\tExpression\tName"
        /// maps IDX_NAME to 2 and IDX_FORMULA to 1; fields whose tag is absent map to -1.
        /// </summary>
        private static void SetIndexArray(String headerLine)
        {
            string[] idxItems = headerLine.Split(new Char[] { RTFormulaLoaderSaver.SEPARATOR});

            string[] fieldsArray = InitFieldsArray();

            for (int i = 0; i < IDX_TOTAL_NUMBER_OF_ALL_FIELDS; i++)
            {
                _IndexArray[i] = GetIndex(idxItems, fieldsArray[i]);
            }
        }

        /// <summary>
        /// Case-insensitive ordinal match; returns the first matching column or -1.
        /// </summary>
        private static int GetIndex(string[] formulaFields, string fieldName)
        {
            for (int i = 0; i < formulaFields.Length; i++)
            {
                if (fieldName.Equals(formulaFields[i], StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Identity map: field i is read from column i, matching the layout the serializer writes.
        /// </summary>
        private static void SetDefaultIndexes ()
        {
            for (int i = 0; i < IDX_TOTAL_NUMBER_OF_ALL_FIELDS; i++)
            {
                _IndexArray[i] = i;
            }
            InitFieldsArray();
        }

		/// <summary>
		/// Returns the text after the prefix without trimming, e.g. "Mainframe ID:Rig1" → "Rig1"; a
		/// space after the colon would be kept. Empty when the prefix is missing.
		/// </summary>
		internal static String GetMainframeID(String line)
        {

            if (line.StartsWith(RTFormulaLoaderSaver.MAINFRAME_ID))
            {
                int pos = RTFormulaLoaderSaver.MAINFRAME_ID.Length;
                return line.Substring(pos);
            }

            return String.Empty;

	    }

        /// <summary>
        /// Deletes any existing file, builds the text in the loadable layout with a header, and
        /// hands it to ExcelHelper; a failed delete returns false with the exception message.
        /// </summary>
        public static bool SaveRTFormulasToExcelFile(String excelFileName, enumRTFormulasFlag rtFormulasFlag, out String errorMsg)
		{
			if (string.IsNullOrEmpty(excelFileName)) {
				errorMsg = "Error no file name has been entered";
				return false;
			}

			RTFormulasManager manager = RTFormulasManager.Instance;
			errorMsg = string.Empty;

			if (File.Exists(excelFileName)) {
				try {
					File.Delete(excelFileName);
				}
				catch (Exception e) {
					errorMsg = "Error deleting '" + excelFileName + "' : " + e.Message;
					return false;
				}
			}

			String strFormulas = null;

			if (SaveRTFormulasToString(manager, out strFormulas, rtFormulasFlag, out errorMsg, false)) 
			{
				return ExcelHelper.SaveFormulasToExcel(excelFileName, strFormulas, out errorMsg);
            }

			return false;		

		}

		/// <summary>
		///Save RTFormulasDatabase To File (rtfFileName)
		///</summary>
        public static bool SaveRTFormulasToFile(String rtfFileName, enumRTFormulasFlag rtFormulasFlag, out String errorMsg, bool forMathParser = false)
		{
			if (string.IsNullOrEmpty(rtfFileName)) {
				errorMsg = "Error no file name has been entered";
				return false;
			}

			RTFormulasManager manager = RTFormulasManager.Instance;
			errorMsg = string.Empty;

			if (File.Exists(rtfFileName)) {
				try {
					File.Delete(rtfFileName);
				}
				catch (Exception e) {
					errorMsg = "Error deleting '" + rtfFileName + "' : " + e.Message;
					return false;
				}
			}

			using (FileStream fileStream = File.Create(rtfFileName)) {
				return SaveRTFormulasToStream(manager, fileStream, rtFormulasFlag, out errorMsg, forMathParser);
			}
		}

        /// <summary>
        /// Writes the built text through a StreamWriter, whose disposal closes the stream; any
        /// exception becomes false with its message. Nothing is written when the text cannot be
        /// built.
        /// </summary>
        public static bool SaveRTFormulasToStream(RTFormulasManager manager, Stream fileStream, enumRTFormulasFlag rtFormulasFlag, out String errorMsg, bool forMathParser = false)
		{
			try {
				errorMsg = string.Empty;
				using (StreamWriter w = new StreamWriter(fileStream)) {
					String strFormulas = null;
					if (SaveRTFormulasToString(manager, out strFormulas, rtFormulasFlag, out errorMsg, forMathParser)) {
						w.Write(strFormulas);
						return true;
					}
				}
				return false;
			}
			catch (Exception e) {
				errorMsg = e.Message;
				return false;
			}
		}

        /// <summary>
        /// Concatenates the text of every non-empty collection of the manager. The header goes only
        /// before the first collection that produced text, and never in math-parser mode. Returns
        /// false only when no collection produced any text.
        /// </summary>
        public static bool SaveRTFormulasToString(RTFormulasManager manager, out String strFormulas, enumRTFormulasFlag rtFormulasFlag, out String errorMsg, bool forMathParser = false)
		{
			errorMsg = string.Empty;
			strFormulas = string.Empty;

			ReadOnlyCollection<RTFormulas> manaFormulasList = manager.GetFormulas();
			if (manaFormulasList == null) {
				errorMsg = "No Formulas found";
				return false;
			}
			if (manaFormulasList.Count < 1) {
				errorMsg = "No Formulas found";
				return false;
			}

            bool addHeader = true;
            if (forMathParser)
                addHeader = false;

            foreach (RTFormulas rtFormulas in manaFormulasList)
            {
                string buf;
                if (rtFormulas.Count > 0)
                {
                    // addHeader is cleared only after a success, so a failing collection does not
                    // consume the header.
                    if (rtFormulasSaveRTFormulasToString(rtFormulas, out buf, rtFormulasFlag, out errorMsg, addHeader, forMathParser))
                    {
                        addHeader = false;
                        strFormulas += buf;
                    }
                }
            }

            if (String.IsNullOrEmpty(strFormulas))
            {
                errorMsg = "No Formulas found";
                return false;
            }
            return true;
        }

		/// <summary>
		/// Builds one collection's text: an optional header row, then unless forMathParser a
		/// "Mainframe ID:" line with the parent's name, then one line per formula, which is the
		/// layout ReadFormulasFromString reads back. In math-parser mode formulas with empty names
		/// are left out.
		/// </summary>
		internal static bool rtFormulasSaveRTFormulasToString(RTFormulas rtFormulas, out String strFormulas, enumRTFormulasFlag rtFormulasFlag, out String errorMsg, bool addHeader, bool forMathParser)
		{
			errorMsg = string.Empty;
			strFormulas = string.Empty;

			ReadOnlyCollection<RTFormula> formulasList = rtFormulas.GetRTFormulas();
			if (formulasList.Count < 1) {
				errorMsg = "No Formulas found";
				return false;
			}

			if (addHeader && formulasList.Count > 0)
				strFormulas = Formula2StringHeaders(formulasList[0], rtFormulasFlag) + MAINFRAME_LINE_SEPARATOR;

			ReadOnlyCollection<RTFormula> plist = formulasList;
			if (plist != null) {
                if (!forMathParser)
                    strFormulas += RTFormulaLoaderSaver.MAINFRAME_ID + rtFormulas.Parent.Name + MAINFRAME_LINE_SEPARATOR;
				foreach (RTFormula formula in plist) {
					if(!forMathParser || formula.Name != "")
						strFormulas = strFormulas + Formula2String(formula, rtFormulasFlag, forMathParser) + MAINFRAME_LINE_SEPARATOR;
				}
			}
			return true;
		}


        /// <summary>
        /// Returns an empty string for a null formula, otherwise the line in the layout chosen by
        /// forMathParser.
        /// </summary>
        internal static string Formula2String(RTFormula formula, enumRTFormulasFlag rtFormulasFlag, bool forMathParser)
		{
			String formulaStr = string.Empty;
			if (formula == null)
				return formulaStr;

            if (forMathParser)
                return SerializeFormula2String_MathParser(formula, rtFormulasFlag);
            
            return SerializeFormula2String(formula, rtFormulasFlag);
        }

		internal static String Formula2StringHeaders(RTFormula formula, enumRTFormulasFlag rtFormulasFlag)
		{
			String formulaStr = string.Empty;
			if (formula == null)
				return formulaStr;
			return SerializeFormula2StringHeaders(formula, rtFormulasFlag);
		}

  		/// <summary>
  		/// Builds one line in the loadable layout. Flag 0 gives the 9 basic columns,
  		/// FormulasAndPublishing all 17, and any other flag 17 columns whose publishing cells stay
  		/// null and come out empty. Booleans and numbers go through XmlConvert, e.g. "true" and
  		/// "1.5"; colors through ColorTranslator.ToHtml as a name or "#RRGGBB".
  		/// </summary>
  		private static string SerializeFormula2String(RTFormula formula, enumRTFormulasFlag rtFormulasFlag)
		{
			try {
                int arrayLength = IDX_TOTAL_NUMBER_OF_ALL_FIELDS;
                if (rtFormulasFlag == 0)
                    arrayLength = IDX_TOTAL_NUMBER_OF_FORMULA_FIELDS;

                String[] Items = new String[arrayLength];
                Items[IDX_LINENR] = formula.LineNumber.ToString();
                Items[IDX_NAME] = formula.Name;
                Items[IDX_FORMULA] = formula.Expression;
                Items[IDX_UNITS] = formula.Units;
                Items[IDX_STORAGE_ENABLED] = XmlConvert.ToString(formula.StorageEnabled);
                Items[IDX_PRIMARYCOLOR] = ColorTranslator.ToHtml(formula.PrimaryColor);
                Items[IDX_RANGE_MULTIPLIER] = XmlConvert.ToString(formula.RangeMultiplier);
                Items[IDX_RANGE_OFFSET] = XmlConvert.ToString(formula.RangeOffset);
                Items[IDX_NUMBER_FORMATTING] = formula.NumberFormatting;

                if (rtFormulasFlag == enumRTFormulasFlag.FormulasAndPublishing)
                {
                    Items[IDX_PUBLISH_TO_ETHERCAT]   = XmlConvert.ToString(formula.PublishToEtherCAT);

                    String PublishIndex = String.Empty;
                    // Unset nullable values become empty cells, which DeserializeString2Formula
                    // reads back as "leave unchanged".
                    if (formula.EtherCATOneBasedObjectID.HasValue)
                        PublishIndex = XmlConvert.ToString(formula.EtherCATOneBasedObjectID.Value);
                    Items [IDX_PUBLISH_TO_CAN]                  = XmlConvert.ToString(formula.PublishToCAN);
                    Items[IDX_ETHERCAT_OBJECTID]                = PublishIndex;

                    String messageID = String.Empty;
                    if (formula.CANMessageID.HasValue)
                        messageID = XmlConvert.ToString(formula.CANMessageID.Value);
                    Items[IDX_CAN_MESSAGE_ID]                   = messageID;
                    String messageStartBit = String.Empty;
                    if (formula.CANMessageStartBit.HasValue)
                        messageStartBit = XmlConvert.ToString(formula.CANMessageStartBit.Value);
                    Items[IDX_CAN_MESSAGE_START_BIT]            = messageStartBit;

                    Items[IDX_PUBLISH_TO_GENDAQAPI]             = XmlConvert.ToString(formula.PublishToGENDAQAPI);

                    Items[IDX_FIELDBUSNAME]                     = formula.FieldBusName;

                    Items[IDX_PUBLISH_TO_XCP_ON_ETH]            = XmlConvert.ToString(formula.PublishToXCPonEthernet);

                }

                // Joins with tabs, e.g. "3\tSum\ta+b\t…"; null cells become empty because string
                // concatenation treats null as empty.
                String retString = Items[0];
				for (int i = 1; i < Items.Length; i++)
				{
					retString += SEPARATOR+Items[i];
				}
				return retString;
			}
			catch (Exception oEx) {
				// On failure the exception goes to the percLib32 assertion helper and an empty
				// string is returned; the caller still appends a line break, so that formula's
				// line is blank and skipped on load.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(oEx);
                return String.Empty;
			}
		}


        /// <summary>
        /// Fills a formula from one line, reading each field from the column _IndexArray maps it
        /// to. The line-number column is not read, since the target position decides where the line
        /// goes. Fields are assigned in order and the first parse error stops the rest silently, so
        /// earlier fields stay set. Missing publish flags reset to false, other missing fields keep
        /// their values, and empty ID cells leave the nullable values unchanged.
        /// </summary>
        private static void DeserializeString2Formula(RTFormula formula, string formulaAsText)
        {

            try
            {
                // Columns are separated by the tab character only; a line with no tab yields one
                // item.
                String[] Items = formulaAsText.Split(new Char[] { RTFormulaLoaderSaver.SEPARATOR});

                int MaxItems = Items.Length;

                if (MaxItems > _IndexArray[IDX_NAME])
                    formula.Name = Items[_IndexArray[IDX_NAME]];
                if (MaxItems > _IndexArray[IDX_FORMULA])
                    formula.Expression = Items[_IndexArray[IDX_FORMULA]];
                if (MaxItems > _IndexArray[IDX_UNITS])
                    formula.Units = Items[_IndexArray[IDX_UNITS]];
                if (MaxItems > _IndexArray[IDX_STORAGE_ENABLED])
                    formula.StorageEnabled = XmlConvert.ToBoolean(Items[_IndexArray[IDX_STORAGE_ENABLED]]);
                if (MaxItems > _IndexArray[IDX_PRIMARYCOLOR])
                    formula.PrimaryColor = ColorTranslator.FromHtml(Items[_IndexArray[IDX_PRIMARYCOLOR]]);
                if (MaxItems > _IndexArray[IDX_RANGE_MULTIPLIER])
                    formula.RangeMultiplier = XmlConvert.ToDouble(Items[_IndexArray[IDX_RANGE_MULTIPLIER]]);
                if (MaxItems > _IndexArray[IDX_RANGE_OFFSET])
                    formula.RangeOffset = XmlConvert.ToDouble(Items[_IndexArray[IDX_RANGE_OFFSET]]);
                if (MaxItems > _IndexArray[IDX_NUMBER_FORMATTING])
                    formula.NumberFormatting = Items[_IndexArray[IDX_NUMBER_FORMATTING]];
                if (MaxItems > _IndexArray[IDX_PUBLISH_TO_ETHERCAT])
                {
                    formula.PublishToEtherCAT = XmlConvert.ToBoolean(Items[_IndexArray[IDX_PUBLISH_TO_ETHERCAT]]);
                }
                else
                    formula.PublishToEtherCAT = false;

		        if (MaxItems > _IndexArray[IDX_ETHERCAT_OBJECTID] && !string.IsNullOrEmpty(Items[_IndexArray[IDX_ETHERCAT_OBJECTID]]) )
			        formula.EtherCATOneBasedObjectID = XmlConvert.ToInt32(Items[_IndexArray [IDX_ETHERCAT_OBJECTID]]);

		        if (MaxItems > _IndexArray[IDX_PUBLISH_TO_CAN])
			        formula.PublishToCAN = XmlConvert.ToBoolean(Items[_IndexArray[IDX_PUBLISH_TO_CAN]]);
                else
                    formula.PublishToCAN = false;

                if (MaxItems > _IndexArray[IDX_CAN_MESSAGE_ID] && !string.IsNullOrEmpty(Items[_IndexArray[IDX_CAN_MESSAGE_ID]]) )
			        formula.CANMessageID = XmlConvert.ToInt32(Items[_IndexArray[IDX_CAN_MESSAGE_ID]]);

				if (MaxItems > _IndexArray[IDX_CAN_MESSAGE_START_BIT] && !string.IsNullOrEmpty(Items[_IndexArray[IDX_CAN_MESSAGE_START_BIT]]))
					formula.CANMessageStartBit = XmlConvert.ToInt32(Items[_IndexArray[IDX_CAN_MESSAGE_START_BIT]]);

				if (MaxItems > _IndexArray[IDX_PUBLISH_TO_GENDAQAPI])
				{
					formula.PublishToGENDAQAPI = XmlConvert.ToBoolean(Items[_IndexArray[IDX_PUBLISH_TO_GENDAQAPI]]);
				}
				else
					formula.PublishToGENDAQAPI = false;


                if (MaxItems > _IndexArray[IDX_FIELDBUSNAME])
                    formula.FieldBusName = Items[_IndexArray[IDX_FIELDBUSNAME]];

                if (MaxItems > _IndexArray[IDX_PUBLISH_TO_XCP_ON_ETH])
                {
                    formula.PublishToXCPonEthernet = XmlConvert.ToBoolean(Items[_IndexArray[IDX_PUBLISH_TO_XCP_ON_ETH]]);
                }
                else
                    formula.PublishToXCPonEthernet = false;
            }
            catch
            {
            }
        }

		/// <summary>
		/// Builds the header row with the same column count rule as SerializeFormula2String, so
		/// header and data lines line up.
		/// </summary>
		private static string SerializeFormula2StringHeaders(RTFormula formula, enumRTFormulasFlag rtFormulasFlag)
		{
			try
			{
                int arrayLength = IDX_TOTAL_NUMBER_OF_ALL_FIELDS;
                if (rtFormulasFlag == 0)
                    arrayLength = IDX_TOTAL_NUMBER_OF_FORMULA_FIELDS;

                String[] Items = new String[arrayLength];
                Items[IDX_LINENR]                   = TAG_LINE_NUMBER;
                Items[IDX_NAME]                     = TAG_NAME;
                Items[IDX_FORMULA]                  = TAG_FORMULA;
                Items[IDX_UNITS]                    = TAG_UNITS;
                Items[IDX_STORAGE_ENABLED]          = TAG_STORAGE_ENABLED;
                Items[IDX_PRIMARYCOLOR]             = TAG_PRIMARYCOLOR;
                Items[IDX_RANGE_MULTIPLIER]         = TAG_RANGEMULTIPLIER;
                Items[IDX_RANGE_OFFSET]             = TAG_RANGEOFFSET;
                Items[IDX_NUMBER_FORMATTING]        = TAG_NUMBER_FORMATTING;

                if (rtFormulasFlag == enumRTFormulasFlag.FormulasAndPublishing)
                {
                    Items[IDX_PUBLISH_TO_ETHERCAT]  = TAG_PUBLISH_ETHERCAT;
                    Items[IDX_ETHERCAT_OBJECTID]    = TAG_ETHERCAT_OBJECTID;
                    Items[IDX_PUBLISH_TO_CAN]       = TAG_PUBLISH_TO_CAN;
                    Items[IDX_CAN_MESSAGE_ID]       = TAG_CAN_MESSAGE_ID;
                    Items[IDX_CAN_MESSAGE_START_BIT]= TAG_CAN_MESSAGE_STARTBIT;
                    Items[IDX_PUBLISH_TO_GENDAQAPI] = TAG_PUBLISH_TO_GENDAQAPI;
                    Items[IDX_FIELDBUSNAME]         = TAG_FIELDBUSNAME;
                    Items[IDX_PUBLISH_TO_XCP_ON_ETH]= TAG_PUBLISH_TO_XCP_ON_ETH;
                }
                 String retString = Items[0];
				for (int i = 1; i < Items.Length; i++)
				{
					retString += SEPARATOR + Items[i] ;
				}
				return retString;
			}
			catch (Exception oEx) {
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(  oEx);

                return String.Empty;

			}
		}


        /// <summary>
        /// Builds a line in a separate math-parser layout with 14 slots, from the line number
        /// through the fieldbus name, including result type, latency, resource usage and storage
        /// load. Slots 4..13 hold other fields than in the loadable layout, so this is not the
        /// layout the default column map reads.
        /// </summary>
        private static string SerializeFormula2String_MathParser (RTFormula formula, enumRTFormulasFlag rtFormulasFlag)
        {
            try
            {
                int arrayLength = IDX_PUBLISH_TO_GENDAQAPI;

                String[] Items = new String[arrayLength];
                Items[IDX_LINENR] = formula.LineNumber.ToString();
                Items[IDX_NAME] = formula.Name;
                Items[IDX_FORMULA] = formula.Expression;
                Items[IDX_UNITS] = formula.Units;
                Items[4] = RTFDBHelper.GetResultTypeString(formula.ResultType);
                Items[5] = XmlConvert.ToString(formula.StorageEnabled);
                Items[6] = formula.LatencyPenalty.ToString();
                Items[7] = ColorTranslator.ToHtml(formula.PrimaryColor);
                Items[8] = XmlConvert.ToString(formula.RangeMultiplier);
                Items[9] = XmlConvert.ToString(formula.RangeOffset);
                Items[10] = formula.TotalResourceUsage;
                Items[11] = formula.SyncStorageLoad.ToString();
                Items[12] = formula.NumberFormatting;
                Items[13] = formula.FieldBusName;

                // Output starts at the name, so the line number is left out and 13 columns are
                // written.
                string retString = Items[IDX_NAME];

                int idxStart = IDX_NAME + 1;

                for (int i = idxStart; i < Items.Length; i++)
                {
                    retString += SEPARATOR + Items[i];
                }
                return retString;
            }
            catch (Exception oEx)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(oEx);

                return String.Empty;

            }
        }

		/// <summary>
		/// A formula counts as locked only when neither its name nor its expression capability is
		/// Writeable or OptionalLocked; a null formula is not locked.
		/// </summary>
		private static bool IsFormulaLocked(RTFormula formula)
		{
			if (formula == null)
				return false;

	        Perception.ILO.Engine.Capabilities nameCaps = formula.GetCapabilities(RTFormulaCapabilities.RTFormulaCapabilities_Name);
	        if (nameCaps.SettingUsage == CtrlSettingUsage.Writeable || nameCaps.SettingUsage == CtrlSettingUsage.OptionalLocked)
		        return false;

            Perception.ILO.Engine.Capabilities expressionCaps = formula.GetCapabilities(RTFormulaCapabilities.RTFormulaCapabilities_Expression);
            if (expressionCaps.SettingUsage == CtrlSettingUsage.Writeable || expressionCaps.SettingUsage == CtrlSettingUsage.OptionalLocked)
                return false;

	        return true;
        }
	}
}
