/*
 * Looks up behaviours by short name, creating them by reflection from types named name +
 * "Behaviour" in this namespace and assembly, and caching one instance per name in a process-wide
 * dictionary. Every public overload funnels into the options overload. A cached instance is
 * shared, so each call overwrites its Who target for every holder. Passing options evicts the
 * cached entry and builds a new instance with those constructor arguments, which is then cached in
 * its place.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace Melvato.BzProduct.Functional.AgentController.Behaviour
{
    public class AgentBehaviourManager
    {
        static AgentBehaviourManager singlton = new AgentBehaviourManager();

        Dictionary<string, IAgentBehaviour> Map = null;

        AgentBehaviourManager()
        {
            this.Map = new Dictionary<string, IAgentBehaviour>();
        }

        public static IAgentBehaviour GetBehaviour(string name, AgentInfoList target)
        {
            return GetBehaviour(name, target, null);
        }

        public static IAgentBehaviour GetBehaviour(string name, params AgentInfo[] target)
        {
            return GetBehaviour(name, new AgentInfoList(target), null);
        }

        public static IAgentBehaviour GetBehaviour(string name, IEnumerable<AgentInfo> target)
        {
            return GetBehaviour(name, new AgentInfoList(target), null);
        }

        public static IAgentBehaviour GetBehaviour(string name, AgentInfoList target, params object[] options)
        {
            if (string.IsNullOrEmpty(name))
            {
                // Thrown outside the try, so it reaches the caller unwrapped, unlike the other
                // failures here.
                throw new ArgumentNullException();
            }

            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                // Swaps this class's simple name inside its full name, e.g. name "Ping" gives
                // Melvato.LordaFen.Functional.AgentController.Behaviour.PingBehaviour. Only types
                // in this namespace and assembly are found.
                string assemblyName = singlton.GetType().FullName.Replace(singlton.GetType().Name, name + "Behaviour");

                List<object> args = new List<object>();

                if (options != null)
                {
                    args.AddRange(options);
                    // Non-null options force a fresh instance: removing the entry makes the lookup
                    // below miss.
                    if (singlton.Map.ContainsKey(name))
                    {
                        singlton.Map.Remove(name);
                    }
                }

                IAgentBehaviour result;

                if (singlton.Map.ContainsKey(name))
                {
                    result = singlton.Map[name];
                }
                else
                {
                    // Type lookup ignores case; if no type matches, this returns null, the Name
                    // access below throws, and the caller gets a NotImplementedException.
                    result = (IAgentBehaviour)asm.CreateInstance(assemblyName, true, BindingFlags.CreateInstance, null, args.ToArray(), null, null);
                }

                // Rejects a type whose Name property does not match the requested name, so a
                // mismatched instance is never cached.
                if (result.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    if (!singlton.Map.ContainsKey(name))
                    {
                        singlton.Map.Add(name, result);
                    }
                    // Set on every call, including cache hits, so the last caller's target wins.
                    result.Who = target;
                    return result;
                }
                else
                {
                    throw new NotImplementedException(assemblyName);
                }
            }
            catch (Exception e)
            {
                // Every failure from the try leaves as NotImplementedException; any other
                // exception type is wrapped, with the original as the inner exception.
                if (e is NotImplementedException)
                {
                    throw e;
                }
                else
                {
                    throw new NotImplementedException(e.Message, e);
                }
            }
        }
    }
}
