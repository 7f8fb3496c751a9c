// Stand-in for the outside binary data file reader library (SELDAVIK_CatmanBinaryFileReader):
// cCatmanBinaryFileReader, the reader the binary recording loader calls. It reads this layout (all little endian):
//   Int16   file ID: 5010, 5011 or 5012 (the signature)
//   Int32   data offset: byte position of the first sample
//   Int16   number of channels N
//   N channel headers:
//     Int32   channel number (the ChannelID that ReadWaveFormData takes)
//     Int32   channel length in samples
//     String  channel name (Int16 byte count, then UTF-8 bytes)
//     String  unit
//     Double  date/time of measurement as OLE automation date
//     Byte    1 = time channel (holds time stamps, not values), else 0
//     Int16   clock of X0: 0 = none, 1 = NTP (s since 1 Jan 1970), 2 = IRIG (s since 1 Jan of the
//             measurement year)
//     Double  X0: time of the first sample in s
//     Double  XStep: time between two samples in s
//   data from the data offset: the samples of each channel as Doubles, channel after channel in
//   header order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SELDAVIK_CatmanBinaryFileReader
{
    public class cCatmanBinaryFileReader
    {
        public enum enumTimeChannelType
        {
            None = 0,
            NTP_Time = 1,
            IRIG_Time = 2,
        }

        private string m_FileName;
        private long m_DataOffset;

        public List<cChannelHeaderInfo> ChannelHeaderInfos { get; private set; }

        public cCatmanBinaryFileReader()
        {
            ChannelHeaderInfos = new List<cChannelHeaderInfo>();
        }

        /// <summary>
        /// True when the file starts with a known file ID and its channel headers and samples fit
        /// in the file.
        /// </summary>
        public bool IsCatmanBinaryFile(string FileName)
        {
            long dataOffset;
            List<cChannelHeaderInfo> headers = ReadHeaders(FileName, out dataOffset);
            if (headers == null)
                return false;
            long samples = 0;
            foreach (cChannelHeaderInfo header in headers)
                samples += header.HeaderData.ChannelLength;
            return dataOffset + samples * sizeof(double) <= new FileInfo(FileName).Length;
        }

        /// <summary>
        /// Reads the channel headers of the file; a file of another layout leaves no headers.
        /// </summary>
        public void ConnectCatmanBinaryFile(string FileName)
        {
            m_FileName = FileName;
            List<cChannelHeaderInfo> headers = ReadHeaders(FileName, out m_DataOffset);
            ChannelHeaderInfos = headers ?? new List<cChannelHeaderInfo>();
        }

        /// <summary>
        /// Reads Count samples of a channel from Offset (1 = first sample), fewer at the channel's
        /// end; Wave is null for an unknown channel or an offset outside the channel.
        /// </summary>
        public void ReadWaveFormData(out cWaveFormData Wave, int ChannelID, int Offset, int Count)
        {
            Wave = null;
            long position = m_DataOffset;
            cChannelHeaderInfo channel = null;
            foreach (cChannelHeaderInfo header in ChannelHeaderInfos)
            {
                if (header.ChannelID == ChannelID)
                {
                    channel = header;
                    break;
                }
                position += header.HeaderData.ChannelLength * (long)sizeof(double);
            }
            if (channel == null || Offset < 1 || Offset > channel.HeaderData.ChannelLength || Count < 1)
                return;
            int n = (int)Math.Min(Count, channel.HeaderData.ChannelLength - Offset + 1);
            double[] values = new double[n];
            using (BinaryReader reader = new BinaryReader(File.OpenRead(m_FileName)))
            {
                reader.BaseStream.Seek(position + (Offset - 1) * (long)sizeof(double), SeekOrigin.Begin);
                for (int i = 0; i < n; i++)
                    values[i] = reader.ReadDouble();
            }
            Wave = new cWaveFormData(values);
        }

        private static List<cChannelHeaderInfo> ReadHeaders(string FileName, out long DataOffset)
        {
            DataOffset = 0;
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(FileName)))
                {
                    short fileId = reader.ReadInt16();
                    if (fileId < 5010 || fileId > 5012)
                        return null;
                    DataOffset = reader.ReadInt32();
                    short count = reader.ReadInt16();
                    List<cChannelHeaderInfo> headers = new List<cChannelHeaderInfo>();
                    for (int i = 0; i < count; i++)
                    {
                        cChannelHeaderInfo header = new cChannelHeaderInfo();
                        header.ChannelID = reader.ReadInt32();
                        header.HeaderData.ChannelLength = reader.ReadInt32();
                        header.HeaderData.ChannelName = ReadString(reader);
                        header.HeaderData.Unit = ReadString(reader);
                        header.HeaderData.DateTimeOfMeasurement = DateTime.FromOADate(reader.ReadDouble());
                        header.IsTimeChannel = reader.ReadByte() == 1;
                        header.PerceptionHeader.TimeCannelType = (enumTimeChannelType)reader.ReadInt16();
                        header.PerceptionHeader.dX0 = reader.ReadDouble();
                        header.PerceptionHeader.dXStep = reader.ReadDouble();
                        headers.Add(header);
                    }
                    if (DataOffset < reader.BaseStream.Position)
                        return null;
                    return headers;
                }
            }
            catch (EndOfStreamException)
            {
                return null;
            }
        }

        private static string ReadString(BinaryReader reader)
        {
            short length = reader.ReadInt16();
            return Encoding.UTF8.GetString(reader.ReadBytes(length));
        }
    }
}
