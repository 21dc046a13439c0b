/*
 * Compares dotted version strings part by part as integers, with "*" matching any part, either for
 * equality or for a min/max range. It also decides whether a mail client version is accepted for a
 * given product and code.
 */
using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    public class VersionUtil
    {
        private const string VERSION_WILD_CARD = "*";

        /// <summary>
        /// Only the parts both strings share are compared, so a longer string is not checked past
        /// the shorter one's length. For example, check "10.0.19045" against target "10.*" compares
        /// 10 with 10, skips the wildcard, and returns true. Check "10" against target "10.0.1"
        /// compares only the first part, so it also returns true.
        /// </summary>
        public static bool CheckTargetVersion(string checkVersion, string targetVersion, char delimiter)
        {
            string[] targetVersionArray = targetVersion.Split(delimiter);
            string[] checkVersionArray = checkVersion.Split(delimiter);
            int count = targetVersionArray.Length;

            if (checkVersionArray.Length < count)
            {
                count = checkVersionArray.Length;
            }

            for (int i = 0; i < count; i++)
            {
                string targetWk = targetVersionArray[i];
                string checkVersionWk = checkVersionArray[i];

                if (string.Compare(targetWk, VERSION_WILD_CARD) != 0)
                {
                    // A non-numeric part makes int.Parse throw FormatException, which is not
                    // caught here. A wildcard in the check string hits this only where the target
                    // part at that position is not a wildcard.
                    int targetNumber = int.Parse(targetWk);

                    if (int.Parse(checkVersionWk) != targetNumber)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Range check: the version must be at or above the min and at or below the max, compared
        /// part by part from the left, where the first part that differs from a bound decides
        /// against that bound. So "1.9" passes against min "1.5" and max "2.0".
        /// </summary>
        public static bool CheckTargetVersion(string checkVersion, string minTargetVersion, string maxTargetVersion, char delimiter)
        {
            string[] checkVersionArray = checkVersion.Split(delimiter);
            string[] minTargetArray = minTargetVersion.Split(delimiter);
            string[] maxTargetArray = maxTargetVersion.Split(delimiter);

            int minCount = minTargetArray.Length;
            if (checkVersionArray.Length < minCount)
            {
                minCount = checkVersionArray.Length;
            }

            int maxCount = maxTargetArray.Length;
            if (checkVersionArray.Length < maxCount)
            {
                maxCount = checkVersionArray.Length;
            }

            // A wildcard bound part does not decide anything, and the loop moves on to the next
            // part. Parts missing from the check string are not compared, so "2" passes min "2.1".
            for (int i = 0; i < minCount; i++)
            {
                string targetWk = minTargetArray[i];
                string checkWk = checkVersionArray[i];

                if (string.Compare(targetWk, VERSION_WILD_CARD) != 0)
                {
                    int minTargetNumber = int.Parse(targetWk);

                    if (int.Parse(checkWk) < minTargetNumber)
                    {
                        return false;
                    }
                    if (int.Parse(checkWk) > minTargetNumber)
                    {
                        break;
                    }
                }
            }
            // For example, check "2.5" against max "2.3" finds the first parts equal, then 5 above
            // 3, and returns false.
            for (int i = 0; i < maxCount; i++)
            {
                string targetWk = maxTargetArray[i];
                string checkWk = checkVersionArray[i];

                if (string.Compare(targetWk, VERSION_WILD_CARD) != 0)
                {
                    int maxTargetNumber = int.Parse(targetWk);
                    int checkNumber = int.Parse(checkWk);

                    if (maxTargetNumber < checkNumber)
                    {
                        return false;
                    }
                    if (checkNumber < maxTargetNumber)
                    {
                        break;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// An empty version always passes, and the checks apply only when defaultMail is 5. Product
        /// 5 with code 8 must have version exactly "2016", and product 5 with code 9 must have
        /// exactly "2019". Any other product or code passes.
        /// </summary>
        public static bool IsTargetMailer(string mailVersion, int defaultMail, BzMPDicMailInfo mailInfo)
        {
            if (!string.IsNullOrEmpty(mailVersion))
            {
                // それぞれのバージョンチェック
                if (defaultMail == 5)
                {
                    if ((5 == mailInfo.Product) &&
                        (8 == mailInfo.Code))
                    {
                        if (string.Compare(mailVersion, "2016") != 0)
                        {
                            return false;
                        }
                    }
                    if ((5 == mailInfo.Product) &&
                        (9 == mailInfo.Code))
                    {
                        if (string.Compare(mailVersion, "2019") != 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
