/*
 * Carries an integer result code and a text message; construction and Clear both reset them to
 * zero and an empty string.
 */
namespace Melvato.BzProduct.Process.Agent
{
    class AgentLocalControlResult
    {
        public int ResultCode { get; set; }

        public string Message { get; set; }

        public AgentLocalControlResult()
        {
            Clear();
        }

        public void Clear()
        {
            this.ResultCode = 0;
            this.Message = string.Empty;
        }
    }
}
