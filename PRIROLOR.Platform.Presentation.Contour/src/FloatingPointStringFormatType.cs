using System;
using System.Configuration;
using Microsoft.Win32; // Using the Registry class


namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Contour UI floating point string format type class.
    /// </summary>
    public enum FloatingPointFormat
    {
        /// <summary>
        /// Engineering format with other SI standard quotient prefix.
        /// </summary>
        EngineeringFormatWithSIPrefixes,

        /// <summary>
        /// Engineering format with exponential power that is a multiple of 3 (i.e. 9.0e-3, 336.5, 6.4e5).
        /// </summary>
        EngineeringFormatWithExponents,

        /// <summary>
        /// Classic format with one digit, when required, followed by decimal part and exponential power (i.e. 9.0e-3, 3.365e2, 6.4e5).
        /// </summary>
        ScientificNotation,

        /// <summary>
        /// Scientific notation that omits the exponental power completely unless required (i.e. 9.0e-3, 3.365e2, 6.4e5 but 6.4 and omit 6.4e0).
        /// </summary>
        ScientificNotationTrimExponents
    }
    /// <summary>
    /// Contour UI floating point string format selector factory.
    /// </summary>
    public sealed class FloatingPointFormatSelectorFactory
    {
        // Singleton pattern
        private static IFloatingPointFormatSelector m_floatingPointFormatSelector;

        /// <summary>
        /// Provides access to the selector instance.
        /// </summary>
        /// <value>The selector instance.</value>
        public static IFloatingPointFormatSelector Instance
        {
            get
            {
                // The selector is created lazily. The stored format is loaded on first access and
                // is never re-read afterwards.
                if (m_floatingPointFormatSelector == null)
                {
                    m_floatingPointFormatSelector = new FloatingPointFormatSelector();
                    FloatingPointFormat format = ReadSelection();
                    // Assigning Selection also writes back to the registry. So the first access
                    // creates the key if it is missing and stamps the version.
                    m_floatingPointFormatSelector.Selection = format;
                }

                return m_floatingPointFormatSelector;
            }
        }

        /// <summary>
        /// Reads the selection.
        /// </summary>
        /// <returns></returns>
        private static FloatingPointFormat ReadSelection()
        {
            FloatingPointFormat format = FloatingPointFormat.EngineeringFormatWithSIPrefixes;

            // Build the sub key
            
            string rootFolder = ConfigurationManager.AppSettings["RootFolderName"];
            string rootFolderOrDefault = null;

            // Missing or empty settings fall back to the built-in names. Environment variables in
            // the settings are expanded. This path must match the one built in StoreSelection.
            if (!string.IsNullOrEmpty(rootFolder))
            {
                rootFolderOrDefault = Environment.ExpandEnvironmentVariables(rootFolder);
            }

            if (rootFolderOrDefault == null)
            {
                rootFolderOrDefault = "Lorvinia and Drabera";
            }

            string appFolder = ConfigurationManager.AppSettings["ApplicationFolderName"];
            string appFolderOrDefault = null;

            if (!string.IsNullOrEmpty(appFolder))
            {
                appFolderOrDefault = Environment.ExpandEnvironmentVariables(appFolder);
            }

            if (appFolderOrDefault == null)
            {
                appFolderOrDefault = "PRIROLOR Connect";
            }

            string subKey = "Software\\" + rootFolderOrDefault + "\\" + appFolderOrDefault;
            subKey += "\\Contour\\NumberFormat\\";

            object objRegKey = null;        // Registry object for reading value
            string regValue = string.Empty; // Registry value used to check what version user has on PC

            // Open the key with write permission
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(subKey, true);

            if (regKey != null)
            {
                // The "" default means a missing Version also fails the stamp check. Any key
                // without the expected stamp is ignored and the SI-prefix default is used.
                objRegKey = regKey.GetValue("Version", "");
                if (objRegKey != null)
                {
                    regValue = objRegKey as string;
                    if (regValue != "20180828")
                    {
                        regKey.Close();
                        return FloatingPointFormat.EngineeringFormatWithSIPrefixes;
                    }
                }

                objRegKey = regKey.GetValue("NumberFormat");
                if (objRegKey != null)
                {
                    // This unboxes the DWORD written by StoreSelection as an int. A value of
                    // another registry type would throw here.
                    format = (FloatingPointFormat)objRegKey;
                }

                regKey.Close();
            }
            
            return format;
        }

        /// <summary>
        ///   Defines a floating point formats selector.
        /// </summary>
        public interface IFloatingPointFormatSelector
        {
            /// <summary>
            ///   Used to access the selected floating point format.
            /// </summary>
            /// <value>The selected floating point format.</value>
            FloatingPointFormat Selection { get; set; }
        }

        /// <summary>
        ///   Defines a floating point format selector.
        /// </summary>
        public class FloatingPointFormatSelector : IFloatingPointFormatSelector
        {
            /// <summary>
            ///   Used to say which floating point format should be applied.
            /// </summary>
            private static FloatingPointFormat m_floatingPointFormat;

            /// <summary>
            ///   Initializes a new instance of the FloatingPointFormatSelector class.
            /// </summary>
            public FloatingPointFormatSelector()
            {
            }

            /// <summary>
            ///   Used to select how the floating values should be generated.
            /// </summary>
            /// <value>The selected floating point format.</value>
            public FloatingPointFormat Selection
            {
                get { return m_floatingPointFormat; }
                set 
                { 
                    // The backing field is static, so every selector instance shares one format.
                    // Every assignment persists it right away.
                    m_floatingPointFormat = value;
                    StoreSelection(m_floatingPointFormat);
                }
            }

            /// <summary>
            /// Stores the selection.
            /// </summary>
            /// <param name="format">The format.</param>
            private static void StoreSelection(FloatingPointFormat format)
            {
                // Build the sub key
                string rootFolder = ConfigurationManager.AppSettings["RootFolderName"];
                string rootFolderOrDefault = null;

                if (!string.IsNullOrEmpty(rootFolder))
                {
                    rootFolderOrDefault = Environment.ExpandEnvironmentVariables(rootFolder);
                }

                if (rootFolderOrDefault == null)
                {
                    rootFolderOrDefault = "Lorvinia and Drabera";
                }

                string appFolder = ConfigurationManager.AppSettings["ApplicationFolderName"];
                string appFolderOrDefault = null;

                if (!string.IsNullOrEmpty(appFolder))
                {
                    appFolderOrDefault = Environment.ExpandEnvironmentVariables(appFolder);
                }

                if (appFolderOrDefault == null)
                {
                    appFolderOrDefault = "PRIROLOR Connect";
                }

                string subKey = "Software\\" + rootFolderOrDefault + "\\" + appFolderOrDefault;
                subKey += "\\Contour\\NumberFormat\\";

                // Open the key with write permission
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(subKey, true);

                if (regKey == null)
                {
                    // A missing key is created and then reopened with write access.
                    regKey = Registry.CurrentUser.CreateSubKey(subKey);
                    regKey.Close();
                    regKey = Registry.CurrentUser.OpenSubKey(subKey, true);
                }

                if (regKey != null)
                {
                    // Store values using the methods SetValue.
                    regKey.SetValue("Version", "20180828");
                    regKey.SetValue("NumberFormat", (int)format);
                    regKey.Close();
                }
            }
        }
    }
}
