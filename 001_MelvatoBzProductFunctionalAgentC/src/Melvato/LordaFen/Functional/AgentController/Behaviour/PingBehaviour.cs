/*
 * Ping behaviour, whose request gets order code 1001 when it is constructed.
 */
using Melvato.Net;

namespace Melvato.BzProduct.Functional.AgentController.Behaviour
{
    public class PingBehaviour : AbstractBehaviour
    {
        public override void Initialize(ref AgentRequest request)
        {
            request.OrderCode = 1001;
        }
    }
}
