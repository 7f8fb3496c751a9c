using System.Windows.Forms;
using Perception.Win32.ShellFileOperation;

namespace Perception.Scripting
{
	/// <summary>
	/// Handles the copy of files using a background thread
	/// </summary>
	internal class FileAsyncCopy : FileAsyncCopyMoveBase
	{
		#region Transfer thread

		public FileAsyncCopy(FileTransferInformation[] transferInfo, IWin32Window ownerWindow)
			: base(transferInfo, ownerWindow)
		{

		}

		#endregion

		/// <summary>
		/// Selects the shell copy operation; the base class runs the transfer on a background
		/// thread.
		/// </summary>
		protected override FileOperations Operation { get { return FileOperations.FO_COPY; } }
	}
}
