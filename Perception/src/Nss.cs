using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Diagnostics;

using Perception.NSS;
using Perception.Win32;

namespace Perception
{
  #region NSSFileManager - This class manages a persistent stream

  /// <summary>
  /// This is the class used by Engine and Shell to manage a Record file.
  /// </summary>
  internal class Nss : IDisposable
  {
    const string STR_STOREROOT     = "System";
    const string c_CompressedWorkbenchExtension   = ".cVWB";
    const string c_UncompressedWorkbenchExtension = ".pVWB";

    static Dictionary<string, GenericPair<int, Nss>> m_dctOpenFiles = new Dictionary<string, GenericPair<int, Nss>>(3);

    #region Data Members

    bool                m_bDisposed;
    string              _filename;

    NSSFiles            m_NssFile;
    INSSStorage         m_StoreRoot;
    INSSStorage         m_StoreSystem;
    bool                m_bNoFileOperation;
    static object       s_objLock = new object();
    #endregion

    static bool _useCompressionPreference = false;
    bool _useCompression;

    static Nss()
    {
      // Updae WorkbenchCompression if it exists in the settings.
      // It may not exist, if the using application was built before workbench compression
      // was introduced.
      SettingsProperty prop = Properties.Settings.Default.Properties["WorkbenchCompression"];
      // The setting may be missing from the application's settings, and reading an undefined
      // setting by name would throw, so its presence is checked first.
      if (prop != null)
      {
        // Any value above zero turns compression on.
        _useCompressionPreference = Properties.Settings.Default.WorkbenchCompression > 0;
      }
      else
      {
        _useCompressionPreference = false;
      }

      Core.Property.PropertyChanged.HookPropertyChanged(Properties.Settings.Default, OnSettingsChanged);
    }

