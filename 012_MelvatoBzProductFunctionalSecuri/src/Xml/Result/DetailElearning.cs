/*
 * Detail block for the e-learning category: a list of ElearningCourse entries, each written as a
 * repeated Course element directly under the detail element.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Result
{
	/// <summary>
	/// Eラーニングのdetailタグクラス
	/// </summary>
    [System.SerializableAttribute()]
    public class DetailElearning
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DetailElearning()
        {
            // Created empty so courses can be added directly; an empty list writes no Course
            // elements.
            ElearningCourse = new List<ElearningCourse>();
        }
        /// <summary>
        /// Eラーニングコース情報をリストで持つ。
        /// </summary>
        [XmlElement("Course")]
        public System.Collections.Generic.List<ElearningCourse> ElearningCourse { get; set; }

    }
}
