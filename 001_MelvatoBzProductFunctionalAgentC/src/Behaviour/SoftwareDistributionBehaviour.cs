/*
 * Records the control code as the request's order code and the target id as a TargetID attribute
 * in How. Initialize does nothing, and Execute returns a new NcResponse without calling
 * base.Execute.
 */
using Melvato.Net;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.AgentController.Behaviour
{
    public class SoftwareDistributionBehaviour
        : AbstractBehaviour
    {
        /// <summary>
        /// Not read anywhere in the code shown.
        /// </summary>
        private const int FUNCTION_ID = 4400;

        private const string TARGET_ID   = "TargetID";

        public SoftwareDistributionBehaviour(AgentControlCode mode, int targetID)
        {
            this.How.OrderCode = (int)mode;
            this.How.AddAttribute(TARGET_ID, targetID.ToString());
        }

        public override void Initialize(ref AgentRequest request)
        {
            
        }

        public override NcResponse Execute()
        {
            return new NcResponse();
        }
    }
}