    private static void OnSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "WorkbenchCompression")
      {
        SettingsProperty prop = Properties.Settings.Default.Properties[e.PropertyName];
        if (prop != null)
        {
          _useCompressionPreference = Properties.Settings.Default.WorkbenchCompression > 0;
        }
        else
        {
          _useCompressionPreference = false;
        }
      }
    }

    Nss(string filename)
    {
      _filename = filename;
      // Compression is fixed when the instance is built; later preference changes affect only
      // instances created afterwards.
      UpdateCompressionFromFile();
    }

    internal static bool UseStreamCompressionAsDefault
    {
      get { return _useCompressionPreference; }
      set
      {
        // Changing this affects DefaultExtenstion and instances created later, not files already
        // open.
        if (_useCompressionPreference != value)
        {
          _useCompressionPreference = value;
        }
      }
    }

    bool UseCompression { get { return _useCompression; } }

    #region IDisposable Members

    // FD569, Dec 2013: 
    // This method creates a dummy nss file, or opens an existing one.
    // Before this change, it can only open existing dummy file. Change is needed
    // because async event task could try to write data header after the live recording
    // session is closed. 
    public static Nss CreateFrom(RecordingInterface.IRecording Recording, INSSStorage Root, INSSStorage System)
    {
      if (Recording == null 
        || Root == null 
        || System == null 
        )
        throw new InvalidDataException(Properties.Resources.IDS_MSG_INVALIDNSSDATA);


      if (String.IsNullOrEmpty(Recording.Filename))
        throw new InvalidDataException();

      bool error;
      Nss nss = GetNss(Recording.Filename, out error);

      // The flag returned here is "created new": false means the path was already open and only a
      // reference was added.
      if (!error)
        return nss; //This file is already open - adding a reference

      // The storages belong to the live recording, so this instance must not touch the file
      // itself; UpdateCreationTime checks this flag.
      nss.m_bNoFileOperation = true;
      nss.m_StoreRoot = Root;
      nss.m_StoreSystem = System;

      return nss; //a new dummy file
    }


    #region NSS Open / Create

    /// <summary>
    /// Open an existing NSS file through the NSS storage library.
    /// </summary>
    /// <param name="FileName">Filename to open</param>
    /// <returns>Nss object for newly opened file, or null if open fails</returns>
    static private Nss OpenNssFileInternal(string FileName)
    {
      bool createdNew;
      Nss nss = GetNss(FileName, out createdNew);
        
      if (!createdNew)
        return nss; //This file is already open - adding a reference


      //Create a new one

      bool  bSuccess    = false;

      try
      {
	      FileInfo fileInfo = new FileInfo(FileName);

        if (!fileInfo.Exists)
        {
          Trace.TraceWarning(String.Format(Properties.Resources.IDS_MSG_FILENOTFOUND, FileName));
          return null;
        }

        //File Exists
        nss.m_NssFile = new NSSFiles();
        nss.m_NssFile.OpenStorage(FileName, nssFlags.READ | nssFlags.OPENEXIST, out nss.m_StoreRoot);
        if (null == nss.m_StoreRoot)
        {
	        Trace.TraceWarning(String.Format(Properties.Resources.IDS_MSG_INVALIDNSSFILE, FileName));
	        return null;
        }
        
        nss.m_StoreRoot.OpenStorage(STR_STOREROOT, nssFlags.READ | nssFlags.OPENEXIST, out nss.m_StoreSystem);
        if (null == nss.m_StoreSystem)
        {
          Trace.TraceWarning(String.Format(Properties.Resources.IDS_MSG_INVALIDNSSFILE, FileName));
	        return null;
	      }

        bSuccess = true;
      }
      catch(Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }
      finally
      {
        // Disposing a new instance removes its single table reference, so a failed open leaves no
        // entry behind for later opens of this path.
        if (!bSuccess)
        {
          if (nss != null) nss.Dispose();
          nss = null;
        }
      }
      return nss;
    }

    public static Nss OpenNssFile(string FileName)
    {
      Nss nss = null;

      try
      {
        nss = OpenNssFileInternal(FileName);
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }

      // FD19000: open recording file by getting a reference from recording manager
      if (nss == null)
        nss = GetNSSFromRecording(FileName, true);

      return nss;
    }


    static private Nss GetNSSFromRecording(string FileName, bool ReadOnly)
    {
      try
      {
        var mgr = GlobalManager.Instance.RecordingManager;
        var doc = mgr.OpenRecordings.GetItemByPath(FileName);
        if (doc == null)
          return null;

        RecordingInterface.IRecording recording = doc.RecordingInterface as RecordingInterface.IRecording;
        RecordingInterface.IExperiment exp = recording as RecordingInterface.IExperiment;
        if (exp == null)
          return null;

        Object root, system;
        exp.GetStorages(out root, out system);
        // Writing needs a recording that can save; reading accepts any recording, but both
        // storages are always required.
        if ((!ReadOnly && !exp.CanSave) || (root == null || system == null))
          return null;

        // Now we know live data file can be accessed.
        exp = null;
        doc = null;
        mgr = null;

        return CreateFrom(recording, root as INSSStorage, system as INSSStorage);
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }

      return null;
    }

    static private Nss CreateNssFileInternal(string FileName)
    {
      bool createdNew;
      Nss nss = GetNss(FileName, out createdNew);
      if (!createdNew)
        return nss; //This file is already open - adding a reference

      bool bSuccess = false;
      try
      {
        nss.m_NssFile = new NSSFiles();

        if (File.Exists(FileName))
        {
          // The creation time is touched before the existing file is reopened for update.
          nss.UpdateCreationTime();
          nssFlags flags = nssFlags.CREATE | nssFlags.ATOMIC | nssFlags.UPDATE | nssFlags.READ;

          // Single-file recordings open without creating a trailer.
          if (GlobalManager.Instance.GetSingleFileRecording())
            flags |= nssFlags.NOTRAILERCREATE;

          nss.m_NssFile.OpenStorage(FileName, flags, out nss.m_StoreRoot);
        }

        // Reached when the file did not exist or could not be opened for update; the file is then
        // created from scratch.
        if (null == nss.m_StoreRoot)
          nss.m_NssFile.CreateStorage(FileName, nssFlags.CREATE | nssFlags.ATOMIC | nssFlags.READ | nssFlags.WRITE, out nss.m_StoreRoot);

        if (null == nss.m_StoreRoot)
          return null;

        // The "System" sub-storage is opened if present and created otherwise; every region lives
        // beneath it.
        nss.m_StoreRoot.OpenStorage(STR_STOREROOT, nssFlags.CREATE | nssFlags.ATOMIC | nssFlags.UPDATE | nssFlags.READ, out nss.m_StoreSystem);
        if (null == nss.m_StoreSystem)
          nss.m_StoreRoot.CreateStorage(STR_STOREROOT, nssFlags.CREATE | nssFlags.ATOMIC | nssFlags.UPDATE | nssFlags.READ | nssFlags.WRITE, out nss.m_StoreSystem);

        if (null == nss.m_StoreSystem)
          return null;

        bSuccess = true;
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }
      finally
      {
        if (!bSuccess)
        {
          if (nss != null) nss.Dispose();
          nss = null;
        }
      }
      return nss;
    }

    public static Nss CreateNssFile(string FileName)
    {
      Nss nss = null;

      // FD19000: create a file refence through the recording manager instead of the nss DLL,
      //          so that we can open it for writing
      nss = GetNSSFromRecording(FileName, false);

      if (nss == null)
      {
        try
        {
          nss = CreateNssFileInternal(FileName);
        }
        catch (Exception ex)
        {
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        }
      }

      return nss;
    }
    #endregion

    public string FileName
    {
      get
      {
        return _filename;
      }
    }

    public static string DefaultExtenstion
    {
      get
      {
        if (UseStreamCompressionAsDefault)
        {
          return c_CompressedWorkbenchExtension;
        }
        return c_UncompressedWorkbenchExtension;
      }
    }

    void UpdateCompressionFromFile()
    {
      var filename = FileName;

      _useCompression = UseStreamCompressionAsDefault;
      if (!String.IsNullOrEmpty(filename))
      {
        var extension = Path.GetExtension(filename);
        // The extension, compared without regard to case, overrides the default: "x.CVWB" always
        // compresses, "x.pvwb" never does, and any other extension follows the preference at
        // construction time.
        if (String.Compare(extension, c_CompressedWorkbenchExtension, true) == 0)
        {
          _useCompression = true;
        }
        else if (String.Compare(extension, c_UncompressedWorkbenchExtension, true) == 0)
        {
          _useCompression = false;
        }
      }
    }

    bool RemoveNss(string FileName)
    {
      if (null == m_dctOpenFiles || null == FileName)
        return true;

      GenericPair<int, Nss> gList;

      lock (s_objLock)
      {
      if (m_dctOpenFiles.TryGetValue(FileName, out gList))
      {
        // The count started at 1 in GetNss; removing the entry at zero lets the next open of this
        // path build a fresh instance.
        --gList.Key;
        if (gList.Key <= 0)
          return m_dctOpenFiles.Remove(FileName);
        else
          m_dctOpenFiles[FileName] = gList;
      }
      }
      return false;
    }

    static Nss GetNss(string filename, out bool CreatedNew)
    {
      // An empty name gives null with CreatedNew false, so callers that return early on
      // !CreatedNew pass the null straight back.
      if (string.IsNullOrEmpty(filename))
      {
        Trace.TraceError("GetNss Failed, Filename is null or empty");
        CreatedNew = false;
        return null;
      }

      lock (s_objLock)
      {
        if (null == m_dctOpenFiles)
          m_dctOpenFiles =  new Dictionary<string,GenericPair<int,Nss>>(3);

        CreatedNew = false;

        try
        {
        GenericPair<int, Nss> file;
        // A path already in the table gets the same instance with its count raised by one, e.g. a
        // second open of "a.pVWB" makes the count 2 and both callers must dispose.
        if (m_dctOpenFiles.TryGetValue(filename, out file))
            {
                file.Key++;
                m_dctOpenFiles[filename] = file;
                return file.Value;
            }
        else
          {
            // The instance is registered before any storage is opened, so callers must dispose it
            // on failure to take it out of the table again.
            Nss nss = new Nss(filename);
          m_dctOpenFiles[filename] = new GenericPair<int, Nss>(1, nss);
            CreatedNew = true;
            return nss;
          }
      }
        catch (Exception ex)
        {
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);

          Trace.TraceError("GetNss Failed, Filename: {0}, Already in collection: {3}, Error:{1}{2}", filename, Environment.NewLine, ex.StackTrace, (m_dctOpenFiles.ContainsKey(filename)));
        }
      }
      return null;
    }

    private bool IsRegionAllowed(string RegionName)
    {
      var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(NssRegion));
      if (!converter.CanConvertFrom(typeof(Interfaces.Attributes.NssRegionDescriptionAttribute)))
        return false;

      var desc = new Interfaces.Attributes.NssRegionDescriptionAttribute(RegionName, "");
      var convertedValue = converter.ConvertFrom(desc);
      // Names that convert to a predefined NssRegion are refused here, so those regions can only
      // be reached through the NssRegion overloads.
      return !(convertedValue is NssRegion);
    }

    private bool GetRegionDescription(NssRegion Region, out Perception.Interfaces.Attributes.NssRegionDescriptionAttribute RegionDescription)
    {
      RegionDescription = null;
      var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(NssRegion));
      if (!converter.CanConvertTo(typeof(Interfaces.Attributes.NssRegionDescriptionAttribute)))
        return false;

      var desc = converter.ConvertTo(Region, typeof(Interfaces.Attributes.NssRegionDescriptionAttribute)) as Interfaces.Attributes.NssRegionDescriptionAttribute;
      // A region is usable only when both its store and its stream name are set.
      if (desc == null || string.IsNullOrEmpty(desc.Store) || string.IsNullOrEmpty(desc.Stream))
        return false;

      RegionDescription = desc;
      return true;
    }

    Core.Serialization.PersistStream ConvertIStreamToPersistStream(INSSStream Stream)
    {
      var comStream = Stream as System.Runtime.InteropServices.ComTypes.IStream;
      if (comStream == null)
        return null;

      System.Runtime.InteropServices.ComTypes.STATSTG statst;

      comStream.Stat(out statst, 0);

      Core.Serialization.PersistStream stream = new Core.Serialization.PersistStream();

      // The buffer is sized to the full stream length before copying it in one call.
      stream.Capacity = (int)statst.cbSize;
      comStream.CopyTo(stream, statst.cbSize, IntPtr.Zero, IntPtr.Zero);

      // Rewound so readers start at the first byte.
      stream.Position = 0;

      return stream;
    }

    /// <summary>
    /// Checks to see if the workbench contains data compatible with the Version 2 workbench from the 2DScan.
    /// </summary>
    /// <returns>True if the workbench contains Version 2 data</returns>
    public bool ContainsWorkbenchV2()
    {
      return ContainsNssRegion(NssRegion.Section);
    }

    /// <summary>
    /// Checks to see if the workbench contains data compatible with the Version 3 workbench from the 3DScan.
    /// </summary>
    /// <returns>True if the workbench contains Version 3 data</returns>
    public bool ContainsWorkbenchV3()
    {
      return ContainsNssRegion(NssRegion.Relief);
    }

    /// <returns>True if the workbench contains Version 6 data</returns>
    public bool ContainsWorkbenchV6()
    {
      // The combined flags are turned into a single store and stream name by the NssRegion
      // converter.
      return ContainsNssRegion(NssRegion.Metric | NssRegion.Section | NssRegion.Relief);
    }

    /// <summary>
    /// This method Check if NSS file contain particular region of data.
    /// </summary>
    /// <param name="Region">
    /// Regions to check if it is valid.
    /// For more information see Perception.RecordProcessor.NSS.NssRegion.
    /// </param>
    /// <returns> True if the Region is valid; false if not. </returns>
    /// />
    public bool ContainsNssRegion(NssRegion Region)
    {
      if (null == m_StoreSystem)
        return false;

      INSSStorage stream = null;
      try
      {
        Perception.Interfaces.Attributes.NssRegionDescriptionAttribute desc = null;
        if (!GetRegionDescription(Region, out desc))
          return false;

        m_StoreSystem.OpenStorage(desc.Store, nssFlags.CREATE | nssFlags.ATOMIC | nssFlags.UPDATE | nssFlags.READ, out stream);
        if (stream == null)
          return false;
        string dummyName;

        return NssElementExists(stream, desc.Stream, out dummyName);
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);

        return false;
      }
      finally
      {
        Misc.ReleaseComObject(stream);
      }
    }

    /// <summary>
    /// Check if the NSS Storage contains the elementn and returns the list of all elements with almost the same name.
    /// </summary>
    /// <param name="Store">Storage requested.</param>
    /// <param name="ElementName">Element Name to Check in existing element names.</param>
    /// <param name="originalElementName">The first element that closely matches the request.</param>
    /// <returns>If the element exists.</returns>
    private bool NssElementExists(INSSStorage Store, string ElementName, out string originalElementName)
    {
      originalElementName = ElementName;
      if (null == Store || string.IsNullOrEmpty(ElementName))
        return false;

      int count = 0;
      Store.GetElementCount(out count);

      // Element indices run from 1 to count inclusive.
      for (int i = 1; i <= count; i++)
      {
        string name;
        nssFlags flag;
        long size, time;

        Store.GetElementInfo(i, out name, out flag, out size, out time);

        // exact match, without tail or ---x for unfinished writing
        if (String.Compare(ElementName, name) == 0)
          return true;

        // 8 Mar 2004 FD 10616 Stream name might differ by a tail 'x' which means not finished
        //  called by Open() to verify the existence of stream name without 'x' added by Save()
        //  Because all streams are created with the tail 'x', this condition can only happen
        //  when the last stream gets clipped
        if (String.Compare(ElementName + "x", name) == 0)
          return true;

        if (ElementName.Contains("Setpoints") && name.Contains("Setpoints"))
        {
          originalElementName = name;
          return true;
        }

        string[] knownPatterns = { "ePowerSuite", "Setpoints" };
        foreach (var knownPattern in knownPatterns)
        {
          if (ElementName.Contains(knownPattern) && name.Contains(knownPattern))
          {
            var splittedName = name.Split('.');

            if (splittedName.Length == 2)
            {
              // Rebuilds a stored name into the requested form, e.g. "ePowerSuite.1234Abc" becomes
              // "ePowerSuite_Abc.1234": the first four characters after the dot move behind a new
              // dot.
              string convertedName = splittedName[0] + "_" + splittedName[1].Remove(0, 4) + "." + splittedName[1].Substring(0, 4);

              if (String.Compare(ElementName, convertedName) == 0)
              {
                originalElementName = name;
                return true;
              }
            }
          }
        }


      }
      return false;
    }

    public bool Open(NssRegion Region, out System.IO.Stream Data)
    {
      Data = null;

      Perception.Interfaces.Attributes.NssRegionDescriptionAttribute desc = null;
      if (!GetRegionDescription(Region, out desc))
        return false;

      return Open(desc.Store, desc.Stream, out Data);
    }

    /// <summary>
    /// This method opens an existing region and converts the data into a memory stream.
    /// </summary>
    /// <param name="DataName">Name of the region to open data from.</param>
    /// <param name="Data">Stream to store the data.</param>
    /// <returns>True if data is there and sucessfully retrieved; otherwise false.</returns>
    public bool Open(string DataName, out System.IO.Stream Data)
    {
      if (!IsRegionAllowed(DataName))
      {
        Data = null;
        return false;
      }

      // return the first data found, whether it is stored as data or xml
      var bRetVal = Open(DataName, DataName + ".data", out Data);
      if (!bRetVal)
        bRetVal = Open(DataName, DataName + ".xml", out Data);

      return bRetVal;
    }

    private bool Open(string RegionName, string DataName, out System.IO.Stream Data)
    {
      Data = null;
      if (null == m_StoreSystem)
        return false;

      INSSStorage structuredData = null;
      INSSStream stream = null;

      try
      {
        m_StoreSystem.OpenStorage(RegionName, nssFlags.READ | nssFlags.OPENEXIST, out structuredData);

        if (null == structuredData)
          return false;

        structuredData.OpenStream(DataName, nssFlags.READ | nssFlags.OPENEXIST, out stream);
        if (null == stream)
          // 8 Mar 2004 FD 10616 try original name with an 'x'
          structuredData.OpenStream(DataName + "x", nssFlags.READ | nssFlags.OPENEXIST, out stream);

        if (null == stream)
          return false;

        Data = ConvertIStreamToPersistStream(stream);

        return true;
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);

        return false;
      }
      finally
      {
        Misc.ReleaseComObject(stream);
        Misc.ReleaseComObject(structuredData);
      }
    }

    public bool Open(string regionName, out List<System.IO.Stream> dataStreams)
    {
      dataStreams = new List<Stream>();

      if (null == m_StoreSystem)
        return false;

      INSSStorage region = null;
      INSSStream stream = null;

      try
      {
        m_StoreSystem.OpenStorage(regionName, nssFlags.READ | nssFlags.OPENEXIST, out region);

        if (null == region)
          return false;

        int count;
        region.GetElementCount(out count);
        bool success = false;

        // Streams that cannot be opened are skipped; the result is true when at least one stream
        // was read, and the list is never null.
        for (int i = 1; i <= count; ++i)
        {
          string streamName;
          nssFlags flags;
          long size, time;
          region.GetElementInfo(i, out streamName, out flags, out size, out time);

          region.OpenStream(streamName, nssFlags.READ | nssFlags.OPENEXIST, out stream);
          if (null != stream)
          {
            var tempStream = ConvertIStreamToPersistStream(stream);
            dataStreams.Add(tempStream);
            Misc.ReleaseComObject(stream);
            stream = null;
            success = true;
          }
        }

        return success;
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);

        return false;
      }
      finally
      {
        Misc.ReleaseComObject(stream);
        Misc.ReleaseComObject(region);
      }
    }
    public bool Save(NssRegion Region, System.IO.Stream Data)
    {
      Perception.Interfaces.Attributes.NssRegionDescriptionAttribute desc = null;
      if (!GetRegionDescription(Region, out desc))
        return false;

      return Save(desc.Store, desc.Stream, Data);
    }

    /// <summary>
    /// This method opens an NSS file, converts a stream and writes it to the file, then closes it.  
    /// Designed to be used by computational engines so that no file handle needs to remain open.
    /// </summary>
    /// <param name="DataName">Data Name.</param>
    /// <param name="Data">Data to be stored.</param>
    /// <returns>True if save sucessful; otherwise false.</returns>
    public bool Save(string DataName, System.IO.Stream Data)
    {
      if (!IsRegionAllowed(DataName))
        return false;

      return Save(DataName, DataName + ".data", Data);
    }

    public bool SaveEx(string regionName, string streamName, System.IO.Stream dataStream)
    {
      if (!IsRegionAllowed(regionName))
        return false;

      // The stream name always gets ".data" appended, matching what Open(string, out Stream) looks
      // for first.
      return Save(regionName, streamName + ".data", dataStream);
    }

    nssFlags GetStreamFlags()
    {
      if (UseCompression)
        return nssFlags.CREATE | nssFlags.COMPRESS | nssFlags.ECC | nssFlags.WRITE;
      else
        return nssFlags.CREATE | nssFlags.ECC | nssFlags.WRITE;
    }

    bool Save(string RegionName, string DataName, System.IO.Stream Data)
    {
      if (null == m_StoreSystem || null == Data)
        return false;

      INSSStorage stream = null;
      INSSStream s1 = null;
      System.Runtime.InteropServices.ComTypes.IStream s2 = null;
      string _DataName = DataName;
      if (UseCompression)
        _DataName += "x";

      try
      {
        m_StoreSystem.OpenStorage(RegionName, nssFlags.CREATE | nssFlags.ATOMIC | nssFlags.UPDATE | nssFlags.READ, out stream);

        if (null == stream)
          m_StoreSystem.CreateStorage(RegionName, nssFlags.CREATE | nssFlags.ATOMIC | nssFlags.UPDATE | nssFlags.READ, out stream);

        if (null == stream)
          return false;

        string originalName;
        // Both the plain and the "x" names are removed before writing so only one copy of the data
        // survives, whichever compression setting wrote it last.
        if (NssElementExists(stream, DataName, out originalName))
          stream.DestroyElement(originalName);

        if (NssElementExists(stream, _DataName, out originalName))
          stream.DestroyElement(originalName);

        stream.CreateStream(_DataName, GetStreamFlags(), out s1);

        if (null == s1)
          return false;

        // The whole source is written from position 0, and the caller's position is restored
        // afterwards.
        long pos = Data.Position;
        byte[] bytes = new byte[Data.Length];
        Data.Position = 0;
        Data.Read(bytes, 0, bytes.Length);
        Data.Position = pos;

        s2 = (System.Runtime.InteropServices.ComTypes.IStream)s1;
        s2.Write(bytes, bytes.Length, IntPtr.Zero);

        return true;
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);

        return false;
      }
      finally
      {
        Misc.ReleaseComObject(s1);
        Misc.ReleaseComObject(stream);
        Misc.ReleaseComObject(s2);

        stream = null;
        s1 = null;
        s2 = null;
      }
    }

    #region Helper Functions

    /// <summary>
    /// Updates the creation time.
    /// </summary>
    private void UpdateCreationTime()
    {
      if (m_bNoFileOperation)
        return;

      // FD 19554: The OS can lock the file for a small amount of time.
      // One cause is when the Search program is open, and the workbench changes.
      // This issue should be addresed by the database design and software.  For now
      // update the creation time with a retry mechanism.
      const int MaxRetry = 30;
      // Up to 30 attempts 100 ms apart, about 3 seconds in all; a missing file counts as done, and
      // after the last failure the time is left unchanged.
      int count = 0;
      for (; count < MaxRetry; count++)
      {
        try
        {
          FileInfo fileInfo = new FileInfo(FileName);

          if (fileInfo.Exists)
          {
            fileInfo.CreationTime = DateTime.Now;
          }
        }
        catch
        {
          // Retrying shortly should allow the OS to unlock the file
          System.Threading.Thread.Sleep(100);
          continue;
        }
        // Successfuly updated the creation time. Exit the retry loop.
        break;
      }
    }
    #endregion

    ~Nss()
    {
      Dispose(false);
      // Dispose(false) releases nothing; reaching here means a holder never called Dispose and the
      // table still references this instance.
      percLib32.PERC_ASSERT_FAILURE_MSG("~Nss invoked. Nss object was not disposed explicitly!");
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Several holders share one instance per path, so only the call that drops the last reference
    /// flushes and releases the storages; earlier calls just decrement the count and leave
    /// m_bDisposed false so the remaining holders can still dispose.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!m_bDisposed)
      {
        if (disposing && RemoveNss(FileName))
        {
          // FD18667: call Flush, which calls NSSClose(), to process all pending
          // data sequentially from in-memory file before release the handle
          if (null != m_StoreSystem)
            m_StoreSystem.Flush();

          m_StoreSystem = null;

          if (null != m_StoreRoot)
            m_StoreRoot.Flush();

          m_StoreRoot = null;

          m_NssFile = null;

          _filename = null;
          
          m_bDisposed = true;

          // Forces a collection so released storage wrappers are finalized now rather than at some
          // later collection.
          Common.GCSupport.CollectNow();
        }
      }
    }

    #endregion
  }

  #endregion
}
