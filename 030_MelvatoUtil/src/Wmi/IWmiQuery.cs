/*
 * Describes one query by its type, selected columns, source and a single Where condition; ToQuery
 * renders it as text, and its overload takes a source to render against.
 */
namespace Melvato.Util.Wmi
{
    using System.Collections.Generic;

    public interface IWmiQuery
    {
        WmiQueryType QueryType { get; set; }

        IList<string> Columns { get; set; }

        string Source { get; set; }

        IWmiQueryCondition Where { get; set; }

        string ToQuery();

        string ToQuery(string source);
    }
}
