/*
 * Comparison kinds for a query condition; every member has a distinct value, with UserDefine at
 * zero (the default), IsNull through Between negative, and the rest positive.
 */
namespace Melvato.Util.Wmi
{
    public enum WmiQueryFormulaType : int
    {
        UserDefine = 0,
        Equals = 61,
        NotEquals = 94,
        IsNull = -1,
        NotNull = -2,
        Exists = -3,
        NotExists = -4,
        Like = -5,
        Between = -6,
        Greater = 62,
        GreaterEquals = 123,
        Less = 60,
        LessEquals = 121,
    }
}
