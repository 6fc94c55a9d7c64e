using System;

namespace GALNOTIA.CollectionEditor
{
  /// <summary>
  /// Names the property whose value the collection editor shows for each item.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class CollectionItemDisplayNameAttribute : Attribute
  {
    public CollectionItemDisplayNameAttribute(string propertyName)
    {
      PropertyName = propertyName;
    }

    public string PropertyName { get; private set; }
  }
}
