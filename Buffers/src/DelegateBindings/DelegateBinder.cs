using System;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using DelegateBindings;

namespace DelegateBindings
{
    internal class DelegateBinder
    {
        // fields
        static internal Module ExecutingModule;

        // static initializer
        static DelegateBinder()
        {
            // get our current module
            ExecutingModule = typeof(DelegateBinder).Assembly.ManifestModule;
        }

        // delegates
        internal delegate void GenericHandler(object o);

        // methods
        static internal void BindDelegateFields(Int32 typemdt)
        {
            // Adds the TypeDef table prefix, so typemdt 5 resolves token 0x02000005.
            Type type = ExecutingModule.ResolveType(0x2000000 + typemdt);

            foreach (FieldInfo field in type.GetFields())
            {
                // The method token comes from the field token, so 0x04000003 gives 0x0A000003.
                MethodInfo method = (MethodInfo)ExecutingModule.
                    ResolveMethod(field.MetadataToken + 0x6000000);

                // A null target means every public field of the type must be static.
                field.SetValue(null, Delegate.CreateDelegate(type, method));
            }
        }
    }
}
