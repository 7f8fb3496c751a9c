/*
 * Holds one process-wide MUVersion setting, Basic until changed, and maps it to a localized title.
 * The only instance is created lazily through Instance.
 */
using System;

namespace Perception.Sheets.MU
{
   public class MUVersionInfo
   {
      /// <summary>
      /// Marking the field volatile, together with the double-checked lock in Instance, means only
      /// one instance is created and other threads see it fully built.
      /// </summary>
      private static volatile MUVersionInfo m_Instance;
      private static Object syncRoot = new Object();

      private MUVersion _version;
      public MUVersion Version
      {
         get { return _version; }
         set { _version = value; }
      }

      public static MUVersionInfo Instance
      {
         get
         {
            // check if already instantiated
            if (m_Instance == null)
            {
               // lock before creation
               lock (syncRoot)
               {
                  // check if already instantiated
                  if (m_Instance == null)
                  {
                     // create instance
                     m_Instance = new MUVersionInfo();

                  }


               }
            }

            return m_Instance;

         }

      }

      /// <summary>
      /// Being private, the constructor forces all access through Instance.
      /// </summary>
      private MUVersionInfo()
      {
         _version = MUVersion.Basic;

      }
      public string VersionAsTitle
      {
         get
         {
            // Values outside the three named versions fall back to the Basic title.
            switch (_version)
            {
               case MUVersion.Basic:
                  return Perception.Sheets.MU.Properties.Resources.IDS_MUVersion_Basic;
               case MUVersion.Advanced:
                  return Perception.Sheets.MU.Properties.Resources.IDS_MUVersion_Advanced;
               case MUVersion.Dynamic:
                  return Perception.Sheets.MU.Properties.Resources.IDS_MUVersion_Dynamic;
               default:
                  return Perception.Sheets.MU.Properties.Resources.IDS_MUVersion_Basic;
            }
         }
      }
   }
}
