using Melvato.Net;

namespace Melvato.LordaFen.Functional.AgentController.Behaviour
{
    public class PingBehaviour : AbstractBehaviour
    {
        public override void Initialize(ref AgentRequest request)
        {
            request.OrderCode = 1001;
        }
    }
}
