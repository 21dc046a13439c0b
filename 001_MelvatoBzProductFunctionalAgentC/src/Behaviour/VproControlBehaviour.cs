/*
 * Runs a power command against each agent in Who through a controller obtained from BzEnvironment.
 * The order code set by the constructor chooses power on, power off, reset or state check. Each
 * per-agent method turns the controller's numeric return into an NcResponse, and Execute gathers
 * the failing ones into one response keyed by agent. Background execution is refused, and the wait
 * cursor is restored on every exit path.
 */
using System;
using System.Collections.Generic;

using Melvato.Net;
using Melvato.Gui.Dialog;
using Melvato.Gui.Util;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.AgentController.Behaviour
{
    public class VproControlBehaviour
     : AbstractBehaviour
    {
        private const string TIMEOUT = "TimeOut";
        /// <summary>
        /// Parsed once in the constructor as the lowest timeout accepted.
        /// </summary>
        private const string TIMEOUT_DEFAULT = "10000";        
        private const string BACKGROUND = "Background";

        public int TimeOut { get; set; }
        public bool IsBackground { get; set; }           

        public VproControlBehaviour
         (AgentControlCode mode
             , int timeout
             , bool isBackground
             )
        {
            // The timeout never drops below 10000: a request for 3000 becomes 10000, while 20000
            // is kept.
            this.TimeOut = Math.Max(Int32.Parse(TIMEOUT_DEFAULT), timeout);                       
            this.IsBackground = isBackground;            

            // The order code picks the operation in Execute's switch: 1201 power on, 1202 off,
            // 1203 reset, 1204 state.
            this.How.OrderCode = (int)mode;
            this.How.AddAttribute(TIMEOUT, this.TimeOut.ToString());
            this.How.AddAttribute(BACKGROUND, this.IsBackground.ToString());
        }

        public override void Initialize(ref AgentRequest request)
        {            
        }

        public override NcResponse Execute()
        {
            // Only foreground execution is handled; a background request throws before the cursor
            // changes or any agent is contacted.
            if (this.IsBackground) { throw new System.NotSupportedException(); }

            IVproController control = null;            
            CursorControl.WaitCursor();            
            NcResponse response = new NcResponse();
            try 
            {
                // An exception while obtaining the controller is caught below and returned as an
                // error response.
                control = BzEnvironment.GetVproController();

                foreach (AgentInfo agent in this.Who)
                {
                    NcResponse result = null;
                    // Marks the caller's AgentInfo as vPro, so the change remains on the shared
                    // object after this call.
                    agent.Classification = AgentInfo.AgentClassification.VPro;

                    // Any code other than 1201 to 1204 leaves result null, so that agent adds
                    // nothing to the response.
                    switch (this.How.OrderCode)
                    {
                        case 1201: result = PowerOn(control, this.TimeOut, agent); break;
                        case 1202: result = PowerOff(control, this.TimeOut, agent); break;
                        case 1203: result = PowerReset(control, this.TimeOut, agent); break;
                        case 1204: result = PowerState(control, this.TimeOut, agent); break;
                    };

                    // Each failure sets the error flag and adds an entry keyed by machine name, or
                    // by IPv4 when the name is empty. The result code is overwritten each time, so
                    // the last failing agent's code is the one kept.
                    if (result != null && result.IsError())
                    {
                        response.SetError(true);
                        response.SetResultCode(result.GetResultCode());
                        response.AddResultSet(new KeyValuePair<string, string>(
                              string.IsNullOrEmpty(agent.MachineName) ? agent.IpAddressV4 : agent.MachineName // キー
                            , result.GetMessage(" ")
                            ));
                    }
                }
                return response;
            }
            catch (Exception e)
            {
                return new NcResponse(e);
            }
            finally
            {                
                CursorControl.DefaultCursor();
            }
        }

        /// <summary>
        /// Success means the controller returned 0; the returned value also becomes the result
        /// code, and its message comes from GetMeErrorMessage.
        /// </summary>
        public NcResponse PowerOn(IVproController control, int timeout, AgentInfo agent)
        {
            try
            {
                // The first argument is true when the agent has no IP address. The password is
                // decrypted only when one is set; otherwise null is passed.
                uint rslt = control.PowerOn(
                      string.IsNullOrEmpty(agent.IpAddress) ? true : false
                    , agent.MachineName
                    , agent.IpAddressV4
                    , agent.AuthUserName
                    , string.IsNullOrEmpty(agent.AuthPassword) ? null : agent.AuthPassword.Decrypt
                    , string.Empty
                    , timeout);
                // Converts the controller's unsigned result to int for the response code.
                return new NcResponse(rslt == 0, (int)rslt, control.GetMeErrorMessage(rslt));
            }
            catch (Exception e)
            {
                return new NcResponse(e);
            }
        }

        /// <summary>
        /// Same calling pattern and result mapping as PowerOn, through the controller's PowerOff.
        /// </summary>
        public NcResponse PowerOff(IVproController control, int timeout, AgentInfo agent)
        {
            try
            {
                uint rslt = control.PowerOff(
                      string.IsNullOrEmpty(agent.IpAddress) ? true : false
                    , agent.MachineName
                    , agent.IpAddressV4
                    , agent.AuthUserName
                    , string.IsNullOrEmpty(agent.AuthPassword) ? null : agent.AuthPassword.Decrypt
                    , string.Empty
                    , timeout);
                return new NcResponse(rslt == 0, (int)rslt, control.GetMeErrorMessage(rslt));
            }
            catch (Exception e)
            {
                return new NcResponse(e);
            }
        }

        /// <summary>
        /// Same calling pattern and result mapping as PowerOn, through the controller's Reset.
        /// </summary>
        public NcResponse PowerReset(IVproController control, int timeout, AgentInfo agent)
        {
            try
            {
                uint rslt = control.Reset(
                      string.IsNullOrEmpty(agent.IpAddress) ? true : false
                    , agent.MachineName
                    , agent.IpAddressV4
                    , agent.AuthUserName
                    , string.IsNullOrEmpty(agent.AuthPassword) ? null : agent.AuthPassword.Decrypt
                    , string.Empty
                    , timeout);
                return new NcResponse(rslt == 0, (int)rslt, control.GetMeErrorMessage(rslt));
            }
            catch (Exception e)
            {
                return new NcResponse(e);
            }
        }

        /// <summary>
        /// Success means PowerCheck returned 0. Unlike the other power methods, the response code
        /// is the state read back through the ref parameter, not the call's return value.
        /// </summary>
        public NcResponse PowerState(IVproController control, int timeout, AgentInfo agent)
        {        
            try
            {
                // Starts at 0, so a call that never writes it reports state 0.
                uint state = (uint)0;
                return new NcResponse(control.PowerCheck(
                      string.IsNullOrEmpty(agent.IpAddress) ? true : false
                    , agent.MachineName
                    , agent.IpAddressV4
                    , agent.AuthUserName
                    , string.IsNullOrEmpty(agent.AuthPassword) ? null : agent.AuthPassword.Decrypt
                    , string.Empty
                    , timeout
                    , ref state) == 0, (int)state);
            }
            catch (Exception e)
            {
                return new NcResponse(e);
            }
        }
    }
}
