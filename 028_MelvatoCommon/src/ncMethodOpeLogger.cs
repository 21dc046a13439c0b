/*
 * Intercepts calls on objects created through MethodOpeLoggerAttribute. For each call it writes an
 * XML-like block holding the method name, start time, elapsed time and input arguments, followed
 * by either the out arguments and return value or the exception. The attribute's CreateInstance
 * wraps the real object in MethodOpeLoggerProxy and returns the transparent proxy, so construction
 * and every method call pass through Invoke. When verbose is set, values are rendered with
 * StringUtil.ReflectionToString instead of their plain string form. Output is appended to the
 * named file, or written to standard output when the name is "console.out" in any letter case.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Services;
using System.Text;
using Melvato.Util;

namespace Melvato.Common
{
	internal class MethodOpeLoggerProxy : RealProxy
	{
		/// <summary>
		/// The real object. Calls are forwarded to it with RemotingServices.ExecuteMessage.
		/// </summary>
		private readonly MarshalByRefObject target;
		private readonly String logfile;
		private readonly Boolean verbose;

		public MethodOpeLoggerProxy(MarshalByRefObject target, Type t, String logfile, Boolean verbose)
			: base(t)
		{
			this.target = target;
			this.logfile = logfile;
			this.verbose = verbose;
		}

		public override IMessage Invoke(IMessage msg)
		{
			IMethodCallMessage call = (IMethodCallMessage)msg;
			IMethodReturnMessage rtn =null;
			Boolean executed = false;

			// コンストラクタ呼び出しの場合
			System.Runtime.Remoting.Activation.IConstructionCallMessage ctor = call as IConstructionCallMessage;
			// Construction is handled first. The real object is initialized through its own real
			// proxy, and the reply carries this proxy's transparent proxy, so the creator holds
			// the interceptor rather than the raw object.
			if (ctor != null)
			{
				RemotingServices.GetRealProxy(target).InitializeServerObject(ctor);

				System.MarshalByRefObject mbr = GetTransparentProxy() as System.MarshalByRefObject;
				rtn = EnterpriseServicesHelper.CreateConstructionReturnMessage(ctor, mbr);
			}
			else
			{
				try
				{
                    ArrayList inList = new ArrayList();
                    ArrayList outList = new ArrayList();

                    inList.Add("\t<in>\n");
                    for (int i=0; i<call.InArgCount; ++i)
                    {
                        // Each input argument becomes one line, such as a tab-indented
                        // <count>5</count> for an argument named count with value 5.
                        inList.Add(String.Format("\t\t<{0}>{1}</{0}>\n", call.GetInArgName(i), this.verbose? StringUtil.ReflectionToString(call.GetInArg(i)): call.GetInArg(i)));
                    }
                    inList.Add("\t</in>\n");

                    DateTime start = DateTime.Now;      // 業務処理開始時間

                    // Set just before forwarding so that the catch knows whether the call has
                    // already run. This keeps a logging failure from skipping the call or running
                    // it twice.
                    executed = true;
                    // Exceptions thrown by the target normally come back inside rtn.Exception
                    // rather than being thrown, which is why the branch below checks that
                    // property.
                    rtn = RemotingServices.ExecuteMessage(target, call);

                    DateTime end = DateTime.Now;      // 業務処理終了時間

                    if (rtn.Exception == null)
                    {
                        outList.Add("\t<out>\n");
                        for (int i = 0; i < rtn.OutArgCount; ++i)
                        {
                            outList.Add(String.Format("\t\t<{0}>{1}</{0}>\n", rtn.GetOutArgName(i), this.verbose ? StringUtil.ReflectionToString(rtn.GetOutArg(i)) : rtn.GetOutArg(i)));
                        }
                        outList.Add("\t</out>\n");
                        outList.Add(String.Format("\t<return>{0}</return>\n", this.verbose ? StringUtil.ReflectionToString(rtn.ReturnValue) : rtn.ReturnValue));
                    }
                    else
                    {
                        outList.Add(String.Format("\t<exception type=\"{0}\">{1}</exception>\n", rtn.Exception.GetType(), rtn.Exception.Message));
                    }
                    StringBuilder sb = new StringBuilder();
                    // laptime is the TimeSpan between the two timestamps, so it measures only the
                    // forwarded call and not the logging around it.
                    sb.AppendLine(String.Format("<{0}.{1} start=\"{2}\" laptime=\"{3}\">", this.target.GetType().Name, call.MethodName, start, end - start));
                    for (int i = 0; i < inList.Count; ++i)
                    {
                        sb.Append(inList[i]);
                    }
                    for (int i = 0; i < outList.Count; ++i)
                    {
                        sb.Append(outList[i]);
                    }
                    sb.AppendLine(String.Format("</{0}.{1}>", this.target.GetType().Name, call.MethodName));

                    if (logfile != null)
                    {
                        // The file is opened in append mode and closed again on every call. The
                        // name is compared after lower-casing, so "Console.Out" also writes to
                        // standard output.
                        using (StreamWriter sw = logfile.ToLower().Equals("console.out") ? new StreamWriter(Console.OpenStandardOutput(1024)) : new StreamWriter(logfile, true))
                        {
                            sw.WriteLine(sb.ToString());
                        }
                    }
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex.ToString());
					// If logging failed before the call, the call still runs. If the call already
					// returned, its reply is kept. If forwarding itself threw, the exception is
					// wrapped in a ReturnMessage so the caller still receives it.
					if (!executed)
					{
						rtn = RemotingServices.ExecuteMessage(target, call);
					}
					else if (rtn == null)
					{
						rtn = new ReturnMessage(ex, call);
					}
				}
			}
			return rtn;
		}
	}

	/// <summary>
	/// ProxyAttribute takes effect only on ContextBoundObject subclasses, so only such classes
	/// marked with this attribute are intercepted.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MethodOpeLoggerAttribute : ProxyAttribute
	{
		private readonly String logfile;
		private readonly Boolean verbose;

		public MethodOpeLoggerAttribute(String logfile, Boolean verbose)
		{
			this.logfile = logfile;
			this.verbose = verbose;
		}

		public override MarshalByRefObject CreateInstance(Type serverType)
		{
			// base.CreateInstance yields an uninitialized object. Its constructor runs later, when
			// Invoke handles the construction message.
			return new MethodOpeLoggerProxy(base.CreateInstance(serverType), serverType, this.logfile, this.verbose).GetTransparentProxy() as MarshalByRefObject;
		}
	}
}
