using System;

namespace Perception.Recording.Loader.ASCII
{
    public class ASCIIHeaderReaderTDG : ASCIIHeaderReaderBase
    {
        string m_DataLine1;
        string m_DataLine2;
        string m_DataLine10;

        public ASCIIHeaderReaderTDG(ASCIIReader AsciiReader) : base(AsciiReader)
        {

        }

        public override void ReadHeader()
        {
            int nHeaderLines = 0; 
            // These defaults stay in place when the header gives no units or names.
            aChannelNames = new string[1]; //by default, one channel
            XUnits = "s";  //by default, time
            XAxisName = "Time"; //by default, "Time", could be changed by >=V8
            bool bRead = false;
            string cStr;
            //in file, the line is the first line, that contains a valid int
            if (ReadString(out cStr))
            {
                if (cStr.StartsWith("TDG Version"))
                {
                    nHeaderLines = 4; //sets will start at fourth header_line
                    bRead=true;
                }
                else
                {
                    // A first line that is neither the banner nor an integer gives a count of 0.
                    // The reader then takes the separator layout with no date block, and channel
                    // names come from the units.
                    if (!int.TryParse(cStr, out nHeaderLines))
                        nHeaderLines = 0;
                    bRead= false;
                }
            }
            double Scale = 1;
            //now interpret valid int (possible values 6,7,8 ->V7,V8,V9), 
            //Header-line 3 is ignored, 
            //Header-line 4  #Samples
            int NoSamples;
            //Header-line 5 - 8, X0, dX, Y, Unit and others -> XScale,YScales,Y-Units X-Units
            if (bRead)
            {
                //empty
                ReadString(out cStr);

                //title
                if (ReadString(out cStr))
                    Title = cStr;
                else
                    Title = "";

                if (ReadString(out cStr))
                {
                    int iBits=0;
                    // For a line such as "16 bits, 1000 samples", ParseBitsLine returns 16 bits
                    // and 1000 samples.
                    ParseBitsLine(cStr, out iBits,out NoSamples);
                    nNumberOfSamples = NoSamples;
                }
                XScale = 1;
                aChannelNames[0] = "U";
                cSeparator = '\t';
            }
            else 
            {                
                if (!ReadString(out cStr))
                    cStr = ";";
                // Longer separator lines lose their spaces so the first other character is used; "
                // \t" gives a tab. A missing line falls back to ';'.
                if (cStr.Length > 1)
                    cStr = cStr.Trim(new char[] { ' ' });
                cSeparator = cStr[0];//anything else is ignored

                // ReadInt uses Int32.Parse. A failed parse is logged, and 0 is used.
                if (!ReadInt(out NoSamples))
                    NoSamples = 0;
                nNumberOfSamples = NoSamples;
                string cTime="";
                // Above five header lines, a date line, a time line, an unused line and a title
                // line follow.
                if (nHeaderLines > 5)
                {                    
                    //read Created-line first, then set our default time/title----------
                    if (!ReadString(out cTime))
                        cTime = "";
                    string cDate = cTime;
                    if (!ReadString(out cTime))
                        cTime = "";
                    string cZeit = cTime;
                    Created = cDate + " " + cZeit;
                    SetDateTime(cDate, cZeit);
                    if (!ReadString(out cTime))
                        cTime = "";
                    if (!ReadString(out cTime))
                        cTime = "";
                    Title = cTime;
                    
                }
                string cYByX;
                // The scale line holds the X scale first and then the Y factors. If the line is
                // missing or its first field won't parse, the X scale is 1, and the Y factors are
                // empty because the out value was cleared.
                if (!GetXYScaleFactors(out Scale, out cYByX))
                {
                    Scale = 1;
                    m_YScaleFactors = string.Empty;
                }
                m_YScaleFactors = cYByX;
                XScale = Scale;
                // SetUnits re-splits this line. Its first field is the X unit, and the rest are
                // joined again as Y units.
                if (ReadString(out cTime))
                    SetUnits(cTime); //contains separator-definition, might be different!!!!

                if (nHeaderLines > 5)
                {
                    //now time is done, last header is units/channelname
                    if (ReadString(out cTime))
                        SetChannelName(cTime);

                    //ignore filter/stuecke
                    m_AsRe.ReadLine();
                    m_AsRe.ReadLine();
                }
                else
                {
                    // Without a name line, each Y unit gives one channel: "A" is named "I" and
                    // anything else "U". "V;A" gives U and I.
                    string[] Channels = YUnits.Split( new char[] {cSeparator});
                    aChannelNames = new string[Channels.Length];//time is no channel here
                    for (int i = 0; i < Channels.Length; i++)
                    {
                        if (Channels[i] == "A")
                            aChannelNames[i] = "I";
                        else
                            aChannelNames[i] = "U";
                    }

                }

            }
            //now read 10 data lines
            m_DataLine1 =  m_AsRe.ReadLine();
            m_DataLine2 =  m_AsRe.ReadLine();
            for (int i = 3; i <= 10; i++)
            {
                string line = m_AsRe.ReadLine();
                if (string.IsNullOrEmpty(line))
                    break;
            }
            m_DataLine10 = m_AsRe.ReadLine();

            // X0 carries the X scale: a raw 0.5 with XScale 0.001 gives 0.0005. The data-line
            // steps below are scaled the same way.
            X0 = getDoubleValue(m_DataLine1, 0)*XScale;

            if (Double.IsNaN(X0))
            {
                XStep = double.NaN;
                return;
            }
            if (string.IsNullOrEmpty(m_DataLine10))
            {
                double X2 = getDoubleValue(m_DataLine2, 0) * XScale;
                if (Double.IsNaN(X2))
                {
                    XStep = double.NaN;
                    return;
                }
                XStep = X2 - X0; //step is diff of T2 and T1
                return;
            }

            double Xn = getDoubleValue(m_DataLine10, 0) * XScale;
            if (Double.IsNaN(Xn))
            {
                XStep = double.NaN;
                return;
            }
            XStep = (Xn - X0) / 10;
        }
        /// <summary>
        /// Parses the text before "bits" as the bit count. It then skips "bits" and two more
        /// characters (", ") and parses the text up to "samples" as the sample count. It returns
        /// false only when "bits" is missing or at position 0, and unparsable numbers stay 0.
        /// </summary>
        private bool ParseBitsLine(string cInp, out int iBits, out int iSamples)
        {
            iBits = 0;
            iSamples = 0;
            int i = cInp.IndexOf("bits");
            if (i < 1)
                return false;
            string cRet = cInp.Substring(0, i);
            Int32.TryParse(cRet.Trim(), out  iBits);
            cRet = cInp.Substring(i + 6);
            i = cRet.IndexOf("samples");
            cRet = cRet.Substring(0, i);
            Int32.TryParse(cRet.Trim(), out iSamples);
            return true;
        }



