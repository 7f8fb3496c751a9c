using System;
using System.Collections.Generic;
using Perception.Common;
using RecordingInterface;
using Perception.Common.Automation;
using Perception.ManagedExport.ExportFramework;
using Perception.ManagedExport.ExportFramework.Enums;
using Perception.ManagedExport.ExportFramework.Helpers;
using Perception.ManagedExport.ExportFramework.Interfaces;
using Perception.Core.FileSystem;
using PerceptionCommon = Perception.Common;
using Perception.Properties;

namespace Perception.Scripting
{
  /// <summary>
  /// This class handles the export of raw trace.
  /// </summary>
  internal class ExportToExporter
  {
    #region Private Members
    /// <summary>
    /// ExportInfo
    /// </summary>
    private ExportInfo m_ExportInfo;
    /// <summary>
    /// Name of the output file
    /// </summary>
    private string m_strOutputFileName;
    private IExporterEx m_Exporter;
    private ExportStatus m_LastExportStatus;
    private int m_LastCompletion;
    #endregion

    #region Public Events
    /// <summary>
    /// completion of export action.
    /// </summary>
    public event CompletionChangedEventHandler        CompletionChanged;

    /// <summary>
    /// Status changed of export action.
    /// </summary>
    public event ProgressStatusChangedEventHandler    ProgressStatusChanged;

