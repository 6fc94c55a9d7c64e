/*
 * Bit flags naming kinds of implicit use, which can be combined with bitwise OR.
 */
namespace GALNOTIA.Properties
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;
    using System.Windows;
    using System.Windows.Markup;

    [Flags]
    public enum ImplicitUseKindFlags
    {
        // Fields
        Access = 1,
        Assign = 2,
        /// <summary>
        /// Default is 7, the OR of Access (1), Assign (2) and
        /// InstantiatedWithFixedConstructorSignature (4), so it leaves out 8.
        /// </summary>
        Default = 7,
        InstantiatedNoFixedConstructorSignature = 8,
        InstantiatedWithFixedConstructorSignature = 4,
    }
}
