namespace Melvato.Util.Filter
{
    /// <summary>
    /// Condition on a text. Conditions combine with And, Or and Not. A derived class gives its test
    /// either by implementing IFilter&lt;string&gt; itself (as PlaneTextFilter does) or by overriding IsMatch.
    /// </summary>
    public abstract class TextFilter : IFilter<string>
    {
        /// <summary>True when the text meets the condition.</summary>
        public bool Match(string text)
        {
            return ((IFilter<string>)this).Match(text);
        }

        bool IFilter<string>.Match(string text)
        {
            return this.IsMatch(text);
        }

        /// <summary>The test of a class that does not implement IFilter&lt;string&gt; itself.</summary>
        protected virtual bool IsMatch(string text)
        {
            return false;
        }

        /// <summary>Both conditions.</summary>
        public TextFilter And(TextFilter other)
        {
            return new LogicalTextFilter(this, other, LogicalTextFilter.Operation.And);
        }

        /// <summary>Either condition.</summary>
        public TextFilter Or(TextFilter other)
        {
            return new LogicalTextFilter(this, other, LogicalTextFilter.Operation.Or);
        }

        /// <summary>The opposite condition.</summary>
        public TextFilter Not()
        {
            return new LogicalTextFilter(this, null, LogicalTextFilter.Operation.Not);
        }

        private sealed class LogicalTextFilter : TextFilter
        {
            internal enum Operation { And, Or, Not }

            private readonly TextFilter left;
            private readonly TextFilter right;
            private readonly Operation operation;

            internal LogicalTextFilter(TextFilter left, TextFilter right, Operation operation)
            {
                if (left == null || (right == null && operation != Operation.Not))
                {
                    throw new System.ArgumentNullException();
                }
                this.left = left;
                this.right = right;
                this.operation = operation;
            }

            protected override bool IsMatch(string text)
            {
                switch (operation)
                {
                    case Operation.And:
                        return left.Match(text) && right.Match(text);
                    case Operation.Or:
                        return left.Match(text) || right.Match(text);
                    default:
                        return !left.Match(text);
                }
            }
        }
    }
}
