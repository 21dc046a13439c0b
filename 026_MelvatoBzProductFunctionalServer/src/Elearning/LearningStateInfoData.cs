/*
 * Holds one learning state record, with each property read from the XML element named in its
 * ResponseXmlAttribute; LearningStateInfoRequestData also sends a list of these as child elements.
 */
using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Elearning
{
    public class LearningStateInfoData
    {
        [ResponseXmlAttribute("learning_management_id")]
        public int LearningManagementId { get; set; }

        [ResponseXmlAttribute("learning_state")]
        public string LearningState { get; set; }

        [ResponseXmlAttribute("test_pass_or_fail")]
        public string TestPassOrFail { get; set; }

        [ResponseXmlAttribute("question_answer_state")]
        public string QuestionAnswerState { get; set; }

        [ResponseXmlAttribute("course_state")]
        public string CourseState { get; set; }

        /// <summary>
        /// The completion and cancellation dates are non-nullable DateTime values, so when none is
        /// set they hold DateTime.MinValue rather than null.
        /// </summary>
        [ResponseXmlAttribute("course_complete_day")]
        public DateTime CourseCompleteDate { get; set; }

        [ResponseXmlAttribute("course_delete_state")]
        public string CourseDeleteState { get; set; }

        [ResponseXmlAttribute("ng_cancellation_date")]
        public DateTime NgCancellationDate { get; set; }

        [ResponseXmlAttribute("ng_cancellation_reason")]
        public string NgCancellationReason { get; set; }
    }
}
