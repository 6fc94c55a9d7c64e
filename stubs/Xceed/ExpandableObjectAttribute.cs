// Stand-in for Xceed Extended WPF Toolkit's ExpandableObjectAttribute (Xceed.Wpf.Toolkit.PropertyGrid.Attributes):
// marks a class or property whose members the property grid shows expanded under it.
using System;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class ExpandableObjectAttribute : Attribute
    {
    }
}
