using Perception.Interfaces;

namespace Perception.Sheets.eDrive
{
    /// <summary>The object manager outside programs reach while the eDrive sheet runs: the program's restrictions.</summary>
    public class eDriveObjectManager : IPerceptionObjectManager
    {
        private static readonly eDriveObjectManager s_instance = new eDriveObjectManager();

        public static eDriveObjectManager Instance
        {
            get { return s_instance; }
        }

        public IRestrictionsManager RestrictionsObjectManager
        {
            get { return PerceptionObjectManager.Instance.RestrictionsObjectManager; }
        }
    }
}
