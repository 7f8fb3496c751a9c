using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Perception.Recording.Loader.Base;
using Perception.Core.Diagnostics;
using RecordingInterface;
using SELDAVIK_CatmanBinaryFileReader;

namespace Perception.Recording.Loader.Binary
{
    /// <summary>
    /// This Recording Loader for binary recordings file type
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BinaryRecordingLoader : DataRecordingLoader, IRecordingLoader
    {
        /// <summary>
        /// Returns 50 to claim a file and 0 to decline it. The cheap extension test runs before the
        /// header is opened.
        /// </summary>
        public override int CanLoadRecording(String Name)
        {
            //File extension check - faster. only load if name has .bin extension
            String BinaryExtension = Path.GetExtension(Name);
            if (String.IsNullOrEmpty(BinaryExtension)) return 0;
            //there gotta be an extension
            if (String.Equals(BinaryExtension, ".Bin", StringComparison.CurrentCultureIgnoreCase))
            {
                if (this.IsBinaryCatmanFile(Name))
                    return 50; //has sig bytes & header info -> do it!
            }
            return 0;
        }

        /// <summary>
        /// Any exception from the header check counts as "not a Catman file" so probing never
        /// throws.
        /// </summary>
        private bool IsBinaryCatmanFile(string mBinaryFileName)
        {
            var binaryFileReader = new cCatmanBinaryFileReader();
            try //chk if it is the cm bin file (based on header content)
            {
                return binaryFileReader.IsCatmanBinaryFile(mBinaryFileName);
            }
            catch
            {
                return false;
            }
            finally
            {
                binaryFileReader = null;
            }
        }

        public override String Description
        {
            get
            {
                return "Catman Binary datafiles";
            }
        }

        public override String Extension
        {
            get
            {
                return "Bin";
            }
        }


        /// <summary>
        /// No format check happens here; callers are expected to have used CanLoadRecording first.
        /// </summary>
        public override IRecording LoadRecording(String Name)
        {
            return new BinaryRecording(Name);
        }
    }
}
