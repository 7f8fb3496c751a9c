/*
 * Imports a CAN database text file into the sensor tree. It first checks the root group, that the
 * file exists and that it has a VERSION line. It then creates a group named after the file and
 * reads the file twice more: once to collect SIG_VALTYPE_ lines, later used to mark float signals,
 * and once to turn each BO_ line into a message subgroup and each following SG_ line into a
 * CANSensor in that subgroup. Sensors are registered with Save_Delay set, which is cleared only
 * after all lines are parsed. The layout of the last multiplexer signal seen is copied into a
 * message's multiplexed signals when the next BO_ line or the end of the file is reached.
 */
using PerceptionCommon;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;


namespace Perception.SensorManagement
{
    #region Class CanImportDataManager

    /// <summary>
    /// CanImportDataManager
    /// import can file to perception software
    /// </summary>
    internal class CanImportDataManager
    {
        #region Constants

        /// <summary>
        /// Bit 31 of a message ID marks an extended-frame ID, and the 29 low bits kept by
        /// CAN_MESSAGE_ID_MASK are the identifier itself, so 0x80000123 reads as extended ID 0x123.
        /// </summary>
        const long CAN_EXTENDED_FRAME_FORMAT_BIT = 0x80000000;
        const long CAN_MESSAGE_ID_MASK = 0x1FFFFFFF;

        #endregion

        #region PrivateFields
        /// <summary>
        /// Creates and registers every imported sensor in AddNewSensor.
        /// </summary>
        private ISensorManager _sensorManager = null;
        private ISensorDatabase _sensorDatabase = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Stores both dependencies as given; the sensor manager is first used when an SG_ line is
        /// imported.
        /// </summary>
        internal CanImportDataManager(ISensorManager sensorManager, ISensorDatabase sensorDatabase)
        {
            this._sensorManager = sensorManager;
            this._sensorDatabase = sensorDatabase;
        }


        #endregion

        #region ImportFunctions