        /// <summary>
        /// The first field names the X axis. The other fields become aChannelNames and are joined
        /// again with the separator into ChannelNames.
        /// </summary>
        private void SetChannelName(string cInput)
        {
            string[] aChannel = cInput.Split(new char[] { cSeparator });
            if(aChannel.Length<1)
                return;
            XAxisName = aChannel[0];
            if (aChannel.Length > 1)
            {
                aChannelNames = new string[aChannel.Length-1];
                ChannelNames = aChannel[1];
                for (int i = 1; i < aChannel.Length; i++)
                {
                    aChannelNames[i - 1] = aChannel[i];
                    if(i>1)
                    {
                        ChannelNames +=cSeparator + aChannel[i];
                    }
                }
                
            }
        }
        private void SetUnits(string cInput)
        {
            YUnits = cInput;
            string[] aYUnits = YUnits.Split(new char[] { cSeparator });
            if (aYUnits.Length > 0)
                XUnits = aYUnits[0];
            if (aYUnits.Length > 1)
            {
                YUnits = aYUnits[1];
                if (aYUnits.Length > 2)
                {
                    for (int i = 2; i < aYUnits.Length; i++)
                    {
                        YUnits += cSeparator + aYUnits[i]; //rest is local axis
                    }

                }

            }
        }
        /// <summary>
        /// A null or empty line returns false with an empty string, which the header code treats as
        /// "field absent".
        /// </summary>
        private bool ReadString(out string cStr)
        {
            cStr = "";
            string cLine = m_AsRe.ReadLine();
            if (string.IsNullOrEmpty(cLine))
                return false;
            try
            {
                cStr = cLine;
            }
            catch (Exception e)
            {
                Core.Diagnostics.DiagnosticsLogger.ReportException(e);
                return false;
            }
            return true;
        }
        private bool ReadInt(out int nInt)
        {
            nInt = 0;
            string cLine = m_AsRe.ReadLine();
            if (string.IsNullOrEmpty(cLine))
                return false;
            try
            {
                nInt = Int32.Parse(cLine);
            }
            catch (Exception e)
            {
                Core.Diagnostics.DiagnosticsLogger.ReportException(e);
                return false;
            }
            return true;
        }

        private bool GetXYScaleFactors(out double X, out string YScaleFactors)
        {
            X = double.NaN;
            YScaleFactors = string.Empty;
            string cLine;
            if (!ReadString(out cLine))
                return false;
            return GetXYValues(cLine, out X, out YScaleFactors);

        }
        /// <summary>
        /// Under a dot culture with ';', "0,001;1;2,5" gives X = 0.001 and Y factors "1;2.5". A
        /// line with a single field returns true with no Y factors. An unparsable X returns false.
        /// </summary>
        private bool GetXYValues(string cInput, out double X, out string YScaleFactors)
        {
            X = double.NaN;
            YScaleFactors = string.Empty;
            string[] Scales = cInput.Split(new char[] { cSeparator });
            string cX = "1";
            if (Scales.Length >= 1)
            {
                cX = CommaDotReplacement(Scales[0]);
            }
            if (!Double.TryParse(cX, out X))
                return false;
            if (Scales.Length < 2)
                return true;
            string Str = "1";
            for (int i = 1; i < Scales.Length; i++)
            {
                Str = CommaDotReplacement(Scales[i]);
                
                if (string.IsNullOrEmpty(YScaleFactors))
                        YScaleFactors = Str;
                    else
                        YScaleFactors =YScaleFactors + cSeparator + Str;
            }
            return true;


        }

    }
}