    /// <summary>
    /// Output file name changed of export action.
    /// </summary>
    public event EventHandler                         OutputNameChanged;
    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ExportToExporter"/> class.
    /// </summary>
    /// <param name="exportInfo">The export info.</param>
    public ExportToExporter(ExportInfo exportInfo)
    {
      m_ExportInfo = exportInfo;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Aborts the current export action.
    /// </summary>
    public void Abort()
    {
      // Abort does nothing until DoExport has created an exporter.
      if( this.m_Exporter != null)
      {
        this.m_Exporter.Abort();
      }
    }

    /// <summary>
    /// Executes the export action without return a result
    /// </summary>
    /// <param name="errorInfo">The error info.</param>
    /// <returns>Indicate whether execution success.</returns>
    public bool Execute( out string errorInfo )
    {
      errorInfo = string.Empty;

      // Only the names are passed on. The exporter and GetDataSources look the sources up again by
      // name, not through the dataSrc references.
      string[] dataSources = new string[m_ExportInfo.DataSources.Length];

      for(int index =0;index<m_ExportInfo.DataSources.Length;index++)
      {
        dataSources[index] = m_ExportInfo.DataSources[index].dataSrcName;
      }
      bool bFlag = false;
      try
      {
        // StartTime and EndTime are passed as stored. The swap done in ParameterVerification is
        // local to that method and does not reorder them here.
        bFlag = DoExport( m_ExportInfo.StartTime, m_ExportInfo.EndTime, dataSources, out errorInfo);        
      }
      catch ( Exception ex )
      {
        // Any exception from the export becomes a false result carrying the exception message, so
        // Execute itself does not throw for export errors.
        errorInfo = ex.Message;
        return false;
      }
      // When DoExport returns false, its own errorInfo is overwritten with the generic failure
      // text.
      if ( !bFlag )
      {
        errorInfo = Resources.USERKEY_EXPORT_Export_Failed;
        return false;
      }
      else
      {
        return true;
      }
    }

    #endregion

    #region Internal Properties
    /// <summary>
    /// Gets the name of the output file.
    /// </summary>
    /// <value>The name of the output file.</value>
    internal string OutputFileName
    {
      get
      {
          return m_strOutputFileName;
      }
    }

    /// <summary>
    /// Gets the status.
    /// </summary>
    /// <value>The status.</value>
    internal ExportStatus Status
    {
      get
      {
        // Before any export has started, this returns the default ExportStatus value.
        if( this.m_Exporter != null)
        {
          return this.m_Exporter.Status;
        }
        return default(ExportStatus);
      }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Does the export.
    /// </summary>
    /// <param name="startTime">The start time.</param>
    /// <param name="endTime">The end time.</param>
    /// <param name="ds">The ds array.</param>
    /// <param name="errorInfo">The error info.</param>
    /// <returns>Indicates whether export succeed.</returns>
    private bool DoExport(double startTime, double endTime, string[] ds, out string errorInfo)
    {
      // Get the recording
      IRecording iActiveRecording = RecordingHelper.GetActiveRecording();

      double startTimeToUse = Math.Min(startTime, endTime);
      double endTimeToUse = Math.Max(startTime, endTime);

      // An unknown format name gives a null exporter. The caller then reports the generic
      // export-failed text, because the empty errorInfo set here is replaced.
      IExporter exporter = ExportFactory.Create( this.m_ExportInfo.ExportFormatName);
      if(exporter == null)
      {
        errorInfo = string.Empty;
        return false;
      }

      // get the current recordings storage location.
      string currentRecordingStorageLocation = RecordingHelper.GetRecordingStorageLocation();

      // export the data-sources
      this.m_Exporter = exporter as IExporterEx;

      // Settings are loaded before the file name is formatted, because SetOutputName reads
      // FormattedFileName, OverwriteFiles and AutoNumberValue from the exporter.
      this.m_Exporter.LoadSettings(this.m_ExportInfo.ExportSetup);

      // The exporter's own form is suppressed because this export runs without user interaction.
      this.m_Exporter.ShowStandardForm = false;

      this.m_Exporter.FormattedFileName = SetOutputName(this.m_Exporter.FormattedFileName, iActiveRecording, currentRecordingStorageLocation);

      IExportResampleSerializationCallback serializationProvider = this.m_ExportInfo as IExportResampleSerializationCallback;
      if (serializationProvider != null)
      {
        // Resampling is switched on only for a style other than None. With None the step is still
        // set to the sources' own sample step.
        this.m_Exporter.ResamplingEnabled = serializationProvider.SyncResampleStyle != ExportResampleStyle.None;
        switch (serializationProvider.SyncResampleStyle)
        {
          case ExportResampleStyle.Custom:
            // The custom rate is a frequency and the step is its reciprocal, so 2000 gives a step
            // of 0.0005. A rate of 0 gives an infinite step under double division rather than an
            // exception.
            this.m_Exporter.SyncExportXStep = 1.0 / serializationProvider.SyncResampleCustomRate;
            break;
          case ExportResampleStyle.HighestRate:
            // The HighestRate and LowestRate steps are computed over the same ordered range that
            // is passed to the exporter.
            this.m_Exporter.SyncExportXStep = GetXStepForHighRate(startTimeToUse, endTimeToUse, ds);
            break;
          case ExportResampleStyle.LowestRate:
            this.m_Exporter.SyncExportXStep = GetXStepForLowRate(startTimeToUse, endTimeToUse, ds);
            break;
          case ExportResampleStyle.None:
          default:
            this.m_Exporter.SyncExportXStep = CommonAutomation.GetSampleXStep(ds);
            break;
        }

        this.m_Exporter.ResampleAsync = serializationProvider.AsyncResampleStyle != ExportResampleAsyncStyle.None;
        switch (serializationProvider.AsyncResampleStyle)
        {
          case ExportResampleAsyncStyle.Inherited:
            // Inherited takes the sync step that was just set in the switch above, so this switch
            // must come after that one.
            this.m_Exporter.AsyncExportXStep = this.m_Exporter.SyncExportXStep;
            break;
          case ExportResampleAsyncStyle.Custom:
            this.m_Exporter.AsyncExportXStep = 1.0 / serializationProvider.AsyncResampleCustomRate;
            break;
          case ExportResampleAsyncStyle.None:
          default:
            this.m_Exporter.AsyncExportXStep = CommonAutomation.GetSampleXStep(ds);
            break;
        }
      }
      else
      {
        this.m_Exporter.ResamplingEnabled = false;
        this.m_Exporter.SyncExportXStep = CommonAutomation.GetSampleXStep(ds);
        this.m_Exporter.ResampleAsync = true;
        this.m_Exporter.SyncExportXStep = this.m_Exporter.SyncExportXStep;
      }

      bool bResult = false;

      // The start manager stays blocked for the whole export. The finally block releases it even
      // when Export throws, so the block never outlives this call.
      PerceptionCommon.StartManager.Instance.Block(this, "Waiting for export to complete");
      try
      {
        // Zero completion is reported before subscribing, so listeners start from 0 even if the
        // exporter never raises a completion event.
        Ex_CompletionChanged(0);
        this.m_Exporter.CompletionChanged += Ex_CompletionChanged;
        this.m_Exporter.ProgressStatusChanged += Ex_ProgressStatusChanged;

        Dictionary<string, string> dict = new Dictionary<string, string>
        {
          { PlaceHolders.RECORDING_STORAGE_LOCATION, currentRecordingStorageLocation },
          { PlaceHolders.RECORDING_NAME, RecordingHelper.GetExportRecordingName() },
        };

        this.m_Exporter.Export(iActiveRecording, Perception.ManagedExport.ExportFramework.Helpers.DataSourceHelper.GetDataSrcFromDataSourceArray(ds), startTimeToUse, endTimeToUse, dict);

        // The handlers are detached only on the normal path. If Export throws, they stay attached
        // to m_Exporter.
        this.m_Exporter.CompletionChanged -= Ex_CompletionChanged;
        this.m_Exporter.ProgressStatusChanged -= Ex_ProgressStatusChanged;
        // Success and the error text come from the exporter's Result, not from an exception. A
        // failed export that does not throw still returns false here.
        bResult = this.m_Exporter.Result.Success;
        errorInfo = this.m_Exporter.Result.LocalDescription;
        string exportSettings = String.Empty;
        this.m_Exporter.SaveSettings(out exportSettings);
      }
      finally
      {
        PerceptionCommon.StartManager.Instance.Unblock(this);
      }
      return bResult;

    }

    /// <summary>
    /// Gets the x-step for low rate.
    /// </summary>
    /// <param name="startTime">The start time.</param>
    /// <param name="endTime">The end time.</param>
    /// <param name="ds">The ds.</param>
    /// <returns></returns>
    private double GetXStepForLowRate(double startTime, double endTime, string[] ds)
    {
      var dataSources = GetDataSources(ds);
      return GetXStep(startTime, endTime, dataSources, true);
    }

    /// <summary>
    /// Gets the x-step for high rate.
    /// </summary>
    /// <param name="startTime">The start time.</param>
    /// <param name="endTime">The end time.</param>
    /// <param name="ds">The ds.</param>
    /// <returns></returns>
    private double GetXStepForHighRate(double startTime, double endTime, string[] ds)
    {
      var dataSources = GetDataSources(ds);
      return GetXStep(startTime, endTime, dataSources, false);
    }

    /// <summary>
    /// Gets the x-step.
    /// </summary>
    /// <param name="startTime">The start time.</param>
    /// <param name="endTime">The end time.</param>
    /// <param name="dataSources">The data sources.</param>
    /// <param name="getLargestXStep">if set to <c>true</c> [get largest x step].</param>
    /// <returns></returns>
    private double GetXStep(double startTime, double endTime, IEnumerable<IDataSrc> dataSources, bool getLargestXStep)
    {
      // The seed is the identity for the chosen comparison: 0.0 for Max and Double.MaxValue for
      // Min. If no source yields any segment, that seed is returned unchanged, so LowestRate gives
      // a step of 0.0 and HighestRate gives Double.MaxValue.
      double result = getLargestXStep ? 0.0 : Double.MaxValue;
      double startTimeToUse = startTime;
      double endTimeToUse = endTime;
      foreach (IDataSrc dataSource in dataSources)
      {
        IDataSrc ds = dataSource;
        if (ds != null)
        {
          object dataSourceData;
          // Only results that come back as IDataSegments are examined. Sources that return any
          // other shape add nothing to the result.
          ds.Data(startTimeToUse, endTimeToUse, out dataSourceData);
          IDataSegments dataSegments = dataSourceData as IDataSegments;
          if (dataSegments != null)
          {
            foreach (IDataSegment segment in dataSegments)
            {
              if (segment != null)
              {
                // The largest sample interval belongs to the slowest source, so LowestRate asks
                // for it. The smallest interval belongs to the fastest source, so HighestRate asks
                // for it. For intervals of 0.001 and 0.01, the largest is 0.01 (100 Hz) and the
                // smallest is 0.001 (1 kHz).
                if (getLargestXStep)
                {
                  result = Math.Max(segment.SampleInterval, result);
                }
                else
                {
                  result = Math.Min(segment.SampleInterval, result);
                }
              }
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Gets the data sources.
    /// </summary>
    /// <param name="dataSourceNames">The data source names.</param>
    /// <returns></returns>
    private IEnumerable<IDataSrc> GetDataSources(string[] dataSourceNames)
    {
      List<IDataSrc> result = new List<IDataSrc>();
      // A new data manager instance is created on each call and used only for the pool lookup.
      DataSrcManager.DataManager dataManager = new DataSrcManager.DataManagerClass();
      foreach (String name in dataSourceNames)
      {
        // Names that are not in the pool, or whose entry has no data source, are skipped, so the
        // list can be shorter than the input or empty.
        DataSrcManager.PoolEntry entry = dataManager.PoolEntries[name] as DataSrcManager.PoolEntry;
        if (entry != null)
        {
          IDataSrc ds = entry.DataSource;
          if (ds != null)
          {
            result.Add(ds);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Sets the output name.
    /// </summary>
    /// <param name="formattedFileName">The formatted file name.</param>
    /// <param name="recording">The recording.</param>
    /// <param name="currentRecordingStorageLocation">The current recording storage location.</param>
    /// <returns></returns>
    private string SetOutputName(string formattedFileName, IRecording recording, string currentRecordingStorageLocation)
    {
      // Replacing with current trigger number.
      if (formattedFileName.Contains(PlaceHolders.RECORDING_TRIGGER))
      {
        int trgNr = this.m_ExportInfo.TriggerNr;
        // Trigger numbers up to 999 are zero-padded to three digits, so 7 becomes "007" and 42
        // becomes "042"; from 1000 on the plain number is used, so 1234 stays "1234".
        if (trgNr > 999)
        {
          formattedFileName = formattedFileName.Replace(PlaceHolders.RECORDING_TRIGGER, trgNr.ToString());
        }
        else
        {
          formattedFileName = formattedFileName.Replace(PlaceHolders.RECORDING_TRIGGER, trgNr.ToString("000"));
        }
      }

      FileNameBuilder builder = new FileNameBuilder();
      builder.FormattedFile = formattedFileName;
      builder.OverWriteFiles = m_Exporter.OverwriteFiles;
      builder.AutoNumberStart = m_Exporter.AutoNumberValue;

      // Send the filename just as the user typed it - don't decompose it
      return FileNameBuilder.Build(builder, new FileNameBuildInfoFromRecording(recording), currentRecordingStorageLocation);
    } 

    /// <summary>
    /// Exs the progress status changed.
    /// </summary>
    /// <param name="status">The status.</param>
    private void Ex_ProgressStatusChanged(ExportStatus status)
    {
      m_LastExportStatus = status;
      // OutputNameChanged fires only when the exporter's output name differs from the last one
      // seen, so listeners are not notified again for repeated progress updates with the same
      // name.
      if (m_strOutputFileName != this.m_Exporter.OutputFileName)
      {
        m_strOutputFileName = this.m_Exporter.OutputFileName;
        if (OutputNameChanged != null)
          OutputNameChanged(this, new EventArgs());
      }
      if (ProgressStatusChanged != null)
        ProgressStatusChanged(status);
    }

    /// <summary>
    /// Exs the completion changed.
    /// </summary>
    /// <param name="completion">The completion.</param>
    private void Ex_CompletionChanged(double completion)
    {
      // The fractional completion is truncated toward zero, so 99.9 is reported as 99.
      m_LastCompletion = (int)completion;
      if (CompletionChanged != null)
        CompletionChanged(m_LastCompletion);
    }
    #endregion

  }

  /// <summary>
  /// This class is used to store and validate user input of an export
  /// </summary>
  internal class ExportInfo : IExportResampleSerializationCallback
  {
    #region Private Members
    private string      m_strExportFormatName;
    private double      m_dStartTime;
    private double      m_dEndTime;
    private string      m_strExportSetup;
    private TraceDataInfo[] m_aDataSources;
    private int         m_nTriggerNr;

    private ExportResampleStyle _syncResampleStyle;
    private double _syncResampleCustomRate;
    private ExportResampleAsyncStyle _asyncResampleStyle;
    private double _asyncResampleCustomRate;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="ExportInfo"/> class.
    /// </summary>
    /// <param name="exportFormatName">Name of the export format.</param>
    /// <param name="startTime">The start time.</param>
    /// <param name="endTime">The end time.</param>
    /// <param name="exportSetup">The export setup.</param>
    /// <param name="dataSources">The data sources.</param>
    /// <param name="triggerNr">The trigger nr.</param>
    public ExportInfo(string exportFormatName, double startTime, double endTime, string exportSetup, TraceDataInfo[] dataSources, int triggerNr, ExportResampleStyle syncResampleStyle, double syncResampleCustomRate, ExportResampleAsyncStyle asyncResampleStyle, double asyncResampleCustomRate )
    {
      m_strExportFormatName = exportFormatName;
      m_dStartTime          = startTime;
      m_dEndTime            = endTime;
      m_strExportSetup      = exportSetup;
      m_aDataSources        = dataSources;
      m_nTriggerNr          = triggerNr;

      _syncResampleStyle       = syncResampleStyle;
      _syncResampleCustomRate  = syncResampleCustomRate;
      _asyncResampleStyle      = asyncResampleStyle;
      _asyncResampleCustomRate = asyncResampleCustomRate;
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets the name of the export format.
    /// </summary>
    /// <value>The name of the export format.</value>
    public string ExportFormatName
    {
      get
      {
        return m_strExportFormatName;
      }
    }

    /// <summary>
    /// Gets the start time.
    /// </summary>
    /// <value>The start time.</value>
    public double StartTime
    {
      get
      {
        return m_dStartTime;
      }
    }

    /// <summary>
    /// Gets the end time.
    /// </summary>
    /// <value>The end time.</value>
    public double EndTime
    {
      get
      {
        return m_dEndTime;
      }
    }

    /// <summary>
    /// Gets the export setup.
    /// </summary>
    /// <value>The export setup.</value>
    public string ExportSetup
    {
      get
      {
        return m_strExportSetup;
      }
    }

    /// <summary>
    /// Gets the data sources.
    /// </summary>
    /// <value>The data sources.</value>
    public TraceDataInfo[] DataSources
    {
      get
      {
        return m_aDataSources;
      }
    }

    /// <summary>
    /// Gets the trigger nr.
    /// </summary>
    /// <value>The trigger nr.</value>
    public int TriggerNr
    {
      get
      {
        return m_nTriggerNr;
      }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Parameters the verification.
    /// </summary>
    /// <param name="errorInfo">The error info.</param>
    /// <returns></returns>
    public bool ParameterVerification( out string errorInfo )
    {
      if ( DataSources == null )
      {
        errorInfo = Resources.USERKEY_EXPORT_NoTracesFoundToBeExported;
        return false;
      }

      if ( DataSources.Length < 1 )
      {
        errorInfo = Resources.USERKEY_EXPORT_NoTracesFoundToBeExported;
        return false;
      }

      // Only the first entry is checked for a data source and sweeps; later entries are not
      // checked here.
      if ( DataSources[0].dataSrc == null )
      {
        errorInfo = Resources.USERKEY_EXPORT_NoDataFound;
        return false;
      }

      if ( DataSources[0].dataSrc.Sweeps == null)
      {
        errorInfo = Resources.USERKEY_EXPORT_NoDataFound;
        return false;
      }

      double startTime = StartTime;
      double endTime   = EndTime;
      // The range is checked in either order, so a reversed start and end are accepted. Only equal
      // times are rejected.
      if ( startTime > endTime )
      {
        startTime = EndTime;
        endTime   = StartTime;
      }

      if ( endTime == startTime )
      {
        errorInfo = Resources.USERKEY_EXPORT_NoDataFoundStarEndTimeTheSame;
        return false;
      }
      errorInfo = string.Empty;
      return true;
    }
    #endregion

    #region IExportResampleSerializationCallback Members
    ExportResampleStyle IExportResampleSerializationCallback.SyncResampleStyle
    {
      get
      {
        return _syncResampleStyle;
      }
      set
      {
        _syncResampleStyle = value;
      }
    }

    double IExportResampleSerializationCallback.SyncResampleCustomRate
    {
      get
      {
        return _syncResampleCustomRate;
      }
      set
      {
        _syncResampleCustomRate = value;
      }
    }

    ExportResampleAsyncStyle IExportResampleSerializationCallback.AsyncResampleStyle
    {
      get
      {
        return _asyncResampleStyle;
      }
      set
      {
        _asyncResampleStyle = value;
      }
    }

    double IExportResampleSerializationCallback.AsyncResampleCustomRate
    {
      get
      {
        return _asyncResampleCustomRate;
      }
      set
      {
        _asyncResampleCustomRate = value;
      }
    }
    #endregion
  }

  /// <summary>
  /// This structure is used when exporting raw trace.
  /// It specifies from which dataSrc we will communicate and
  /// what is the name of the data source object eg: Average, F1, F2, InputA etc.,
  /// </summary>
  public struct TraceDataInfo
  {
    /// <summary>
    /// The data src.
    /// </summary>
    public IDataSrc dataSrc;
    /// <summary>
    /// The data source name.
    /// </summary>
    public string dataSrcName;

    /// <summary>
    /// Initializes a new instance of the <see cref="TraceDataInfo"/> struct.
    /// </summary>
    /// <param name="dataSourceName">Name of the data source.</param>
    /// <param name="dataSrc">The data src.</param>
    public TraceDataInfo(string dataSourceName, IDataSrc dataSrc)
    {
      // Assigning a fresh default instance to this first sets every field before the constructor
      // returns, as a struct constructor must.
      this = new TraceDataInfo();
      this.dataSrcName = dataSourceName;
      this.dataSrc = dataSrc;
    }
  }

}
