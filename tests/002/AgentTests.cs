using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Xml;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.AgentController;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Melvato.Net;
using Melvato.Util;
using Xunit;

namespace Melvato.BzProduct.Process.Agent.Tests
{
    /// <summary>The agent service started in this process on the framework from bin/ (Env/ beside the assemblies).</summary>
    public class RunningAgent : BzAgentService, IDisposable
    {
        // CodeBase, not Location: the runner may run a shadow copy of this assembly; Env/ lies in bin/.
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(RunningAgent).Assembly.CodeBase).LocalPath);

        public RunningAgent()
        {
            NcManager.Startup(NcComponent.Agent, NcManager.StartupModeType.Normal, Bin);
            // A managed policy applied before (its file in Pref\Policy, its id and version in ParmEx).
            Directory.CreateDirectory(Path.Combine(Bin, "Pref", "Policy", "21", "1.0.0.1"));
            File.WriteAllText(Path.Combine(Bin, "Pref", "Policy", "21", "1.0.0.1", "ManagePolicy.xml"), "<ManagePolicy><Info ID=\"21\" Version=\"1.0.0.1\" Name=\"T\" /></ManagePolicy>");
            NotifyServerManager.SaveParmExManagePolicyInfo(21, "1.0.0.1");
            // The tenant options registration stores (none), which decide what the agent may use.
            RegistryUtil.SetString(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "PIC2", "");
            StartProcess();
        }

        public void Dispose()
        {
            StopProcess();
            Directory.Delete(Path.Combine(Bin, "Pref", "Policy", "21"), true);
            RegistryUtil.DeleteReg(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "PIC2");
        }
    }

    /// <summary>Windows operations that list a release user and another user, both enabled and unlocked.</summary>
    public class TwoUsersController : RecordingWindowsOperateController, IWindowsOperateController
    {
        public new string[] GetAllUserName() { return new[] { "release", "other" }; }

        public new List<OrderedDictionary> GetUserProperties(params string[] users)
        {
            return new List<OrderedDictionary>
            {
                new OrderedDictionary { { "Name", "release" }, { "UserFlags", 0x0200 } },
                new OrderedDictionary { { "Name", "other" }, { "UserFlags", 0x0200 } },
            };
        }
    }

    public class AgentTests : IClassFixture<RunningAgent>
    {
        /// <summary>After an unlock, a release user that is still there and enabled is not taken for deleted.</summary>
        [Fact]
        public void UnlockSeesTheEnabledReleaseUserAsNotDeleted()
        {
            MethodInfo deleted = typeof(NotifyServerManager).GetMethod("IsUnlockAccountDelete", BindingFlags.Static | BindingFlags.NonPublic);
            Assert.False((bool)deleted.Invoke(null, new object[] { new TwoUsersController(), "release" }));
        }

        /// <summary>A local program's ParmEx flag set then read back (process code 5000) through AgentLocalControl.</summary>
        [Fact]
        public void LocalControlSetsThenGetsParmExFlag()
        {
            AgentLocalControl control = new AgentLocalControl(BzCommunication.ConnectLocalAgent());
            try
            {
                Assert.Equal(0, control.RL_SetParmEx(AgentLocalControlModule.PARAMEX_ACT_SETTOBYTE.SetResApplyTestMode, (byte)1));
                NcResponse get = control.RL_GetParmEx(AgentLocalControlModule.PARMEX_ACT_GETTOBYTE.GetResApplyTestMode);
                Assert.True(get.IsSuccess());
                Assert.Equal(1, ((BdIntData)get.GetData()).IntValue);
            }
            finally
            {
                control.Disconnect();
            }
        }

        /// <summary>The agent's start applies the managed policy it applied before again.</summary>
        [Fact]
        public void StartAppliesTheStoredManagedPolicyAgain()
        {
            Assert.Equal("21", BzManagePolicy.GetPolicyInfoID());
            Assert.Equal("1.0.0.1", BzManagePolicy.GetPolicyInfoVersion());
        }

        static NcResponse SendRemote(AgentControlCode code, params string[] attributes)
        {
            AgentRequest request = new AgentRequest(code);
            for (int i = 0; i + 1 < attributes.Length; i += 2)
            {
                request.AddAttribute(attributes[i], attributes[i + 1]);
            }
            BzAgentSession session = BzCommunication.ConnectLocalAgent();
            try
            {
                return session.SendRequest(new NcRequest(AgentRemoteControlModule.ProcessCode, (int)code, request));
            }
            finally
            {
                session.Disconnect();
            }
        }

        /// <summary>A server's boot-environment order (process code 5001) is refused unless the client runs multi-environment.</summary>
        [Fact]
        public void RemoteChangeBootEnvIsRefusedWhenNotMultiEnvironment()
        {
            BzClientData data = new BzClientData();
            data.Information.RepairType = BzClientData.SKCL_REPAIRTYPE_PARTITION;
            Assert.Equal(0, ConfigManager.GetBzConfig().SC_SetClientEnv_Direct(data));

            NcResponse response = SendRemote(AgentControlCode.ChangeBootEnv, "ID", "2");

            Assert.True(response.IsError());
            Assert.Equal(41, response.GetResultCode());
        }

        /// <summary>A console's GetClientEnv (process code 5001) gets the agent's settings as the BzClientNetData it reads.</summary>
        [Fact]
        public void RemoteGetClientEnvAnswersTheSettingsAsClientNetData()
        {
            BzClientData data = new BzClientData();
            data.Information.RepairType = BzClientData.SKCL_REPAIRTYPE_PARTITION;
            Assert.Equal(0, ConfigManager.GetBzConfig().SC_SetClientEnv_Direct(data));

            NcResponse response = SendRemote(AgentControlCode.GetClientEnv);

            Assert.True(response.IsSuccess());
            Assert.Equal(BzClientData.SKCL_REPAIRTYPE_PARTITION, ((BzClientNetData)response.GetData()).Value.Information.RepairType);
        }

        /// <summary>A local program's string value for the current-user hive (process code 5000) lands in that hive.</summary>
        [Fact]
        public void LocalControlSetsStringValueInTheRequestedHive()
        {
            const string key = @"SOFTWARE\Melvato\BzAgentLibTests";
            AgentLocalControl control = new AgentLocalControl(BzCommunication.ConnectLocalAgent());
            try
            {
                Assert.True(control.RL_SetRegStringData(RegistryUtil.Hkey.CurrentUser, key, "Hive", "user"));
                Assert.False(RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, key, "Hive"));
                Assert.Equal("user", RegistryUtil.GetString(RegistryUtil.Hkey.CurrentUser, key, "Hive"));
            }
            finally
            {
                control.Disconnect();
                foreach (RegistryUtil.Hkey hive in new[] { RegistryUtil.Hkey.CurrentUser, RegistryUtil.Hkey.LocalMachine })
                {
                    if (RegistryUtil.Exists(hive, key, "Hive"))
                    {
                        RegistryUtil.DeleteReg(hive, key, "Hive");
                    }
                }
            }
        }

        /// <summary>A delivery-optimization setting the server sets, then clears, is deleted again when Windows had no such value before.</summary>
        [Fact]
        public void ClearedWinUpdSettingWithoutOriginalValueIsDeleted()
        {
            BzMPDicWinUpdCtrlRegistryKey reg = new BzMPDicWinUpdCtrlRegistryKey { KeyId = "DOMaxUploadBandwidth", RegistryKey = @"SOFTWARE\Melvato\BzAgentLibTests", ValueName = "DOMaxUploadBandwidth" };
            var registryList = new Dictionary<string, BzMPDicWinUpdCtrlRegistryKey> { { reg.KeyId, reg } };
            string backup = Path.GetTempFileName();
            File.WriteAllText(backup, "<Registry><ChangeList /></Registry>");
            try
            {
                Assert.True(WinUpdCtrlLogic.RegistWinUpdCtrlResieveData(reg.KeyId, "5", registryList, new Dictionary<string, XmlElement>(), backup));
                Assert.True(RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName));
                XmlDocument doc = new XmlDocument();
                doc.Load(backup);
                var restoreList = new Dictionary<string, XmlElement> { { reg.KeyId, (XmlElement)doc.GetElementsByTagName("Info")[0] } };

                Assert.True(WinUpdCtrlLogic.RegistWinUpdCtrlResieveData(reg.KeyId, "", registryList, restoreList, backup));
                Assert.False(RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName));
            }
            finally
            {
                File.Delete(backup);
                if (RegistryUtil.Exists(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName))
                {
                    RegistryUtil.DeleteReg(RegistryUtil.Hkey.LocalMachine, reg.RegistryKey, reg.ValueName);
                }
            }
        }

        /// <summary>A global object a local program creates lives until it asks to close it, and is gone after.</summary>
        [Fact]
        public void LocalControlGlobalObjectLivesUntilClosed()
        {
            AgentLocalControl control = new AgentLocalControl(BzCommunication.ConnectLocalAgent());
            try
            {
                Assert.True(control.RL_CreateGlobalObject("BzAgentLibTestsObject"));
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.True(control.RL_CheckGlobalObject("BzAgentLibTestsObject"));

                Assert.True(control.RL_CloseGlobalObject("BzAgentLibTestsObject"));
                Assert.False(control.RL_CheckGlobalObject("BzAgentLibTestsObject"));
            }
            finally
            {
                control.Disconnect();
            }
        }

        /// <summary>Order codes that neither dispatcher knows, and unknown ParmEx actions, are refused.</summary>
        [Fact]
        public void UnknownOrderCodesAreRefused()
        {
            BzAgentSession session = BzCommunication.ConnectLocalAgent();
            try
            {
                NcResponse local = session.SendRequest(new NcRequest(AgentLocalControlModule.ProcessCode, 99999, new BdIntData(0)));
                Assert.True(local.IsError());
                Assert.Equal(-300, new AgentLocalControl(session).RL_SetParmEx((AgentLocalControlModule.PARAMEX_ACT_SETTOBYTE)99, (byte)1));
            }
            finally
            {
                session.Disconnect();
            }
            Assert.True(SendRemote((AgentControlCode)99999).IsError());
        }
    }
}
