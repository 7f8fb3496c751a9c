using System.Windows.Forms;
using Perception.Win32.ShellFileOperation;

namespace Perception.Scripting
{
	/// <summary>
	/// Handles the move of files using a background thread
	/// </summary>
	internal class FileAsyncMove : FileAsyncCopyMoveBase
	{
		#region Transfer thread

		public FileAsyncMove(FileTransferInformation[] transferInfo, IWin32Window ownerWindow)
			: base(transferInfo, ownerWindow)
		{

		}
		#endregion

		/// <summary>
		/// Selects the shell move, so the source files are gone once the transfer succeeds.
		/// </summary>
		protected override FileOperations Operation { get { return FileOperations.FO_MOVE; } }

	}
}
