/*
 * Sends a list of learning-state records as child entries of the learning_state request element.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Elearning
{
    public class LearningStateInfoRequestData
    {
        [RequestXmlAttribute("learning_state", HasChild = true)]
        public List<LearningStateInfoData> LearningSate { get; set; }
    }
}
