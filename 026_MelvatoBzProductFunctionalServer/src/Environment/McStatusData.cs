/*
 * One named state item of a device: a string key paired with its string value.
 */
using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{
	public class McStatusData
	{
        public string McStatusKey { get; set; }

        public string McStatusValue { get; set; }
	}
}
