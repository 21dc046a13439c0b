/*
 * Holds one registry search rule: its rule id plus the key, subkey and entry it names.
 */
namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{

    public class RegSearchInfoResponseData
    {
        public string RuleId { get; set; }

        public string RegKey { set; get; }

        public string RegSubKey { set; get; }

        public string RegEntry { set; get; }
	}
}
