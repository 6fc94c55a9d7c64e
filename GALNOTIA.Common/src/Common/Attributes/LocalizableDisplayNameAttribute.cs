/*
 * Localizes a display name lazily, on the first read of DisplayName. The text given to the
 * constructor serves as a key, and the value comes from the ResourceManager and Culture static
 * properties of the given resource type, found by reflection. After that first read, the cached
 * result is returned as is.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace GALNOTIA.Common.Attributes
{
    [AttributeUsage(AttributeTargets.All, Inherited=false, AllowMultiple=true)]
    public sealed class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Must expose static ResourceManager and Culture properties; it is read only on the first
        /// DisplayName access.
        /// </summary>
        private readonly Type _resourceType;
        private bool _isLocalized;

        public override string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!this._isLocalized)
                {
                    ResourceManager manager1 = this._resourceType.InvokeMember("ResourceManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty, null, null, new object[0]) as ResourceManager;
                    CultureInfo info1 = this._resourceType.InvokeMember("Culture", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty, null, null, new object[0]) as CultureInfo;
                    // Marked done before the lookup, so a type without a usable ResourceManager
                    // keeps returning the key instead of retrying the reflection each time.
                    this._isLocalized = true;
                    if (manager1 != null)
                    {
                        // Overwrites the key with its translation; later reads return this value
                        // directly.
                        base.DisplayNameValue = manager1.GetString(base.DisplayNameValue, info1);
                    }
                }
                return base.DisplayNameValue;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LocalizableDisplayNameAttribute(string displayName, Type resourcesType) : base(displayName)
        {
            this._resourceType = resourcesType;
        }
    }
}
