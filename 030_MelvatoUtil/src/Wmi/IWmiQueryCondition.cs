/*
 * One key-to-value test whose comparison is picked by FormulaType; Value is object, so any type
 * fits.
 */
namespace Melvato.Util.Wmi
{
    public interface IWmiQueryCondition
    {
        string Key { get; set; }

        object Value { get; set; }

        WmiQueryFormulaType FormulaType { get; set; }
    }
}
