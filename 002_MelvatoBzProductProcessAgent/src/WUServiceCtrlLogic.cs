/*
 * Reports whether any update service registered with a new Windows Update Agent
 * UpdateServiceManager has an ID equal to the fixed constant.
 */
using System;

namespace Melvato.BzProduct.Process.Agent
{
    public class WUServiceCtrlLogic
    {
        private const string SERVICE_ID_WSUSSERVER = "3da21691-e39d-4da6-8a4b-b43877bcb1b7";

        public static bool isUseWsus()
        {
            WUApiLib.UpdateServiceManager serviceManager = new WUApiLib.UpdateServiceManager();
            foreach (WUApiLib.IUpdateService2 service in serviceManager.Services)
            {
                // The comparison is ordinal and case-sensitive, so an ID that differs only in
                // letter case does not match.
                if (WUServiceCtrlLogic.SERVICE_ID_WSUSSERVER.Equals(service.ServiceID))
                {
                    return true;
                }
            }
            // Also reached when no services are registered.
            return false;
        }
    }
}
