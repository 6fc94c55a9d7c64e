/*
 * Defines a memberless marker attribute, allowed once on any target and inherited by derived
 * classes.
 */
#nullable disable
using System;

namespace GALNOTIA.CollectionEditor
{
  [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
  public class ReadOnlyCollectionAttribute : Attribute
  {
  }
}
