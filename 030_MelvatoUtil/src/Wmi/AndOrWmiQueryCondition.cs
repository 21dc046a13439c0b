/*
 * Renders a group of conditions as one parenthesized clause, joined by " and " when the flag is
 * true and by " or " otherwise. The conditions are kept in a Set, and their rendered texts are
 * collected into another Set before joining, so A and B become " (A and B) ". Rendering errors
 * surface as a FormatException.
 */
using System;
using System.Collections.Generic;

using Melvato.Util.Collections;

namespace Melvato.Util.Wmi
{
    internal class AndOrWmiQueryCondition : WmiQueryCondition
    {
        private readonly bool _AndOr;
        private readonly IList<IWmiQueryCondition> _Values;

        public AndOrWmiQueryCondition(bool andOr, params IWmiQueryCondition[] values)
        {
            this._AndOr = andOr;
            this._Values = new Set<IWmiQueryCondition>(values);
        }

        public override string ToString()
        {
            try
            {
                string andor = this._AndOr ? " and " : " or ";
                Set<string> set = new Set<string>(new List<IWmiQueryCondition>(_Values).ConvertAll(v => v.ToString()));
                return " (" + string.Join(andor, set.ToArray()) + ") ";
            }
            catch (Exception ex)
            {
                throw new FormatException(ex.Message, ex);
            }
        }
    } // class
}
