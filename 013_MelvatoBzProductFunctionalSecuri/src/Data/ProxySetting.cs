/*
 * Holds the proxy choices the proxy dialog reads and writes, with the password kept in encrypted
 * form.
 */
namespace Melvato.BzProduct.Functional.SecurityCheck.Gui.Data
{
    public class ProxySetting
    {
        public bool UseProxy { get; set; }

        public bool UseIE { get; set; }

        public string Url { get; set; }

        public int Port { get; set; }

        public bool UserCertify { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
