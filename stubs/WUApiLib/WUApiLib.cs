// Stand-in for the COM interop types of the Windows Update Agent (wuapi.dll, "WUApiLib") that
// 002 WUServiceCtrlLogic uses. This host has no Windows Update Agent, so the service manager
// lists the update services that are registered here: none.
using System.Collections;
using System.Collections.Generic;

namespace WUApiLib
{
    /// <summary>A registered update service (only the members the agent reads).</summary>
    public interface IUpdateService2
    {
        string ServiceID { get; }
    }

    /// <summary>The update service manager: enumerates the registered update services.</summary>
    public class UpdateServiceManager
    {
        private readonly List<IUpdateService2> services = new List<IUpdateService2>();

        /// <summary>Registered services; empty on a host without the Windows Update Agent.</summary>
        public IEnumerable Services
        {
            get { return services; }
        }
    }
}
