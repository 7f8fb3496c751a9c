/*
 * Parses setpoint collections from workbench streams (NSS), from single XML files and from CSV
 * files. Both XML readers share ReadSetpoints, which takes the name and start time from top-level
 * comments and builds one Setpoint for each Log element that has a Date_and_Time child. The string
 * constants define the layout SetpointsWriter produces, so reader and writer must change together.
 * MakeUnique renames collections that share a name within one NSS file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;
using Perception.SetpointData.Interfaces;
using Perception.Common;
using Perception.Core.Diagnostics;

namespace Perception.SetpointData
{

    internal class SetpointsReader
    {
        internal static string NAME_COMMENT = "Name";
        internal static string DATE_COMMENT = "StartTimeUtc";
        internal static string STATE_COMMENT = "State";
        internal static string LOGFILE = "LogFile";
        internal static string LOGENTRY = "Log";
        internal static string DATE_TIME = "Date_and_Time";

		/// <summary>
		/// Suffix for the sibling element holding a value's unit, for example Speed followed by
		/// Speed_Units.
		/// </summary>
		internal static string UNITS = "_Units";
		/// <summary>
		/// Also the workbench data key and the default collection name when a file has no Name
		/// comment.
		/// </summary>
		internal static string serSetpoints = "Setpoints";
        internal static string VALID = "Valid";
        internal static bool ReadNSSFile(string fileName, out List<ISetpoints> setpoints)
		{
            setpoints = new List<ISetpoints>();
			IProgram program = ProgramProvider.Program;
			// Without a current program there is no workbench to load from.
			if (program == null) { return false; }

			try
			{
				if (!File.Exists(fileName))
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
			List<Stream> lsStreams = null;
            try
			{
				// LoadData supplies the streams stored under the Setpoints key; each one is parsed
				// on its own.
				if (!program.Workbench.LoadData(fileName, SetpointsReader.serSetpoints, out lsStreams))
				{
                    return false;
				}
				if (lsStreams == null)
                {
                    return false;
                }
				// Becomes true once any stream yields a collection; streams that are not valid XML
				// are reported and skipped.
				bool status = false;
                foreach (Stream stream in lsStreams)
				{
                    XmlDocument logFile = new XmlDocument();
                    try
                    {
                        logFile.Load(stream);
                    }
                    catch (XmlException exception)
                    {
                        DiagnosticsLogger.ReportException(exception);
                        continue;
                    }

                    ISetpoints setpointsCollection;

                    if(ReadSetpoints(logFile, out setpointsCollection))
                    {
                        // Names already taken by earlier streams get a numeric suffix; the cast
                        // holds because CreateSetpoints builds Setpoints instances.
                        string name = MakeUnique(setpointsCollection.Name, setpoints);
                        ((Setpoints)setpointsCollection).Name = name;
                        setpoints.Add(setpointsCollection);
                        status = true;
                    }
				}
                return status;
            }
            catch (Exception exception)
            {
                DiagnosticsLogger.ReportException(exception);
				return false;
			}
            finally
			{
				// Streams are closed on every exit, including early returns and exceptions.
				if (lsStreams != null)
				{
					foreach (Stream stream in lsStreams)
					{
						stream.Close();
					}
				}
            }

        }

        internal static string MakeUnique(string collectionName, IReadOnlyList<ISetpoints> setpoints)
        {
			// Replacement comes first, so the default name Setpoints becomes ePowerSuite and
			// MySetpoints becomes MyePowerSuite; collectionName must not be null.
			if (collectionName.Contains(serSetpoints)) { collectionName = collectionName.Replace(serSetpoints, "ePowerSuite"); }
			if (setpoints == null) { return collectionName; }

			bool isUnique = !ContainsCollectionName(collectionName, setpoints);
			if (isUnique) { return collectionName; }

			// The suffix is always built on the original name: if A and A_1 exist the result is
			// A_2, never A_1_1.
			int i = 1;
			string tmp = collectionName;
			while (!isUnique)
			{
				collectionName = String.Format("{0}_{1}", tmp, i++);
				isUnique = !ContainsCollectionName(collectionName, setpoints);
			}

			return collectionName;
		}

		private static bool ContainsCollectionName(string collectionName, IReadOnlyList<ISetpoints> setpoints)
		{
			if (setpoints == null) { return false; }

			foreach (ISetpoints setpointsCollection in setpoints)
			{
				// Ordinal, case-sensitive comparison.
				if (String.Equals(setpointsCollection.Name, collectionName)) { return true; }
			}
			return false;
		}

        internal static bool ReadXMLFile(string fileName, out List<ISetpoints> setpoints)
        {
			setpoints = new List<ISetpoints>();
			//Check that the filename is not a directory and that the file exists
			try
            {
                if (!File.Exists(fileName))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            XmlDocument logFile = new XmlDocument();
			try
			{
				// Load, parse and conversion errors are all reported and give false, with the list
				// left empty.
				logFile.Load(fileName);

                ISetpoints setpointsCollection;
                if (ReadSetpoints(logFile, out setpointsCollection))
                {
                    setpoints.Add(setpointsCollection);
                    return true;
                }
                return false;
            }
			catch (Exception exception)
            {
                DiagnosticsLogger.ReportException(exception);
                return false;
            }
        }

        internal static bool ReadCSVFile(string fileName, out List<ISetpoints> setpoints)
        {
			setpoints = new List<ISetpoints>();
			try
            {
                if (!File.Exists(fileName))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            string[] lines = null;
			// FileShare.ReadWrite allows reading while another process still has the file open for
			// writing.
			using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader reader = new StreamReader(fs))
                {
                    List<string> tmp = new List<string>();
                    while (!reader.EndOfStream)
                    {
                        tmp.Add(reader.ReadLine());
                    }
                    lines = tmp.ToArray();
                }
            }

            // An empty file or a header alone yields no collection.
            if (lines == null || lines.Length <= 1)
            {
                return false;
            }

            try
            {
                // Column 0 is the time; each later header is a value name with an optional unit in
                // parentheses.
                string header = lines[0];
                bool ok = true;

                List<Setpoint> serSetpoints = new List<Setpoint>();
                string[] headers = header.Split(',');

                for (int i = 1; i < lines.Length; i++)
                {
                    string line = lines[i];
                    if (string.IsNullOrEmpty(line))
                    {
                        continue;
                    }

                    string[] items = line.Split(',');
                    // Rows whose column count differs from the header are skipped; the collection
                    // is still added, but the method returns false.
                    if (headers.Length != items.Length)
                    {
                        ok = false;
                        continue;
                    }

                    // The time must parse in invariant culture; a failure jumps to the catch, and
                    // no collection is added for the file.
                    double time = double.Parse(items[0], CultureInfo.InvariantCulture);
                    Setpoint setpoint = SetpointsReader.CreateSetpoint(time);
                    for (int j = 1; j < items.Length; j++)
                    {
                        double value = double.NaN;
                        // A value cell that cannot be parsed becomes NaN instead of rejecting the
                        // row.
                        if (double.TryParse(items[j],
							NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
							NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent,
							CultureInfo.InvariantCulture,  out double val))
                        {
							value = val;
						}

						SplitText(headers[j], out string name, out string units);

						SetpointSingleValue singleValue = new SetpointSingleValue(name, value, units);
                        setpoint.AddValue(singleValue);
                    }
                    serSetpoints.Add(setpoint);
                }

                // CSV carries no name or start time, so a fixed name and a null start time are
                // used.
                string collectionName = "ePowerSuite";

				setpoints.Add(SetpointsReader.CreateSetpoints(collectionName, null, serSetpoints));

				return ok;
            }
            catch (Exception exception)
            {
                DiagnosticsLogger.ReportException(exception);
                return false;
            }
        }

		/// <summary>
		/// Matches parentheses from the end so nested ones stay in the unit: "Torque (N(m))" gives
		/// name "Torque" and unit "N(m)"; unbalanced text keeps the whole header as the name.
		/// </summary>
		private static void SplitText(string header, out string name, out string units)
		{
			name = header;
			units = string.Empty;
			if (string.IsNullOrEmpty(header)) { return; }
			// A header not ending in ')' is all name, with an empty unit.
			if (header[header.Length - 1] != ')') { return; }

			int open = 0;
			for (int i = header.Length - 1; i >= 0; i--)
			{
				char ch = header[i];

				if (ch == ')') { open++; }
				if (ch == '(') { open--; }

				// Checked after counting the current character, so open reaches zero exactly at
				// the '(' that matches the final ')'.
				if (open == 0)
				{
					name = header.Substring(0, i)?.Trim();
					units = header.Substring(i + 1, header.Length - i - 2);
					break;
				}
			}
		}

        private static bool ReadSetpoints(XmlDocument setpointData, out ISetpoints setpoints)
        {
            setpoints = null;
            if (setpointData == null)
            {
                return false;
            }
            try
            {
                string name = string.Empty; 
                DateTime? startTimeUtc = null;

                int programState = 0;

                List<Setpoint> serSetpoints = new List<Setpoint>();

                XmlElement documentElement = setpointData.DocumentElement;
                // Only nodes directly under the document are scanned; the writer places its header
                // comments there, before the root.
                foreach (XmlNode node in setpointData.ChildNodes)
                {
                    XmlComment comment = node as XmlComment;
                    if (comment != null)
                    {
                        string comText = comment.Value;
                        if (comText.StartsWith(NAME_COMMENT + " = "))
                        {
                            name = comText.Substring((NAME_COMMENT + " = ").Length);
                        }

                        if (comText.StartsWith(DATE_COMMENT + " = "))
                        {
                            string dateString = comText.Substring((DATE_COMMENT + " = ").Length);
                            if (!string.IsNullOrEmpty(dateString))
                            {
                                // Parsed as UTC; a malformed value throws and fails the whole
                                // read.
                                startTimeUtc = XmlConvert.ToDateTime(dateString, XmlDateTimeSerializationMode.Utc);
                            }
                        }

                        if (comText.StartsWith(STATE_COMMENT + " = "))
                        {
                            string state = comText.Substring((STATE_COMMENT + " = ").Length);
                            if (!string.IsNullOrEmpty(state))
                            {
                                programState = XmlConvert.ToInt32(state);
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(name))
                {
                    name = SetpointsReader.serSetpoints;
                }

                // Finds Log elements at any depth; the empty first Log from InitXMLDocument has no
                // Date_and_Time, so it is skipped below.
                XmlNodeList setpointitems = setpointData.GetElementsByTagName(LOGENTRY);
                if (setpointitems == null)
                {
                    return false;
                }
                foreach (XmlNode item in setpointitems)
                {
                    XmlNode element = item[DATE_TIME];
                    if (element != null)
                    {
                        //Full precision datetimes are reordered ( 01, 10, 11, 12, 2, 3, 4, 5, 6, 7, 8, 9 )  when user saves with ms-Excel.
                        string stringValue = System.Text.RegularExpressions.Regex.Replace(element.InnerText, @"[^0-9]", ".");

                        if(string.Compare(element.InnerText, stringValue) != 0 )
                        {
                            //Potential loss of precision. Reorder lost, resulting in incorrect calculation. Drop the fractional part to avoid losing data
                            string[] dateTimeParts = stringValue.Split(new char[] { '.' }, 2, StringSplitOptions.RemoveEmptyEntries);
                            if (dateTimeParts.Length > 1)
                            {
                                //re-Add the decimal point so that we dont lose the milliseconds
                                stringValue = dateTimeParts[0] + '.' + dateTimeParts[1];
                            }
                            else
                            {                                
                                stringValue = dateTimeParts[0];
                            }
                            


                        }

                        double setpointTime = XmlConvert.ToDouble(stringValue);
                        Setpoint setpoint = SetpointsReader.CreateSetpoint(setpointTime);
                        // Without a Valid attribute the setpoint keeps the default validity that
                        // Setpoint gives it.
                        XmlAttribute valid = item.Attributes[VALID];
                        if (valid != null)
                        {
                            ((ISetpoint)setpoint).IsValid = XmlConvert.ToBoolean(valid.Value);
                        }

                        XmlNodeList nodes = item.ChildNodes;
                        for (int i = 0; i < nodes.Count; i++)
                        {
                            XmlElement tmp = nodes[i] as XmlElement;
                            // Skips the time element itself and non-element nodes such as text or
                            // comments.
                            if (tmp == null || element == tmp) { continue; }
                            string valueName = tmp.Name;
							// Reverses XmlConvert.EncodeName from the writer, for example _x0020_
							// back to a space.
							if (!String.IsNullOrEmpty(valueName)) { valueName = XmlConvert.DecodeName(valueName); }
                            // A non-numeric value throws and fails the whole document.
                            double value = XmlConvert.ToDouble(tmp.InnerText);

                            // Looks ahead for the Name_Units sibling. With children Speed,
                            // Speed_Units, Load, Speed takes the unit and Load comes next; if the
                            // next node is not the unit, i is stepped back.
                            i++;
                            string units = string.Empty;
                            if (i < nodes.Count)
                            {
                                XmlNode unitsNode = nodes[i];
                                if (unitsNode.Name == tmp.Name + SetpointsReader.UNITS)
                                {
                                    units = unitsNode.InnerText;
                                }
                                else
                                {
                                    i--;
                                }
                            }

                            SetpointSingleValue singleValue = new SetpointSingleValue(valueName, value, units);
                            setpoint.AddValue(singleValue);
                        }

						// After loading, IsChecked is brought in line with IsValid.
						if (((ISetpoint)setpoint).IsChecked != ((ISetpoint)setpoint).IsValid) { ((ISetpoint)setpoint).IsChecked = ((ISetpoint)setpoint).IsValid; }
                        serSetpoints.Add(setpoint);
                    }
                }					

                setpoints = SetpointsReader.CreateSetpoints(name, startTimeUtc, serSetpoints);

				return true;
			}
            catch (Exception exception)
			{
	            DiagnosticsLogger.ReportException(exception);
                return false;
            }
        }

        private static Setpoint CreateSetpoint(double setpointTime)
        {
            return new Setpoint(setpointTime);
        }

        private static ISetpoints CreateSetpoints(string name, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints)
        {
            // The null parent means a collection read here belongs to no SetpointsCollection.
            return new Setpoints(null, name, startTimeUtc, setpoints);
        }
    }
}
