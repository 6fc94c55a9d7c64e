/*
 * Exposes the layout save, load and item-resolve hooks as delegates. The save and load hooks are
 * settable, while the resolver is read-only.
 */
using System;


namespace GALNOTIA.ViewModelInterfaces
{
    public interface ILayoutProvider
    {
        Func<byte[]> LayoutSaveRequired { get; set; }
        Action<byte[], object> LayoutLoadRequired { get; set; }
        Func<string, object, object> LayoutItemResolver { get; }
    }
}
