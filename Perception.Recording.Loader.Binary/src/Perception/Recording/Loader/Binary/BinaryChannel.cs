/*
 * Exposes one channel of a Catman binary recording. The constructor copies the name, unit, X
 * origin and step, sample count and channel ID from the channel header. Waveform and GetMinMax
 * read samples through the owning recorder's binary file reader. The VNorms getter creates a
 * single BinaryVNorm on first access, and that norm later calls GetMinMax for its display range.
 * File reads and this one-time setup share one per-channel lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using Perception.Recording.Loader.Base;
using Perception.Core.Diagnostics;
using SELDAVIK_CatmanBinaryFileReader;


namespace Perception.Recording.Loader.Binary
{
    /// <summary>
    /// This class represents a Channel of a binary Recording
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    internal class BinaryChannel : DataChannel
    {
        /// <summary>
        /// Marks that the norm has been added, so VNorms creates it at most once.
        /// </summary>
        private bool m_bVNormSet = false;

        /// <summary>
        /// X origin, read from the header's extra block; it becomes the norm's start time.
        /// </summary>
        double m_dX0;
        double m_dXStep;

        String m_strFullFileName;
        /// <summary>
        /// Total sample count, which bounds the chunked scan in GetMinMax.
        /// </summary>
        long m_nNumberOfSamples;

        /// <summary>
        /// Assigned with "as", so it is null for any other recorder type; reads then throw inside
        /// their try blocks and are logged.
        /// </summary>
        BinaryRecorder m_BinaryRecorder;

        int m_nChannelID;

        public override DataVNorms VNorms
        {
            get
            {
                // The first check skips the lock once the norm exists. The second check inside the
                // lock stops two threads that both saw false from each adding a norm.
                if (!m_bVNormSet)
                {
                    lock (m_MyLock)
                    {
                        if (!m_bVNormSet) //check during lock
                        {
                            DataVNorm Norm = ComputeVNorm();
                            AddVNorm(Norm);
                            // Set only after AddVNorm returns, so a thread passing the outer check
                            // never sees the flag before the norm is in base.VNorms.
                            m_bVNormSet = true;
                        }
                    }
                }
                return base.VNorms;
            }
        }

        private DataVNorm ComputeVNorm()
        {
            // The norm keeps a reference to this channel so it can later request the min and max
            // for its display range.
            return new BinaryVNorm(this, m_dX0, 0.0, 1.0);
        }

        internal BinaryChannel(DataRecorder Recorder, cChannelHeaderInfo ChannelHeader)
            : base(Recorder)
        {
            m_nChannelID = ChannelHeader.ChannelID;
            Name = ChannelHeader.HeaderData.ChannelName;
            YUnits = ChannelHeader.HeaderData.Unit;

            m_dX0 = ChannelHeader.PerceptionHeader.dX0;
            m_dXStep = ChannelHeader.PerceptionHeader.dXStep;

            m_nNumberOfSamples = ChannelHeader.HeaderData.ChannelLength;

            m_strFullFileName = Recorder.Recording.Filename;

            m_BinaryRecorder = Recorder as BinaryRecorder;

            m_bVNormSet = false;

        }


        /// <summary>
        /// Scans the whole channel in chunks of at most 50,000 samples and folds each chunk's
        /// MaxValue and MinValue into the running results. It returns false if a read yields null
        /// or throws, leaving any partial results. With zero samples it returns true and both
        /// outputs stay NaN.
        /// </summary>
        internal bool GetMinMax(out double dMax, out double dMin)
        {
            bool bSuccess = true;
            dMax = double.NaN;
            dMin = double.NaN;

            lock (m_MyLock)
            {
                try
                {
                    cWaveFormData Wave = null;
                    long nRemainingSamples = m_nNumberOfSamples;
                    // Sample offsets are 1-based here, and Waveform likewise rejects a FirstSample
                    // of 0. For 120,000 samples the reads start at 1, 50,001 and 100,001, with
                    // sizes 50,000, 50,000 and 20,000.
                    int nOffset = 1;
                    while (bSuccess && (nRemainingSamples > 0))
                    {
                        // The cast cannot overflow because the value is at most 50,000.
                        int nChunkSize = (int)Math.Min(nRemainingSamples, 50000L);
                        m_BinaryRecorder.BinaryRecording.CatmanBinFile.ReadWaveFormData(out Wave, m_nChannelID, nOffset, nChunkSize);
                        if (Wave != null)
                        {
                            // NaN marks "no chunk seen yet", so the first chunk seeds the result
                            // instead of being compared.
                            if (double.IsNaN(dMax))
                            {
                                dMax = Wave.MaxValue;
                            }
                            else
                            {
                                dMax = Math.Max(dMax, Wave.MaxValue);
                            }
                            if (double.IsNaN(dMin))
                            {
                                dMin = Wave.MinValue;
                            }
                            else
                            {
                                dMin = Math.Min(dMin, Wave.MinValue);
                            }
                            nOffset += nChunkSize;
                            nRemainingSamples -= nChunkSize;
                        }
                        else
                        {
                            bSuccess = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticsLogger.ReportException(ex);
                    bSuccess = false;
                }
            }

            return bSuccess;
        }


        /// <summary>
        /// Returns the reader's Values array for the requested range in Data. Data stays null when
        /// FirstSample is 0 or less, when the reader returns no wave, or when the read throws.
        /// </summary>
        public override void Waveform(DataSweep Sweep, int FirstSample, int ResultCount, out Object Data)
        {
            lock (m_MyLock)
            {
                Data = null;
                if (FirstSample > 0)
                {
                    try
                    {
                        cWaveFormData Wave = null;
                        m_BinaryRecorder.BinaryRecording.CatmanBinFile.ReadWaveFormData(out Wave, m_nChannelID, FirstSample, ResultCount);
                        if (Wave != null)
                        {
                            Data = Wave.Values;
                        }
                    }
                    catch (Exception ex)
                    {
                        DiagnosticsLogger.ReportException(ex);
                        Data = null;
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the file reads and the lazy norm setup for this channel.
        /// </summary>
        private object m_MyLock = new object();
    }
}
