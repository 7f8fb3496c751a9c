using System;
using System.IO;
using Perception.Cloud.GUI;

namespace Perception.Cloud
{
    static class Program
    {
        /// <summary>
        /// CloudUploadTool.exe [arguments file]: runs the upload wizard with the arguments the program wrote; without
        /// them, beside an offline package (CloudDataset.zip), offers to upload that package.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            ToolArguments arguments = args.Length > 0 ? ToolArguments.Deserialize(File.ReadAllText(args[0])) : null;
            var userInterface = new UserInterface(arguments);
            if (arguments == null && File.Exists(ReportSaver.cPackageFile))
            {
                userInterface.RetryUpload(Path.GetFullPath(ReportSaver.cPackageFile));
            }
            else
            {
                userInterface.StartUI(null);
            }
        }
    }
}
