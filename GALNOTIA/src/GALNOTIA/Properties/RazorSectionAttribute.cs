/*
 * Marks methods and parameters as Razor sections; carries no data.
 */
using System;

namespace GALNOTIA.Properties
{
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
  public sealed class RazorSectionAttribute : Attribute
  {
  }
}
