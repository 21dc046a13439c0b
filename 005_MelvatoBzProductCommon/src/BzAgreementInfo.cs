/*
 * Holds a product agreement (type, customer code, subscription count, contract start and length in
 * months) and derives when it expires. The two GetCurrent overloads read the same six Agreement.*
 * keys, passing 0 as each fallback. One reads from the NcProperty store and the other from a given
 * PropertyConfigFile, and each builds a new instance from the values. Describe writes the values
 * to the debug log. TenantServiceOption is a separate data object for one service option, with an
 * id, a name and a contract period.
 */
using System;
using System.Reflection;

using Melvato.Common;
using Melvato.Util;


namespace Melvato.BzProduct.Common {
    [Serializable]
    public class BzAgreementInfo : BzBaseData {

        /// <summary>
        /// Evaluation is 0, so an Agreement.Type key that yields its 0 fallback becomes Evaluation.
        /// </summary>
        public enum AgreementTypeCode {
            Unlimited = 1,
            Evaluation = 0,
            PKG = 5,
            MonthlyService = 6
        }

        protected override string GetDataModelName() {
            return "BzAgreementInfo";
        }
        /// <summary>
        /// The cleared start date is in year 2000, which falls into the year-2000-or-earlier branch
        /// of Expiration, so a cleared object reports no expiry.
        /// </summary>
        protected override void ClearInData() {
            AgreementType = AgreementTypeCode.Evaluation;
            CustomerCode = 0;
            Subscriptions = 0;
            ContractStartDate = new DateTime(2000, 1, 1);
            ContractMonths = 0;
        }

        public static BzAgreementInfo GetCurrent() {

            int type = NcProperty.GetPropertyAsInt("Agreement.Type", 0);
            int code = NcProperty.GetPropertyAsInt("Agreement.CustomerCode", 0);
            int subs = NcProperty.GetPropertyAsInt("Agreement.Subscriptions", 0);
            int syear = NcProperty.GetPropertyAsInt("Agreement.ContractStartDate.Year", 0);
            int smonth = NcProperty.GetPropertyAsInt("Agreement.ContractStartDate.Month", 0);
            int months = NcProperty.GetPropertyAsInt("Agreement.ContractMonths", 0);

            BzAgreementInfo ai = new BzAgreementInfo();
            // The cast does not check the value, so a number not listed in AgreementTypeCode, such
            // as 3, is kept as it is.
            ai.AgreementType = (AgreementTypeCode)type;
            ai.CustomerCode = code;
            ai.Subscriptions = subs;
            // Year must be 1 to 9999 and month 1 to 12, or the DateTime constructor throws
            // ArgumentOutOfRangeException; the 0 fallbacks lie outside those ranges.
            ai.ContractStartDate = new DateTime(syear, smonth, 1);
            ai.ContractMonths = months;

            return ai;
        }
        /// <summary>
        /// Same steps as the parameterless overload, reading from pdprofFile instead, which must
        /// not be null.
        /// </summary>
        public static BzAgreementInfo GetCurrent(PropertyConfigFile pdprofFile) {

            int type = pdprofFile.GetPropertyAsInt("Agreement.Type", 0);
            int code = pdprofFile.GetPropertyAsInt("Agreement.CustomerCode", 0);
            int subs = pdprofFile.GetPropertyAsInt("Agreement.Subscriptions", 0);
            int syear = pdprofFile.GetPropertyAsInt("Agreement.ContractStartDate.Year", 0);
            int smonth = pdprofFile.GetPropertyAsInt("Agreement.ContractStartDate.Month", 0);
            int months = pdprofFile.GetPropertyAsInt("Agreement.ContractMonths", 0);

            BzAgreementInfo ai = new BzAgreementInfo();
            ai.AgreementType = (AgreementTypeCode)type;
            ai.CustomerCode = code;
            ai.Subscriptions = subs;
            ai.ContractStartDate = new DateTime(syear, smonth, 1);
            ai.ContractMonths = months;

            return ai;
        }

        public BzAgreementInfo() {
        }
        /// <summary>
        /// Stores the values as given, with no range checks.
        /// </summary>
        public BzAgreementInfo(AgreementTypeCode agtype, int ccode, int subs, DateTime csdate, int csmth) {
            this.AgreementType = agtype;
            this.CustomerCode = ccode;
            this.Subscriptions = subs;
            this.ContractStartDate = csdate;
            this.ContractMonths = csmth;
        }

        public AgreementTypeCode AgreementType { get; set; }
        public int CustomerCode { get; set; }
        public int Subscriptions { get; set; }
        public DateTime ContractStartDate { get; set; }
        public int ContractMonths { get; set; }

        public DateTime Expiration {
            get {
                // A start year of 2000 or earlier means no limit. Otherwise the end is the start
                // plus ContractMonths: the first of month 4 plus 14 months gives the first of
                // month 6 in the following year.
                if (this.ContractStartDate.Year <= 2000) {
                    return DateTime.MaxValue;
                } else {
                    return this.ContractStartDate.AddMonths(this.ContractMonths);
                }
            }
        }

        public void Describe() {
            // Returning early skips the reflection lookup and the formatting when debug output is
            // off.
            if (!NcLogger.ValidDebug()) {
                return;
            }
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "<AgreementInfo>");
            NcLogger.Debug(mb, "  AgreementType     = {0}", this.AgreementType);
            NcLogger.Debug(mb, "  CustomerCode      = {0}", this.CustomerCode);
            NcLogger.Debug(mb, "  Subscriptions     = {0}", this.Subscriptions);
            NcLogger.Debug(mb, "  ContractStartDate = {0}", this.ContractStartDate);
            NcLogger.Debug(mb, "  ContractMonths    = {0}", this.ContractMonths);
        }
    }

    [Serializable]
    public class TenantServiceOption : BzBaseData {

        protected override string GetDataModelName() {
            return "TenantServiceOption";
        }

        /// <summary>
        /// OptionName and ServerDateTime are left as they are.
        /// </summary>
        protected override void ClearInData() {
            this.OptionId = string.Empty ;

            this.OptionCtStartDate = DateTime.MinValue;
            this.OptionCtEndDate = DateTime.MinValue;
        }

        public string OptionId { get; set; }

        public string OptionName { get; set; }

        public DateTime OptionCtStartDate { get; set; }

        public DateTime OptionCtEndDate { get; set; }

        /// <summary>
        /// Reports true whatever the option dates hold.
        /// </summary>
        public Boolean Available() {
            return true;
        }

        public DateTime? ServerDateTime { get; set; }
    }
}
