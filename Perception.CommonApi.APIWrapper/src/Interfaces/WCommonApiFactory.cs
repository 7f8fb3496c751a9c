using Hbm.Api.Common;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper;
using Perception.Driver.Base;
using Perception.Driver.CommonAPI;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Hands out the wrapper's environment (one per process) and turns scanned devices into the
    /// driver's scanned-mainframe handlers.
    /// </summary>
    internal class WCommonApiFactory
    {
        private static readonly object s_lock = new object();
        private static WCommonApiFactory s_instance;
        private static IDrvCommonMFFactory s_mfFactory = new DrvCommonMFFactory();

        private WEnvironment m_environment;
        private CommonApiFacade m_facade;

        private WCommonApiFactory()
        {
            // Runs the enum checks and starts the vendor logger before the first vendor call.
            EnumHelper.EnsureConstructorInitializes();
            m_facade = new CommonApiFacade(DaqEnvironment.GetInstance());
            m_environment = new WEnvironment(m_facade);
        }

        public static WCommonApiFactory Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null)
                    {
                        s_instance = new WCommonApiFactory();
                    }
                    return s_instance;
                }
            }
        }

        /// <summary>
        /// Closes the running measurement; the next Instance starts afresh.
        /// </summary>
        public static void DestroyInstance()
        {
            lock (s_lock)
            {
                if (s_instance != null)
                {
                    s_instance.m_facade.StopDaq();
                    s_instance.m_facade.CloseMeasurement();
                    s_instance = null;
                }
            }
        }

        public WEnvironment CommonApiEnvironment
        {
            get { return m_environment; }
        }

        public static bool IsSupportedType(string moduleType)
        {
            return s_mfFactory.IsSupportedType(moduleType);
        }

        /// <summary>
        /// Only QuantumX devices are wrapped by a scan, so every device is a IQXDevice here.
        /// </summary>
        public static DrvScannedMF Create(IDevice device)
        {
            return s_mfFactory.Create(device as IQXDevice);
        }
    }
}
