using System;

namespace Perception.Recording.Loader.ASCII
{
    public class ASCIIHeaderReaderCatman : ASCIIHeaderReaderBase
    {
        string m_DataLine1;
        string m_DataLine2;
        string m_DataLine10;

        internal bool[] aUsedChannelIndexes;

        public ASCIIHeaderReaderCatman(ASCIIReader AsciiReader)
            : base(AsciiReader)
        {

        }

        /// <summary>
        /// The layout is fixed. It has 2 skipped lines, date and time lines, three "key: value"
        /// integer lines, a dimension line, channel names, units, and four lines of which only the
        /// last, holding the sample rates, is kept.
        /// </summary>
        public override void ReadHeader()
        {
            //first 2 lines are ignored
            m_AsRe.ReadLine();
            m_AsRe.ReadLine();
            //next 2 lines are time- and dateTime-Lines - changed sequence internally, so we don't care
            string cDateTime0 = m_AsRe.ReadLine();
            string cDateTime1 = m_AsRe.ReadLine();

            SetDateTime(cDateTime0, cDateTime1);

            int nVariable = ReadInteger();
            int nFormat = ReadInteger();
            // The format value is the character code of the field separator; a missing or
            // unparsable value gives 0, the NUL character.
            cSeparator = (char)nFormat;
            nNumberOfSamples = ReadInteger();
            //read (ignore) Dimension - line
            m_AsRe.ReadLine();
            
            //read Channels (Seperator can be char(9), but excel-copy-paste is inconsistent regarding the separator character, must be replaced by ';'
            ChannelNames= m_AsRe.ReadLine();
            YUnits = m_AsRe.ReadLine();
            char d = (char)0xB0;
            YUnits = YUnits.Replace(d,'°');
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
                

            //read (ignore Low-Limits) Normalizing Factors
            string cRead=m_AsRe.ReadLine();
            cRead=m_AsRe.ReadLine();
            cRead = m_AsRe.ReadLine();
            cRead = m_AsRe.ReadLine();
            /*these are the channel-settings for catman32, but we should not count them at all, just ignore those channels without info*/
            string[] aScaleFactors= cRead.Split(new char[] { cSeparator });
            // One used-column flag per field of the rate line; a line with the time field only
            // has no rates to compare.
            aUsedChannelIndexes = new bool[aScaleFactors.Length];
            //first element is time - always use that
            for(int i=0;i< aUsedChannelIndexes.Length;i++)
                aUsedChannelIndexes[i] = true;
            if (aScaleFactors.Length > 1)
            {
                string cRef = aScaleFactors[0];
                double dRef = StringToDoubleSampleRate(cRef);
                //rest is not used if its not the main sample rate
                // Every column whose rate differs from the reference rate is left out.
                for (int i = 1; i < aScaleFactors.Length; i++)
                {
                    double d1 = StringToDoubleSampleRate(aScaleFactors[i]);
                    if (!DoubleCompare(dRef, d1))
                    {
                        aUsedChannelIndexes[i] = false;
                    }
                }
            }

            //now build chanelList in terms of time + used chanels
            string[] aChannelNames = ChannelNames.Split(new char[] { cSeparator });

            if(aChannelNames.Length < 1)
                return;

            XAxisName = aChannelNames[0];
            int nUsedChannels = 0;
            for (int j = 0; j < aUsedChannelIndexes.Length; j++)
            {
                if (aUsedChannelIndexes[j])
                    nUsedChannels++;
            }

            // The time column is always flagged as used, so it is subtracted here. The name line
            // must not have more fields than the rate line.
            this.aChannelNames= new string[nUsedChannels-1];//without time 
            int k = 0;
            for (int j = 1; j < aChannelNames.Length; j++)
            {
                if (aUsedChannelIndexes[j])
                  this.aChannelNames[k++] = aChannelNames[j];

            }
            
            //count lines up to empty line
            int nHeaderLines = 13;
            string cStr="xxx";
            while (!string.IsNullOrEmpty(cStr))
            {
                cStr = m_AsRe.ReadLine();
                nHeaderLines++;
            }
            nNumberOfHeaderLines = nHeaderLines;
            //read 10 data lines
            m_DataLine1 =  m_AsRe.ReadLine();
            m_DataLine2 =  m_AsRe.ReadLine();
            for (int i = 3; i <= 10; i++)
            {
                string line = m_AsRe.ReadLine();
                if (string.IsNullOrEmpty(line))
                    break;
            }
            // The loop above has read lines 3 to 10, so this is the eleventh data line, 10 steps
            // after the first.
            m_DataLine10 = m_AsRe.ReadLine();


            X0 = getDoubleValue(m_DataLine1, 0);
            if (Double.IsNaN(X0))
            {
                XStep = double.NaN;
                return;
            }
            if (string.IsNullOrEmpty(m_DataLine10))
            {
                double X2 = getDoubleValue(m_DataLine2, 0);
                if (Double.IsNaN(X2))
                {
                    XStep = double.NaN;
                    return;
                }
                XStep= X2 - X0; //step is diff of T2 and T1
                return;
            }

            double Xn = getDoubleValue(m_DataLine10, 0);
            if (Double.IsNaN(Xn))
            {
                XStep = double.NaN;
                return;
            }
            // E.g. times 0.0 and 0.5 give a step of 0.05.
            XStep = (Xn - X0) / 10;

        }

        /// <summary>
        /// Maps the aIdx-th used column (0 is time) to its position in the file. With flags used,
        /// unused, used, used, index 1 gives 2. The index is returned unchanged if no used column
        /// matches.
        /// </summary>
        internal int GetIndex(int aIdx)
        {
            int idx = -1;
            for(int i=0;i< aUsedChannelIndexes.Length;i++)
            {
                if(aUsedChannelIndexes[i])
                    idx += 1;
                if (idx == aIdx)
                    return i;
            }
            return aIdx;
            
        }
        /// <summary>
        /// Keeps the text after '=' up to the first space, e.g. "Rate=100 Hz" gives 100.
        /// </summary>
        private double StringToDoubleSampleRate(string cSampleRate)
        {
            
            int x = cSampleRate.IndexOf('=');
            string cRet;
            if (x > -1)
                cRet = cSampleRate.Substring(x + 1);
            else
            {
                cRet = cSampleRate;

            }
                     
            x = cRet.IndexOf(' ');
            if(x>-1)
                cRet=cRet.Substring(0,x);



            string c = CommaDotReplacement(cRet);
            double dValue;
            if (Double.TryParse(c, out dValue))
            {
                return dValue;
            }
            return double.NaN;

        }
        /// <summary>
        /// Values count as equal within 1e-5 of |d1|, e.g. 1000 and 1000.005. A NaN on either side
        /// passes both range checks and so counts as equal.
        /// </summary>
        private bool DoubleCompare(double d1, double d2)
        {
            
            if (d1 == d2)
                return true;
            double dMax = System.Math.Abs(d1);
            double dRef = (1E-5) * dMax; //up to 10ppm are equal
            if (d2 < (d1 - dRef))
                return false;
            if (d2 > (d1 + dRef))
                return false;
            return true;
            
        }

        /// <summary>
        /// Returns the integer after the first ':', or 0 when there is no colon or no valid
        /// integer.
        /// </summary>
        private int ReadInteger()
        {
            string cLine = m_AsRe.ReadLine();
            string[] aWords = cLine.Split(new char[] { ':' });
            int n = 0;
            if (aWords.Length > 1)
            {
                if (!Int32.TryParse(aWords[1].Trim(), out n))
                    n = 0;
            }
            return n;
        }
    }
}
