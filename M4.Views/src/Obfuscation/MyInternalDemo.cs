/*
 * Declares an internal class whose constructor, static constructor and static Initialize method
 * all have empty bodies.
 */
namespace GALNOTIA.Views.Obfuscation
{
    internal class MyInternalDemo
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MyInternalDemo()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static MyInternalDemo()
        {
        }

        /// <summary>
        /// NoInlining makes the JIT keep each call to this empty method as a real call instead of
        /// removing it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        private static bool initialized;
    }
}
