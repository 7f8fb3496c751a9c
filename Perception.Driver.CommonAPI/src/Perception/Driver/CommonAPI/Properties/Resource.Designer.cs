namespace Perception.Driver.CommonAPI.Properties
{
    /// <summary>
    /// The driver's strings, read from Resource.resx.
    /// </summary>
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Perception.Driver.CommonAPI.Properties.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string IDS_START_ACQUISITION_ERROR_CAPTION
        {
            get { return ResourceManager.GetString("IDS_START_ACQUISITION_ERROR_CAPTION"); }
        }

        internal static string IDS_START_ACQUISITION_ERROR_MSG
        {
            get { return ResourceManager.GetString("IDS_START_ACQUISITION_ERROR_MSG"); }
        }
    }
}
