/*
 * Two boolean feature switches, serialized inside the UseFunctional element.
 */
using System;
namespace Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml
{
    [System.Serializable]
    public class LansaTraXmlUseFunctional
    {
		/// <summary>
		/// Integrate Threat Response
		/// </summary>
		public bool Itr { get; set; }
		public bool Virtual { get; set; }
    }
}
