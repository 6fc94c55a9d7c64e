/*
 * Bit flags naming the targets an implicit use covers.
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
    public enum ImplicitUseTargetFlags
    {
        // Fields
        Default = 1,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// WithMembers is 3, that is Itself (1) OR Members (2); Default shares Itself's value.
        /// </summary>
        WithMembers = 3,
    }
}
