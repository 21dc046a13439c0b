using System.Linq;
using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Tests
{
    /// <summary>The progress window of the check (run under xvfb-run -a) names the policy and its version.</summary>
    public class SecurityCheckProgressFormTests
    {
        [Fact]
        public void PolicyNameAndVersionAreShown()
        {
            using (var form = new SecurityCheckProgressForm("Test policy", "7.3", false))
            {
                string text = form.Controls.Find("labelPolicy", true).Single().Text;
                Assert.Contains("Test policy", text);
                Assert.Contains("7.3", text);
            }
        }
    }
}
