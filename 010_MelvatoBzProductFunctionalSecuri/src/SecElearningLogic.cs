/*
 * Grades the e-learning section of an inventory into a single result item. The item's code
 * reflects the highest course code and whether all courses are complete. It also carries a copy of
 * the course list with localized pass/fail and answer-state strings. Execute calls the private
 * overload, which turns a collection failure into an error item and otherwise delegates to the
 * public list overload; that overload can also be called directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Exceptions;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    ///     eラーニングオプション診断
    /// </summary>
    internal class SecElearningLogic : BfSecurityCheckLogic
    {
        /// <summary>
        /// Both overloads only forward to the base constructor; AlarmDic from it is read directly
        /// when setting the item code.
        /// </summary>
        public SecElearningLogic(Dictionary<string, int> alarmDic)
            : base(alarmDic)
        {
        }

        public SecElearningLogic(Dictionary<string, int> alarmDic, CultureInfo messageCulture)
            : base(alarmDic, messageCulture)
        {
        }

        /// <summary>
        ///     eラーニングオプション診断対策の実行
        /// </summary>
        /// <param name="data"></param>
        /// <returns>eラーニングオプション対策診断結果</returns>
        public SecCategoryData Execute(InventryXml data)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "eラーニングオプション診断 開始");
            var catData = new SecCategoryData(BzSecCommonDefine.TypeCategory.eLearning);

            try
            {
                // No policy key is checked here, so the item is always produced when Execute runs.
                catData.Item.Add(CheckElearning(data.Elearning));

                if (catData.Item.Exists(p => p.resultcode == "SEC-1007"))
                {
                    catData.RstFlag = '1';
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                catData.RstFlag = '1';
            }

            NcLogger.Trace(MethodBase.GetCurrentMethod(), "eラーニングオプション診断 終了");
            return catData;
        }

        private SecItemData CheckElearning(Elearning inv)
        {
            if (!inv.Result)
            {
                return GetItemCollectError("SEC-6500", GetMessage("SEC-6500"), inv.MessageId);
            }

            return CheckElearning(inv.ElearningCourse);
        }

        /// <summary>
        /// Course Code values 0 to 3 are expected; the largest decides the result, and 3 counts as
        /// complete. Example: codes {3,3} give SEC-3302, {3,1} give SEC-3305, {2,0} give SEC-3304.
        /// A code above 3 throws and becomes the exception item. Negative codes never raise the
        /// maximum above its starting 0.
        /// </summary>
        public SecItemData CheckElearning(List<ElearningCourse> courceList)
        {
            try
            {
                var itemData = new SecItemData();

                itemData.title_code = "SEC-6500";
                itemData.title_name = GetMessage("SEC-6500");
            
                // A null or empty list gives SEC-3301 and no detail section.
                if (courceList == null || courceList.Count == 0)
                {
                    itemData.resultcode = "SEC-3301";
                }
                else
                {
                    int compCount = 0;
                    int maxRank = 0;
                    foreach(var course in courceList)
                    {
                        if(course.Code == 3)
                        {
                            ++compCount;
                        }
                        maxRank = Math.Max(maxRank, course.Code);
                    }
                    switch (maxRank)
                    {
                        case 0:
                            itemData.resultcode = "SEC-3300";
                            break;
                        case 1:
                            itemData.resultcode = "SEC-3303";
                            break;
                        case 2:
                            itemData.resultcode = "SEC-3304";
                            break;
                        case 3:
                            if(courceList.Count == compCount)
                            {
                                itemData.resultcode = "SEC-3302";
                            }
                            else
                            {
                                itemData.resultcode = "SEC-3305";
                            }
                            break;
                        default:
                            throw new SecurityCollectException("コースの診断結果が不正");
                    }

                    var elearningClass = new DetailElearning();
                    var courseList = new List<ElearningCourse>();
                    foreach(var course in courceList)
                    {
                        // The display strings are set on the Clone result rather than on the
                        // course itself, and the detail list holds these results in input order.
                        var tmpCourse = course.Clone();
                        tmpCourse.TestPassOrFail = SecCommon.GetTestPassOrFailString(MessageCulture, tmpCourse.TestPassOrFailCode);
                        tmpCourse.QuestionAnswerState = SecCommon.GetQuestionAnswerStateString(MessageCulture, tmpCourse.QuestionAnswerStateCode);
                        courseList.Add(tmpCourse);
                    }
                    elearningClass.ElearningCourse = courseList;
                    itemData.detail.Elearning = elearningClass;
                }

                // The code comes straight from AlarmDic rather than GetCode, so a result code
                // missing from the dictionary throws KeyNotFoundException and ends in the
                // exception item.
                itemData.code = AlarmDic[itemData.resultcode];
                itemData.explanation = GetMessage(itemData.resultcode);

                return itemData;

            }
            catch (Exception e)
            {
                NcLogger.Error(e);
                return GetItemExceptionError("SEC-6500", GetMessage("SEC-6500"));
            }
        }
    }
}
