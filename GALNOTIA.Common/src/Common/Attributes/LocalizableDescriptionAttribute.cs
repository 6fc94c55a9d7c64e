/*
 * Supplies a description that is localized on first read, using the constructor text as a resource
 * key into the resource class passed in. Reflection reads that class's static ResourceManager and
 * Culture properties, and the looked-up string then replaces the stored value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace GALNOTIA.Common.Attributes
{
    [AttributeUsage(AttributeTargets.All, Inherited=false, AllowMultiple=true)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        private readonly Type _resourceType;
        /// <summary>
        /// Set before the lookup, so the reflection and lookup run at most once, even when no
        /// ResourceManager was found.
        /// </summary>
        private bool _isLocalized;

        public override string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!this._isLocalized)
                {
                    // Public or non-public static properties are both accepted. A missing or
                    // non-ResourceManager property yields null, which leaves the key text as the
                    // description.
                    ResourceManager manager1 = this._resourceType.InvokeMember("ResourceManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty, null, null, new object[0]) as ResourceManager;
                    CultureInfo info1 = this._resourceType.InvokeMember("Culture", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty, null, null, new object[0]) as CultureInfo;
                    this._isLocalized = true;
                    if (manager1 != null)
                    {
                        // GetString returns null for a key absent from the resources, and a null
                        // culture means the current UI culture is used.
                        base.DescriptionValue = manager1.GetString(base.DescriptionValue, info1);
                    }
                }
                return base.DescriptionValue;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LocalizableDescriptionAttribute(string description, Type resourcesType) : base(description)
        {
            this._resourceType = resourcesType;
        }
    }
}
