/*
 * Two bit-flag enums whose members combine by bitwise OR, each with a Default preset.
 */
using System;

namespace GALNOTIA.Core.Properties
{
  [Flags]
  public enum ImplicitUseKindFlags
  {
    /// <summary>
    /// Default is 1|2|4, which is 7, leaving out only the value 8.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 1 << 2,
    InstantiatedNoFixedConstructorSignature = 1 << 3
  }

  [Flags]
  public enum ImplicitUseTargetFlags
  {
    Default = Itself,
    Itself = 1,
    Members = 1 << 1,
    WithMembers = Itself | Members
  }
}
