using Melvato.Net;


namespace Melvato.BzProduct.Functional.AgentController.Behaviour
{
    public class ShutDownBehaviour
        : AbstractBehaviour
    {
        /// <summary>
        /// When true, Execute shows a local dialog first and sends the request through
        /// base.Execute only once it is confirmed.
        /// </summary>
        readonly bool _Confirm;
        
        public ShutDownBehaviour()
        {
            this.How.AddAttribute("ShutdownMode", "Immediately");
        }

        public ShutDownBehaviour(string message, int waitTime, BTN_TYPE type, bool confirmable)
        {
            this.How.AddAttribute("ShutdownMode", "TimerMode");
            this.How.AddAttribute("Message", message);
            this.How.AddAttribute("WaitTime", waitTime.ToString());
            this.How.AddAttribute("BtnType", type.ToString());
            _Confirm = confirmable;
        }

        public override void Initialize(ref AgentRequest request)
        {
            // Shutdown requests go out with order code 2020 whatever the mode.
            request.OrderCode = 2020;
        }

        public override NcResponse Execute()
        {
            if (_Confirm)
            {
                using (ShutdownRequestForm form = new ShutdownRequestForm())
                {
                    var result = form.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return new NcResponse(false, "キャンセルされました");
                    }
                    // Once confirmed, the request goes out as in the unconfirmed case.
                    return base.Execute();
                }               
            }
            else
            {
                return base.Execute();
            }
        }
    }
}
