/*
 * Finds the element type T of a type that is or implements the generic IList<T> interface,
 * returning null when neither holds.
 */
namespace ListElementTypes {
    internal static class ListElementLookup {
        private static System.Func<System.Type, bool> isGenericListPredicate;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Type GetListElementType(System.Type type) {
            // Checked first because GetInterfaces on the IList<T> interface type itself does not
            // list IList<T>.
            if (IsGenericList(type)) {
                return type.GetGenericArguments()[0];
            }
            System.Type[] interfaces = type.GetInterfaces();
            // The delegate is created once and kept in the static field for later calls.
            if (isGenericListPredicate == null) {
                isGenericListPredicate = new System.Func<System.Type, bool>(IsGenericList);
            }
            // For example, List<int> implements IList<int>, giving int.
            System.Type listInterface = System.Linq.Enumerable.FirstOrDefault<System.Type>(interfaces, isGenericListPredicate);
            if (listInterface == null) {
                return null;
            }
            return listInterface.GetGenericArguments()[0];
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsGenericList(System.Type type) {
            // IsGenericType is tested first because GetGenericTypeDefinition throws on non-generic
            // types.
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>);
        }
    }
}
