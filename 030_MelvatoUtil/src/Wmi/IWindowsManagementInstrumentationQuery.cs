/*
 * Contract for running queries against Source and getting results back as lists of T, selected all
 * at once, by string conditions, or by a prebuilt IWmiQuery. QueryOption flags govern how the
 * query runs, and the new() constraint lets implementations create each T through its
 * parameterless constructor.
 */
using System.Collections.Generic;

namespace Melvato.Util.Wmi
{
    public interface IWindowsManagementInstrumentationQuery<T> where T : new()
    {
        string Source { get; set; }

        WindowsManagementInstrumentationQueryOptions QueryOption { get; set; }

        System.Collections.Generic.IList<T> SelectAll();

        System.Collections.Generic.IList<T> Select(params string[] condition);

        System.Collections.Generic.IList<T> Select(IWmiQuery wql);
    }
}
