using System;
using System.Reflection;

namespace Melvato.Util
{
    /// <summary>
    /// Message lookup of the utility layer: the fixed messages (NcFixedMessage), then the framework's
    /// message files (Melvato.Common NcMessage, when that assembly is loaded), else the id itself.
    /// </summary>
    public static class NcUtilMessage
    {
        private static MethodInfo frameworkGetMessage = null;
        private static bool frameworkLooked = false;

        public static string GetMessage(string id, params object[] args)
        {
            if (NcFixedMessage.Contains(id))
            {
                return NcFixedMessage.GetMessage(id, args);
            }
            MethodInfo getMessage = FrameworkGetMessage();
            if (getMessage != null)
            {
                try
                {
                    string text = (string)getMessage.Invoke(null, new object[] { id });
                    if (text != null)
                    {
                        return (args == null || args.Length == 0) ? text : string.Format(text, args);
                    }
                }
                catch (Exception)
                {
                }
            }
            return id;
        }

        private static MethodInfo FrameworkGetMessage()
        {
            if (!frameworkLooked)
            {
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = asm.GetType("Melvato.Common.NcMessage", false);
                    if (t != null)
                    {
                        frameworkGetMessage = t.GetMethod("GetMessage", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string) }, null);
                        break;
                    }
                }
                frameworkLooked = true;
            }
            return frameworkGetMessage;
        }
    }
}
