/*
 * Opens a catman binary file through cCatmanBinaryFileReader and exposes it as a DataRecording
 * with one group named "Group1". Loading first rewrites the time fields of each non-time channel
 * header in SetTimesChannelInfos, so that NTP and IRIG channels share one reference date and carry
 * their offset from it in dX0. It then groups the non-time channels by equal dX0 and dXStep and
 * creates one BinaryRecorder per group, named Recorder1, Recorder2 and so on. Time channels get no
 * recorder of their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using SELDAVIK_CatmanBinaryFileReader;
using Perception.Recording.Loader.Base;

namespace Perception.Recording.Loader.Binary
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BinaryRecording : DataRecording, IDisposable
    {
        /// <summary>
        /// Comes from the file name alone, so a file named run7.bin gives run7.
        /// </summary>
        public override string Title
        {
            get
            {
                return Path.GetFileNameWithoutExtension(Filename);
            }
        }
        /// <summary>
        /// Created in the constructor even when the file does not exist, so CatmanBinFile stays
        /// non-null until Dispose sets it to null.
        /// </summary>
        private cCatmanBinaryFileReader m_CatmanBinFile;
        public cCatmanBinaryFileReader CatmanBinFile
        {
            get
            {
                return m_CatmanBinFile;
            }
        }

        /// <summary>
        /// A missing file leaves this recording without a group or recorders, and no exception is
        /// thrown here.
        /// </summary>
        public BinaryRecording(string strFile) : base(strFile)
        {
            m_CatmanBinFile = new cCatmanBinaryFileReader();
            if (!File.Exists(Filename))
            {
                return;
            }
            m_Group = AddGroup("Group1");
            LoadBinaryData(strFile);
        }

        private DataGroup m_Group;

        /// <summary>
        /// Header rewriting must run before grouping, because grouping reads the dX0 values that
        /// SetTimesChannelInfos replaces.
        /// </summary>
        private void LoadBinaryData(string strFullFilename)
        {
            if (File.Exists(Filename))
            {
                m_CatmanBinFile.ConnectCatmanBinaryFile(strFullFilename);
            }
            // A file without channel headers leaves the group with no recorders.
            if (CatmanBinFile.ChannelHeaderInfos.Count < 1)
            {
                return;
            }
            if (!SetTimesChannelInfos())
            {
                return;
            }
            double X0 = 0, XStep = 1;
            List<TimeGroup> TimeGroups = new List<TimeGroup>();
            // Each channel joins the first group whose X0 and XStep match exactly (double ==), and
            // otherwise starts a new group. For example, channels with (0, 0.001), (0, 0.001) and
            // (0.3, 0.001) give two groups: the first two together and the third alone.
            for (int i = 0; i < CatmanBinFile.ChannelHeaderInfos.Count; i++)
            {
                bool bAdd = false;
                if (!CatmanBinFile.ChannelHeaderInfos[i].IsTimeChannel)
                {
                    X0 = CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.dX0;
                    XStep = CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.dXStep;
                    for (int j = 0; j < TimeGroups.Count; j++)
                    {
                        if (X0 == TimeGroups[j].X0 && XStep == TimeGroups[j].XStep)
                        {
                            bAdd = true;
                            TimeGroups[j].Channels.Add(CatmanBinFile.ChannelHeaderInfos[i]);
                            break;
                        }
                    }
                    if (!bAdd)
                    {
                        var item = new TimeGroup(X0, XStep);
                        item.Channels.Add(CatmanBinFile.ChannelHeaderInfos[i]);
                        TimeGroups.Add(item);
                    }
                }
            }
            // Recorders are numbered from 1 in the order their groups were first seen. The first
            // channel of each group supplies the header for the recording time. For NTP and IRIG
            // channels, that header holds the shared reference date.
            for (int i = 0; i < TimeGroups.Count; i++)
            {
                string RecorderName = string.Format("Recorder{0}", i + 1);
                var hearderinfo = TimeGroups[i].Channels[0];
                BinaryRecorder Recorder = new BinaryRecorder(this, RecorderName, strFullFilename, m_Group, hearderinfo);
                Recorder.X0 = TimeGroups[i].X0;
                Recorder.XStep = TimeGroups[i].XStep;
                Recorder.BinChannelHeaders.Clear();
                for (int j = 0; j < TimeGroups[i].Channels.Count; j++)
                {
                    Recorder.BinChannelHeaders.Add(TimeGroups[i].Channels[j]);
                }
                if (Recorder.Valid)
                {
                    // Each valid recorder overwrites Comment, so the last one added decides the
                    // recording's comment.
                    Comment = Recorder.Comment;
                    m_Group.AddRecorder(Recorder);
                }
                else
                {
                    Recorder.Dispose();
                }
            }
        }

        /// <summary>
        /// Only non-time channels are changed. The first NTP or IRIG channel met becomes the
        /// reference: its date and time of day are cached and its dX0 is set to 0. Every later NTP
        /// or IRIG channel gets the cached date and time of day, and its dX0 becomes cachedTOD -
        /// TOD. For example, a reference at TOD 100.5 and a later channel at 100.2 give that
        /// channel dX0 = 0.3. Other types take their date from DateTimeOfMeasurement and keep their
        /// dX0.
        /// </summary>
        private bool SetTimesChannelInfos()
        {
            int cachedYearDay = 0;
            int cachedYear = 0;
            double cachedTOD = 0.0;
            bool bfill = false;
            for (int i = 0; i < CatmanBinFile.ChannelHeaderInfos.Count; i++)
            {
                if (!CatmanBinFile.ChannelHeaderInfos[i].IsTimeChannel)
                {
                    double d0 = CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.dX0;
                    var TimeCannelType = CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.TimeCannelType;
                    int year;
                    int yeardy;
                    double TOD;
                    switch (TimeCannelType)
                    {
                        case cCatmanBinaryFileReader.enumTimeChannelType.NTP_Time:
                            NTPConvert(CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.dX0, out year, out yeardy, out TOD);
                            if (bfill)
                            {
                                // Only the time of day enters the difference, so a different day
                                // or year is not reflected in dX0.
                                if (year == cachedYear && yeardy == cachedYearDay && TOD == cachedTOD)
                                {
                                    d0 = 0;
                                }
                                else
                                {
                                    d0 = cachedTOD - TOD;
                                }
                            }
                            else
                            {
                                cachedYear = year;
                                cachedYearDay = yeardy;
                                cachedTOD = TOD;
                                d0 = 0;
                                bfill = true;
                            }
                            CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.Year = cachedYear;
                            CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.YearDay = cachedYearDay;
                            CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.TimeOfDay = cachedTOD;
                            CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.dX0 = d0;
                            break;
                        // Uses the same cache as the NTP case, so an IRIG channel can take an NTP
                        // channel as its reference and the other way round.
                        case cCatmanBinaryFileReader.enumTimeChannelType.IRIG_Time:
                            IRIGConvert(CatmanBinFile.ChannelHeaderInfos[i].HeaderData.DateTimeOfMeasurement, CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.dX0, out year, out yeardy, out TOD);
                            if (bfill)
                            {
                                if (year == cachedYear && yeardy == cachedYearDay && TOD == cachedTOD)
                                {
                                    d0 = 0;
                                }
                                else
                                {
                                    d0 = cachedTOD - TOD;
                                }
                            }
                            else
                            {
                                cachedYear = year;
                                cachedYearDay = yeardy;
                                cachedTOD = TOD;
                                d0 = 0;
                                bfill = true;
                            }
                            CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.Year = cachedYear;
                            CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.YearDay = cachedYearDay;
                            CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.TimeOfDay = cachedTOD;
                            CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.dX0 = d0;
                            break;
                        default:
                            DateTime dt = CatmanBinFile.ChannelHeaderInfos[i].HeaderData.DateTimeOfMeasurement;
                            CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.Year = dt.Year;
                            CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.YearDay = dt.DayOfYear;
                            TimeSpan tspan = dt.TimeOfDay;
                            CatmanBinFile.ChannelHeaderInfos[i].PerceptionHeader.TimeOfDay = tspan.TotalSeconds;
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// IRIGDateTime counts seconds from January 1, 0:00 of the year in DateTimeOfMeasurement.
        /// For example, 2682000 (31 days plus 3600 s) gives YearDay 32 and TimeOfDay 3600 in that
        /// year.
        /// </summary>
        private void IRIGConvert(DateTime DateTimeOfMeasurement, double IRIGDateTime, out int Year, out int YearDay, out double TimeOfDay)
        {
            DateTime irigBaseDate = new DateTime(DateTimeOfMeasurement.Year, 1, 1, 0, 0, 0, 0);
            // integPart holds the whole seconds and decPart the whole milliseconds of the
            // fraction; d is what remains below one millisecond. For example, 12.3456 gives 12,
            // 345 and about 0.0006. Only the whole seconds and milliseconds are added to the base
            // date, and d is added to its time of day.
            double integPart = Math.Floor(IRIGDateTime);
            double decPart = Math.Floor((IRIGDateTime - integPart) * 1000);
            double d = IRIGDateTime - integPart - (decPart / 1000);
            DateTime pcDate = irigBaseDate.AddSeconds(integPart).AddMilliseconds(decPart);
            Year = pcDate.Year;
            YearDay = pcDate.DayOfYear;
            TimeSpan ts = pcDate.TimeOfDay;
            TimeOfDay = ts.TotalSeconds + d;
        }

        /// <summary>
        /// NTPDateTime counts seconds from the start of 1970 and is split the same way as in
        /// IRIGConvert. For example, 86400.25 gives year 1970, YearDay 2 and TimeOfDay 0.25, up to
        /// rounding in d.
        /// </summary>
        private bool NTPConvert(double NTPDateTime, out int Year, out int YearDay, out double TimeOfDay)
        {
            DateTime NTPBaseDate = new DateTime(1970, 1, 1);
            double integPart = Math.Floor(NTPDateTime);
            double decPart = Math.Floor((NTPDateTime - integPart) * 1000);
            double d = NTPDateTime - integPart - (decPart / 1000);
            DateTime pcDate = NTPBaseDate.AddSeconds(integPart).AddMilliseconds(decPart);
            Year = pcDate.Year;
            YearDay = pcDate.DayOfYear;
            TimeSpan ts = pcDate.TimeOfDay;
            TimeOfDay = ts.TotalSeconds + d;
            return true;
        }

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool m_bDisposed;
        /// <summary>
        /// Holds the key (X0, XStep) and the headers of the non-time channels that share it, in
        /// file order.
        /// </summary>
        private class TimeGroup
        {
            public double X0;
            public double XStep;
            public List<cChannelHeaderInfo> Channels = new List<cChannelHeaderInfo>();

            public TimeGroup(double dX0, double dXStep)
            {
                this.X0 = dX0;
                this.XStep = dXStep;
            }
        }

        /// <summary>
        /// Only drops the reader reference, and a second call returns at once.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (m_bDisposed)
            {
                return;
            }
            else
            {
                if (isDisposing)
                {
                    m_CatmanBinFile = null;
                }
                m_bDisposed = true;
            }
        }
        #endregion
    }
}
