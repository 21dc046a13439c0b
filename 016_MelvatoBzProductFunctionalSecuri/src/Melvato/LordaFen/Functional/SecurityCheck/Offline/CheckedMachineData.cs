/*
 * Pairs an MCID with an asset number; both stay writable after construction.
 */
namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    class CheckedMachineData
    {
        /// <summary>
        /// Stores both arguments as given, with no checks, so null or empty values pass through.
        /// </summary>
        public CheckedMachineData(string mcid, string assetNo)
        {
            this.MCID = mcid;
            this.AssetNo = assetNo;
        }
        public string MCID { get; set; }
        public string AssetNo { get; set; }
    }
}
