/*
 * Base for agent behaviours: each pairs a request (How) with a target agent list (Who), and a
 * subclass fills in the request by overriding Initialize, which runs once during construction.
 */
using System;
using Melvato.Net;

namespace Melvato.BzProduct.Functional.AgentController.Behaviour
{
    public abstract class AbstractBehaviour : IAgentBehaviour
    {
        AgentRequest _request;
        AgentInfoList _target;

        public abstract void Initialize(ref AgentRequest request);

        protected AbstractBehaviour()
        {
            _request = new AgentRequest();
            // Initialize runs inside the base constructor, before any subclass constructor body,
            // so an override should touch only the request it is passed.
            Initialize(ref _request);
        }

        public virtual string Name
        {
            // Strips "Behaviour" from the type name, e.g. PingBehaviour gives "Ping";
            // AgentBehaviourManager compares this to the requested name.
            get { return this.GetType().Name.Replace("Behaviour", ""); }
        }

        public virtual AgentRequest How
        {
            get { return _request; }
            set { _request = value; }
        }
        public virtual AgentInfoList Who
        {
            get { return _target; }
            set { _target = value; }
        }

        /// <summary>
        /// 重载此方法，完成对象执行
        /// </summary>
        public virtual NcResponse Execute()
        {
            throw new NotImplementedException();
        }
    }
}
