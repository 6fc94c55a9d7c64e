/*
 * Adapts a Comparison<TItem> delegate into an IComparer<TItem>. A private wrapper forwards each
 * Compare call straight to the delegate, and a null delegate is rejected before any wrapper is
 * built.
 */
using System.Collections.Generic;

namespace ComparerFactories
{
    internal static class ComparerFactory
    {
        public static IComparer<TItem> FromComparison<TItem>(System.Comparison<TItem> comparison)
        {
            if (comparison == null)
                throw new System.ArgumentNullException(@"comparison");

            return new ComparisonComparer<TItem>(comparison);
        }

        private class ComparisonComparer<TItem> : IComparer<TItem>
        {
            private readonly System.Comparison<TItem> _comparison;

            public ComparisonComparer(System.Comparison<TItem> comparison)
            {
                _comparison = comparison;
            }

            public int Compare(TItem x, TItem y)
            {
                return _comparison(x, y);
            }

            /// <summary>
            /// Two wrappers are equal when their delegates are equal, meaning the same method on
            /// the same target. GetHashCode uses the delegate's own hash so that it agrees with
            /// this equality.
            /// </summary>
            public override bool Equals(object obj)
            {
                var comparisonComparer = obj as ComparisonComparer<TItem>;
                return comparisonComparer != null && _comparison.Equals(comparisonComparer._comparison);
            }

            public override int GetHashCode()
            {
                return _comparison.GetHashCode();
            }
        }
    }
}
