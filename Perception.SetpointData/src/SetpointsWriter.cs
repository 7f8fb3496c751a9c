/*
 * Serialises setpoints into the XML layout SetpointsReader reads back. A LogFile root is preceded
 * by Name and StartTimeUtc comments and holds one Log per setpoint. Each Log has a Valid
 * attribute, a Date_and_Time child, and one child per value, with an optional Name_Units sibling.
 * SaveToNSSFile builds a fresh document and passes it as a memory stream to the program workbench;
 * SetpointXMLFileWriter applies InitXMLDocument and WriteSetpoints to a file-backed document.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Perception.SetpointData.Interfaces;
using Perception.Common;
using System.IO;
using Perception.Core.Diagnostics;

namespace Perception.SetpointData
{
    public class SetpointsWriter
    {
        public static bool SaveToNSSFile(string fileName, string collectionName, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpointsCollection)
        {
			IProgram program = ProgramProvider.Program;
			// Without a current program there is no workbench to save into.
			if (program == null) { return false; }


			if (string.IsNullOrEmpty(fileName)) { return false; }
	
			Stream stream = null;
			try
			{
				XmlDocument logFile = CreateLogFile(collectionName, startTimeUtc);
				// False only for a null document; a null setpoint list throws and is reported by
				// the catch.
				if (!WriteSetpoints(logFile, setpointsCollection))
				{
					return false;
				}
				
				stream = new MemoryStream();
				logFile.Save(stream);
				// Stored under the default name, which the reader's MakeUnique turns into
				// ePowerSuite.
				if (string.IsNullOrEmpty(collectionName)) { collectionName = SetpointsReader.serSetpoints; }
				if (!program.Workbench.SaveData(fileName, SetpointsReader.serSetpoints, collectionName, stream))
				{
					return false;
                }
				return true;
			}
			catch (Exception exception)
            {
                DiagnosticsLogger.ReportException(exception);
                return false;
			}
			finally
			{
				// The memory stream is closed on every path, including failures.
				if (stream != null) { stream.Close(); }
			}
        }

		private static XmlDocument CreateLogFile(string collectionName, DateTime? startTimeUtc)
		{
			XmlDocument logFile = new XmlDocument();
			InitXMLDocument(logFile, collectionName, startTimeUtc);
			return logFile;
		}

		internal static void InitXMLDocument(XmlDocument logFile, string collectionName, DateTime? startTimeUtc)
		{
			if (logFile == null) { return; }

			// Insert root log element into settings document
			if (logFile.DocumentElement == null)
			{
				XmlNode logNode = logFile.CreateElement(SetpointsReader.LOGFILE);
				logFile.AppendChild(logNode);

				// Placed before the root because the reader scans only top-level nodes for these
				// comments.
				if (!string.IsNullOrEmpty(collectionName))
				{
					XmlComment xmlComment = logFile.CreateComment(SetpointsReader.NAME_COMMENT + " = " + collectionName);
					logFile.InsertBefore(xmlComment, logNode);
				}

				if (startTimeUtc.HasValue)
				{
					XmlComment xmlComment = logFile.CreateComment(SetpointsReader.DATE_COMMENT + " = " + XmlConvert.ToString(startTimeUtc.Value, XmlDateTimeSerializationMode.Utc));
					logFile.InsertBefore(xmlComment, logNode);
				}
			}

			// Insert first log item into log element
			if (logFile.DocumentElement.FirstChild == null)
			{
				XmlNode logEntryNode = logFile.CreateElement(SetpointsReader.LOGENTRY);
				logFile.DocumentElement.AppendChild(logEntryNode);
			}
		}

		internal static bool WriteSetpoints(XmlDocument setpointData, IReadOnlyList<ISetpoint> setpoints)
		{
			if (setpointData == null) { return false; }

			// Entries are appended after any existing ones; nothing in the document is replaced.
			foreach (ISetpoint timePoint in setpoints)
			{
				// Store timetag
				XmlNode logEntryNode = setpointData.CreateElement(SetpointsReader.LOGENTRY);

				XmlAttribute isValidAttribute = setpointData.CreateAttribute(SetpointsReader.VALID);
				if(isValidAttribute != null)
				{
					isValidAttribute.Value = XmlConvert.ToString(timePoint.IsValid);
					logEntryNode.Attributes.Append(isValidAttribute);
				}
				
				XmlNode timeNode = setpointData.CreateNode(XmlNodeType.Element, SetpointsReader.DATE_TIME, "");
				timeNode.InnerText = XmlConvert.ToString(timePoint.Time);
				logEntryNode.AppendChild(timeNode);

				// Get values
				IReadOnlyList<ISetpointSingleValue> values = timePoint.Values;
				foreach (ISetpointSingleValue value in values)
				{
					SetpointsWriter.CreateAndAddNode(setpointData, logEntryNode, value.Name, value.Value, value.Unit);
				}

				setpointData.DocumentElement.AppendChild(logEntryNode);
			}
			return true;
		}

		/// <summary>
		/// Names are XML-encoded, so "Speed 1" becomes "Speed_x0020_1", and the unit element uses
		/// the encoded name plus _Units, which is what the reader compares. Any failure is reported
		/// and returns null, leaving the entry without that value.
		/// </summary>
		internal static XmlNode CreateAndAddNode(XmlDocument document, XmlNode parentNode, string name, double value, string unit)
		{
			try
			{
				if (!String.IsNullOrEmpty(name)) { name = XmlConvert.EncodeName(name); }
				XmlNode tmpNode = document.CreateNode(XmlNodeType.Element, name, "");
				tmpNode.InnerText = XmlConvert.ToString(value);
				parentNode.AppendChild(tmpNode);

				if (!String.IsNullOrEmpty(unit))
				{
					XmlNode node = document.CreateNode(XmlNodeType.Element, name + SetpointsReader.UNITS, "");
					node.InnerText = unit;
					parentNode.AppendChild(node);
				}
				return tmpNode;
			}
			catch (Exception exception)
			{
				DiagnosticsLogger.ReportException(exception);
			}

			return null;
		}
    }
}