        /// <summary>
        /// Import all from CAN file
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="rootGroup"></param>
        /// <param name="useCompoundNames"></param>
        internal void ImportCANDatabase(string filename, ISensorGroup rootGroup, bool useCompoundNames)
        {
            // All three checks run before any group is created, so a rejected file leaves the tree
            // untouched.
            if (rootGroup == null)
                throw new ArgumentNullException("rootGroup");

            if (!File.Exists(filename))
                throw new FileNotFoundException(string.Format("The file {0} was not found.", filename));


            if (!IsValidCANFileFormat(filename))
                throw new Exception(string.Format("Error importing can database {0}: Incorrect data format.", filename));

            ISensorGroup canDatabaseGroup = null;

            // Created before parsing, so if a later step throws, this group and any sensors
            // already added stay in the tree; the catch below only rethrows.
            canDatabaseGroup = CreateCANDatabaseGroup(filename, rootGroup);

            try
            {
                // Read in a pass of its own, so SIG_VALTYPE_ entries anywhere in the file, even
                // after the signals they describe, are available when each SG_ line is processed.
                List<CANSigValType> sigValTypes = ReadCANSigValTypes(filename);
                List<ISensorGroup> allImportedCategories;
                List<CANSensor> allImportedSensors;

                ReadCANMessagesAndSignals(filename, sigValTypes, canDatabaseGroup, useCompoundNames, out allImportedCategories, out allImportedSensors);

                // Save_Delay, set true in AddNewSensor, is cleared only after the whole file
                // parsed without an exception; a throw leaves it set on the sensors already added.
                if (allImportedSensors != null)
                    foreach (CANSensor sensor in allImportedSensors)
                        sensor.Save_Delay = false;
            }
            catch (Exception)
            {
                throw;
            }
        }
        private bool IsValidCANFileFormat(string filename)
        {
            bool isValid = false;
            int lineCount = 0;
            string str;
            using (StreamReader sr = new StreamReader(filename))
            {
                while ((str = sr.ReadLine()) != null)
                {
                    lineCount++;
                    if (lineCount > 1024)
                    {
                        isValid = false;
                        break;
                    }
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        if (str.Contains("VERSION"))
                        {
                            isValid = true;
                            break;
                        }
                    }
                }
                sr.Close();
            }
            return isValid;
        }
        private List<CANSigValType> ReadCANSigValTypes(string filename)
        {
            List<CANSigValType> sigValTypes = new List<CANSigValType>();
            using (StreamReader sr = new StreamReader(filename))
            {
                string str;
                while ((str = sr.ReadLine()) != null)
                {
                    // Splits on single spaces without collapsing runs, so doubled spaces produce
                    // empty tokens and shift the indices used below.
                    string[] tokens = str.Trim().Split(' ');
                    if (!(tokens.Length < 5))
                    {
                        if (tokens[0] == "SIG_VALTYPE_")
                        {
                            // Token 1 is the message ID, token 2 the signal name, token 4 the
                            // type, and token 3 is skipped. Example: "SIG_VALTYPE_ 2147483905 Temp
                            // : 1;" gives ID 2147483905 & 0x1FFFFFFF = 257, name "Temp" and type
                            // 1, because GetValue stops at ';'.
                            Int64 CAN_MsgID = Convert.ToInt64(GetValue(tokens[1]));

                            CANSigValType sigValue = new CANSigValType();
                            // Masked like message IDs in ReadMessageData, so an entry compares
                            // equal to CANMessageData.MessageID whether or not the extended-frame
                            // bit was set.
                            sigValue.MsgID = Convert.ToInt32((CAN_MsgID & CAN_MESSAGE_ID_MASK));
                            sigValue.SigName = tokens[2];
                            sigValue.ValType = Convert.ToInt32(GetValue(tokens[4]));

                            sigValTypes.Add(sigValue);
                        }
                    }
                }

                sr.Close();
            }


            return sigValTypes;
        }
        /// <summary>
        /// Collects digits, '.', '+', '-', 'e' and 'E' from the start, skipping spaces, and stops
        /// at the first other character; if nothing is collected the result is 0. Examples: "100;"
        /// gives 100, "1e3" gives 1000, and "0x1F" gives 0 because 'x' ends the scan after "0".
        /// Parsing uses the invariant culture, so '.' is the decimal separator under any locale.
        /// </summary>
        private static double GetValue(string inputStr)
        {
            string number = "";

            for (int i = 0; i < inputStr.Length; i++)
            {
                char character = inputStr[i];

                if (char.IsNumber(character) || (character == '.') || (character == '+') || (character == '-')
                      || (character == 'e') || (character == 'E'))
                {
                    number += inputStr[i];
                }
                else if (character != ' ')
                {
                    break;
                }
            }

            if (string.IsNullOrWhiteSpace(number))
            {
                return 0;
            }

            return Convert.ToDouble(number, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Trims the string and collapses each run of whitespace, tabs included, into one space,
        /// e.g. "  BO_\t100  Engine: 8 " becomes "BO_ 100 Engine: 8".
        /// </summary>
        private static string FullTrim(string inputStr)
        {
            return Regex.Replace(inputStr.Trim(), @"\s+", " ");
        }

        /// <summary>
        /// Processes lines in file order. A message's sensors are finished (multiplex layout filled
        /// in, then added to importedSensors) only when the next BO_ line or the end of the file is
        /// reached, so sensorsInMessage holds only the current message's signals.
        /// </summary>
        private void ReadCANMessagesAndSignals(string filename,
            List<CANSigValType> sigValTypes,
            ISensorGroup rootMessagesGroup,
            bool useCompoundNames,
            out List<ISensorGroup> importedCategories,
            out List<CANSensor> importedSensors)
        {
            importedCategories = new List<ISensorGroup>();
            importedSensors = new List<CANSensor>();

            // Restarts at 0 on each BO_ line and is incremented before use, so signals get
            // positions 1, 2, ... within each message.
            int sensorPositionNoInMessage = 0;
            // Never reset, so messages get positions 1, 2, ... across the whole file.
            int categoryPositionIndex = 0;

            CANMessageData messageData = new CANMessageData();
            // Not reset between messages, so it carries the most recent multiplexer layout from
            // any earlier message.
            CANSignalModeDependentData prevSignalData = new CANSignalModeDependentData();

            // Stays null until the first BO_ line, so SG_ lines before it get a null group and
            // default message data.
            ISensorGroup subgroup = null;

            List<CANSensor> sensorsInMessage = new List<CANSensor>();

            #region import
            // The earlier passes use StreamReader's default encoding, but this pass decodes with
            // Encoding.Default, and the unit characters that ConvertUnit maps depend on this
            // decoding.
            using (StreamReader sr = new StreamReader(filename, Encoding.Default))
            {
                string line;
                while ((line = sr.ReadLine()) != null)//process line for line
                {
                    line = FullTrim(line);
                    // Attaches a colon written after a space to the preceding token. Both "SG_ Rpm
                    // m1 : 8|16@1+ ..." and "SG_ Rpm m1: 8|16@1+ ..." then yield SG_, Rpm, m1:,
                    // 8|16@1+, keeping the token indices CreateCANSensor relies on fixed.
                    line = line.Replace(" :", ":");
                    string[] tokens = line.Split(' ');
                    if (tokens.Length != 0)
                    {
                        // Lines that start with any other keyword, and blank lines, match no case
                        // and are ignored.
                        switch (tokens[0])
                        {
                            case "BO_":
                                //set mode depent settings of last iteration
                                FillModeDepenentValuesInSensors(prevSignalData, sensorsInMessage);
                                // Flushed before messageData and subgroup are replaced, because
                                // the collected signals belong to the previous message.
                                importedSensors.AddRange(sensorsInMessage);
                                sensorsInMessage.Clear();

                                sensorPositionNoInMessage = 0;

                                messageData = ReadMessageData(tokens);

                                categoryPositionIndex++;
                                // The cast assumes the created group is a SensorGroup; any other
                                // ISensorGroup implementation throws InvalidCastException here.
                                subgroup = rootMessagesGroup.Groups.CreateGroup(messageData.MessageName, -1);
                                ((SensorGroup)subgroup).PositionIndex = categoryPositionIndex;
                                importedCategories.Add(subgroup);

                                break;
                            case "SG_":
                                sensorPositionNoInMessage++;

                                CANSensor canSensor = CreateCANSensor(tokens, sigValTypes, messageData, sensorPositionNoInMessage, subgroup, useCompoundNames);

                                //save last settings for special signal types
                                object tmpValForSensorSettingType;

                                canSensor.GetSetting(SensorSettingType.RawValueAccessMode, out tmpValForSensorSettingType);

                                // Only the multiplexer switch signal (name token "M") has
                                // Multiplexed mode. Its start bit, size, byte order and raw format
                                // are remembered for the multiplexed signals, each one only if
                                // GetSetting returns an Int32.
                                if (tmpValForSensorSettingType is Int32 && (int)tmpValForSensorSettingType == (int)RawValueAccessMode.Multiplexed)
                                {
                                    canSensor.GetSetting(SensorSettingType.CanBitStart, out tmpValForSensorSettingType);
                                    if (tmpValForSensorSettingType is Int32)
                                        prevSignalData.StartBit = (int)tmpValForSensorSettingType;

                                    canSensor.GetSetting(SensorSettingType.CanBitSize, out tmpValForSensorSettingType);
                                    if (tmpValForSensorSettingType is Int32)
                                        prevSignalData.BitCount = (int)tmpValForSensorSettingType;

                                    canSensor.GetSetting(SensorSettingType.CanByteOrderIsIntelAlignment, out tmpValForSensorSettingType);
                                    if (tmpValForSensorSettingType is Int32)
                                        prevSignalData.ByteOrder = (int)tmpValForSensorSettingType;

                                    canSensor.GetSetting(SensorSettingType.CanSignalRawValFormat, out tmpValForSensorSettingType);
                                    if (tmpValForSensorSettingType is Int32)
                                        prevSignalData.RawValueFormat = (int)tmpValForSensorSettingType;
                                }

                                sensorsInMessage.Add(canSensor);
                                break;
                        }
                    }
                }

                //set mode depent settings of last iteration
                FillModeDepenentValuesInSensors(prevSignalData, sensorsInMessage);
                // The last message has no following BO_ line, so its sensors are finished here.
                importedSensors.AddRange(sensorsInMessage);

                sr.Close();
            }
            #endregion
        }


        /// <summary>
        /// Writes the remembered multiplexer layout into the _MutiplexAndSig settings of each
        /// sensor in MultiplexedAndSignal mode (name token "m&lt;n&gt;"); plain signals and the
        /// multiplexer itself are left unchanged.
        /// </summary>
        private void FillModeDepenentValuesInSensors(CANSignalModeDependentData lastSignalsModeData, List<CANSensor> sensors)
        {
            foreach (var sensor in sensors)
            {
                object tmpValForSensorSettingType;
                sensor.GetSetting(SensorSettingType.RawValueAccessMode, out tmpValForSensorSettingType);

                if (tmpValForSensorSettingType is Int32 && (int)tmpValForSensorSettingType == (int)RawValueAccessMode.MultiplexedAndSignal)
                {
                    sensor.SetSetting(SensorSettingType.CanSignalStartBit_MutiplexAndSig, lastSignalsModeData.StartBit);
                    sensor.SetSetting(SensorSettingType.CanSignalSize_MutiplexAndSig, lastSignalsModeData.BitCount);
                    sensor.SetSetting(SensorSettingType.CanSignalByteOrder_MutiplexAndSig, lastSignalsModeData.ByteOrder);
                    sensor.SetSetting(SensorSettingType.CanSignalRawValFormat_MutiplexAndSig, lastSignalsModeData.RawValueFormat);

                }
            }
        }
        /// <summary>
        /// rawValueSubTokens is the bit-size part split on '@', e.g. "16@1-" gives ["16", "1-"],
        /// and a '-' in the second part means signed. A size above 32 selects the 64-bit variant,
        /// while any other or unparsable size selects the 32-bit one, so "40@0+" gives UInt64Bit
        /// and "16@1-" gives Int32Bit.
        /// </summary>
        private static int ComputeRawValueFormat(string signalName, string[] rawValueSubTokens, List<CANSigValType> sigValTypes, CANMessageData messageData)
        {
            int rawValueFormat = 0;

            if (rawValueSubTokens[1].Contains('-'))
            {
                int tempVal;
                if (int.TryParse(rawValueSubTokens[0], out tempVal))
                {
                    if (tempVal > 32)
                    {
                        rawValueFormat = (int)CanSignalValueRepresentation.Int64Bit;
                    }
                    else
                    {
                        rawValueFormat = (int)CanSignalValueRepresentation.Int32Bit;
                    }
                }
                else
                {
                    rawValueFormat = (int)CanSignalValueRepresentation.Int32Bit;
                }
            }
            else
            {

                int tempVal;
                if (int.TryParse(rawValueSubTokens[0], out tempVal))
                {
                    if (tempVal > 32)
                    {
                        rawValueFormat = (int)CanSignalValueRepresentation.UInt64Bit;
                    }
                    else
                    {
                        rawValueFormat = (int)CanSignalValueRepresentation.UInt32Bit;
                    }
                }
                else
                {
                    rawValueFormat = (int)CanSignalValueRepresentation.UInt32Bit;
                }
            }

            // The first SIG_VALTYPE_ entry with the same message ID and signal name turns a size
            // of exactly "32" into SingleFloat and "64" into DoubleFloat; other sizes keep the
            // integer format chosen above.
            foreach (var sigValType in sigValTypes)
            {
                if (sigValType.MsgID == messageData.MessageID && sigValType.SigName == signalName)
                {
                    if (rawValueSubTokens[0] == "32")
                    {
                        rawValueFormat = (int)CanSignalValueRepresentation.SingleFloat;
                        break;
                    }
                    if (rawValueSubTokens[0] == "64")
                    {
                        rawValueFormat = (int)CanSignalValueRepresentation.DoubleFloat;
                        break;
                    }
                    break;
                }
            }

            return rawValueFormat;
        }
        /// <summary>
        /// Tokens are BO_, ID, name with colon, byte count and transmitter; missing trailing tokens
        /// leave the defaults (null name, 0 bytes). Example: "BO_ 2147483905 Status: 8 Gateway"
        /// gives an extended frame, ID 257, name "Status", 8 bytes and transmitter "Gateway".
        /// </summary>
        private CANMessageData ReadMessageData(string[] mainTokens)
        {
            CANMessageData ret = new CANMessageData();

            string messageId = mainTokens[1];
            Int64 id = Convert.ToInt64(GetValue(messageId));

            // An ID token containing "xtd" in any case also counts as extended, and GetValue reads
            // the digits before it, so "291xtd" gives ID 291.
            if (messageId.ToLower().Contains("xtd"))
                ret.IsExtendedFrameFormat = true;
            else//the most significant bit of the id is set and the extended frame format is set 
                if ((id & CAN_EXTENDED_FRAME_FORMAT_BIT) == CAN_EXTENDED_FRAME_FORMAT_BIT)
                ret.IsExtendedFrameFormat = true;
            else
                ret.IsExtendedFrameFormat = false;

            // The masked value is at most 0x1FFFFFFF, so converting it to int cannot overflow.
            ret.MessageID = Convert.ToInt32(id & CAN_MESSAGE_ID_MASK);

            if (mainTokens.Length > 2)
                ret.MessageName = FullTrim(mainTokens[2].Replace(":", string.Empty));

            if (mainTokens.Length > 3)
                ret.ByteCount = Convert.ToInt32(GetValue(mainTokens[3]));

            if (mainTokens.Length > 4)
                ret.TransmitterName = mainTokens[4];
            return ret;
        }
        /// <summary>
        /// Replace all 'strange'-chars to regular micro and ohm - chars
        /// </summary>
        /// <param name="input"></param>
        /// <returns>string</returns>
        private string ConvertUnit(string input)
        {
            var stringBuilder = new StringBuilder(input.Length);

            foreach (char c in input.ToCharArray())
            {
                switch (c)
                {
                    case 'µ':
                    case 'æ':
                        stringBuilder.Append('µ');
                        continue;
                    case 'ê':
                        stringBuilder.Append('Ω');
                        continue;
                    case '§':
                    case 'ø':
                    case '°':
                        stringBuilder.Append('°');
                        continue;
                }
                stringBuilder.Append(c);
            }

            if (input.Contains("^2"))
            {
                stringBuilder = stringBuilder.Replace("^2", "²");
            }

            if (input.Contains("^32"))
            {
                stringBuilder = stringBuilder.Replace("^32", "³²");
            }

            if (input.Contains("^3"))
            {
                stringBuilder = stringBuilder.Replace("^3", "³");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Create new group for the imported CAN file
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="rootGroup"></param>
        /// <returns></returns>
        private ISensorGroup CreateCANDatabaseGroup(string filename, ISensorGroup rootGroup)
        {
            if (rootGroup == null)
                throw new ArgumentNullException("rootGroup");

            string groupName = Path.GetFileName(filename);

            //new group
            ISensorGroup group = rootGroup.Groups.CreateGroup(string.Empty, -1);
            if (group == null)
                throw new System.Exception("Could not create new group");

            group.Name = groupName;

            return group;
        }

        /// <summary>
        /// Save_Delay is set before the group is assigned and the sensor registered, so it is
        /// already in place while CreateCANSensor applies its settings; ImportCANDatabase clears it
        /// once the whole file is parsed.
        /// </summary>
        private ISensor AddNewSensor(SensorType sensorType, ISensorGroup message)
        {
            ISensor ret = _sensorManager.CreateSensor(sensorType);
            ret.Save_Delay = true;

            ret.Group = message;
            _sensorManager.AddSensor(ret);

            return ret;
        }

        /// <summary>
        /// Create a new sensor
        /// </summary>
        private CANSensor CreateCANSensor(string[] mainTokens,
                                List<CANSigValType> sigValTypes,
                                CANMessageData messageData,
                                int sensorPositionNoInMessage,
                                ISensorGroup message, bool useCompoundNames)
        {
            #region Read sensor Data
            // Token 1 is the signal name. Token 2 is either the multiplexer marker ("M" or "m<n>")
            // or, for a plain signal, already the bit layout, which is why itemIndex moves every
            // later token index up by one for multiplexed signals.
            string factorySignalName = mainTokens[1].Replace(":", string.Empty);

            string sensorName = mainTokens[2].Replace(":", string.Empty);



            // The as cast yields null if the manager returns another sensor type, and the Name
            // assignment below then throws NullReferenceException.
            CANSensor canSensor = AddNewSensor(SensorType.CanSensor, message) as CANSensor;
            // With compound names, message "Engine" and signal "Rpm" give "Engine_Rpm"; without
            // them, signals of the same name in different messages get the same sensor name.
            if (useCompoundNames)
                canSensor.Name = string.Format("{0}_{1}", messageData.MessageName, factorySignalName);
            else
                canSensor.Name = factorySignalName;

            canSensor.SetSetting(SensorSettingType.Channel_PreferredName, GetPreferredChannelName(messageData.MessageName, factorySignalName));

            canSensor.SetSetting(SensorSettingType.CanMessageID, Convert.ToInt32(messageData.MessageID));
            canSensor.SetSetting(SensorSettingType.CanUsesExtendedFrameFormat, (messageData.IsExtendedFrameFormat == true) ? 1 : 0);
            canSensor.SetSetting(SensorSettingType.CanMessageSize, messageData.ByteCount);

            int itemIndex = 0;

            //Signal Sensor Typ
            if (sensorName.Equals("M"))
            {
                canSensor.SetSetting(SensorSettingType.RawValueAccessMode, (int)RawValueAccessMode.Multiplexed);
                itemIndex = 1;
            }
            else if (sensorName.Contains("m"))
            {
                canSensor.SetSetting(SensorSettingType.RawValueAccessMode, (int)RawValueAccessMode.MultiplexedAndSignal);

                int muliplexalVal = Convert.ToInt32(GetValue(sensorName.Substring(1)));
                canSensor.SetSetting(SensorSettingType.MultiplexerValue, muliplexalVal);
                itemIndex = 1;
            }
            else
            {
                canSensor.SetSetting(SensorSettingType.RawValueAccessMode, (int)RawValueAccessMode.Signal);
                itemIndex = 0;
            }

            //Start bit
            string[] rawValueSubTokens = mainTokens[2 + itemIndex].Split('|');

            canSensor.SetSetting(SensorSettingType.CanBitStart, Convert.ToInt32(GetValue(rawValueSubTokens[0])));

            //Bit size
            rawValueSubTokens = rawValueSubTokens[1].Split('@');
            canSensor.SetSetting(SensorSettingType.CanBitSize, Convert.ToInt32(GetValue(rawValueSubTokens[0])));

            //Byte Order
            if (rawValueSubTokens[1].StartsWith("1"))
                canSensor.SetSetting(SensorSettingType.CanByteOrderIsIntelAlignment, (int)ByteOrder.Intel);
            else
                canSensor.SetSetting(SensorSettingType.CanByteOrderIsIntelAlignment, (int)ByteOrder.Motorola);

            //Raw Value Format
            canSensor.SetSetting(SensorSettingType.CanSignalRawValFormat,
                ComputeRawValueFormat(factorySignalName, rawValueSubTokens, sigValTypes, messageData));


            //Y = mX + b
            string slopeAndY_intercept = mainTokens[3 + itemIndex].Replace("(", "").Replace(")", "");
            rawValueSubTokens = slopeAndY_intercept.Split(',');
            canSensor.SetSetting(SensorSettingType.CanSignalSlope, GetValue(rawValueSubTokens[0]));
            canSensor.SetSetting(SensorSettingType.CanSignalOffset, GetValue(rawValueSubTokens[1]));


            //[minimum|Maximum]
            string minMaxRange = mainTokens[4 + itemIndex].Replace("[", "").Replace("]", "");
            rawValueSubTokens = minMaxRange.Split('|');
            canSensor.SetSetting(SensorSettingType.Range_MinValue, GetValue(rawValueSubTokens[0]));
            canSensor.SetSetting(SensorSettingType.Range_MaxValue, GetValue(rawValueSubTokens[1]));

            //optional
            int signalUnitIndex = 5 + itemIndex;
            string unit = mainTokens[signalUnitIndex];
            while (!unit.EndsWith("\"") && (++signalUnitIndex < mainTokens.Length))
                unit += " " + mainTokens[signalUnitIndex];

            canSensor.SetSetting(SensorSettingType.Range_UnitDescription, ConvertUnit(unit.Replace("\"", "")));
            canSensor.PositionIndex = sensorPositionNoInMessage;
            #endregion

            return canSensor;
        }

        /// <summary>
        /// A signal name of 31 characters or more is returned unchanged. A shorter one is prefixed
        /// with "." and as many leading message-name characters as keep the total at 32 or less.
        /// Example: message "EngineControllerStatusMessage" (29 characters) and signal "Rpm" give
        /// ".Rpm" plus 28 message characters, "EngineControllerStatusMessag.Rpm".
        /// </summary>
        private object GetPreferredChannelName(string messageName, string signalName)
        {
            string prefChannelName = signalName;

            if (prefChannelName.Length < 31)
            {
                prefChannelName = prefChannelName.Insert(0, ".");
                prefChannelName = prefChannelName.Insert(0, messageName.Substring(0, Math.Min(messageName.Length, 32 - prefChannelName.Length)));
            }

            return prefChannelName;
        }
        #endregion

        #region Local Enums

        /// <summary>
        /// Stored as ints in RawValueAccessMode: Signal for plain signals, Multiplexed for the "M"
        /// switch and MultiplexedAndSignal for "m&lt;n&gt;" signals.
        /// </summary>
        enum RawValueAccessMode
        {
            Signal = 0,
            MultiplexedAndSignal = 1,
            Multiplexed = 2
        }

        /// <summary>
        /// Chosen by ComputeRawValueFormat from the sign, the bit size and any matching
        /// SIG_VALTYPE_ entry.
        /// </summary>
        enum CanSignalValueRepresentation
        {
            UInt32Bit = 0,
            Int32Bit = 1,
            UInt64Bit = 2,
            Int64Bit = 3,
            SingleFloat = 4,
            DoubleFloat = 5
        }

        /// <summary>
        /// The int stored under CanByteOrderIsIntelAlignment; Intel is chosen when the character
        /// after '@' is "1".
        /// </summary>
        enum ByteOrder
        {
            Motorola = 0,
            Intel = 1
        }

        #endregion

        #region Local Structs

        /// <summary>
        /// One SIG_VALTYPE_ line, with MsgID already masked to 29 bits.
        /// </summary>
        struct CANSigValType
        {
            public int MsgID { get; set; }

            public string SigName { get; set; }

            public int ValType { get; set; }
        }


        struct CANMessageData
        {
            public int MessageID { get; set; }

            public string MessageName { get; set; }

            public string TransmitterName { get; set; }

            public int ByteCount { get; set; }

            public bool IsExtendedFrameFormat { get; set; }
        }

        /// <summary>
        /// Layout of the most recent multiplexer signal, carried from ReadCANMessagesAndSignals
        /// into FillModeDepenentValuesInSensors.
        /// </summary>
        struct CANSignalModeDependentData
        {
            public int StartBit { get; set; }

            public int BitCount { get; set; }

            public int ByteOrder { get; set; }

            public int RawValueFormat { get; set; }
        }
        #endregion
    }
    #endregion
}
