/*
 * PowerOn behaviour, whose request gets order code 1002 when it is constructed.
 */
using Melvato.Net;

namespace Melvato.BzProduct.Functional.AgentController.Behaviour
{
    public class PowerOnBehaviour : AbstractBehaviour
    {
        public override void Initialize(ref AgentRequest request)
        {
            request.OrderCode = 1002;
        }
    }
}
