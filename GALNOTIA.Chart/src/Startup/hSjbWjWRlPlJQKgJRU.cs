/*
 * Declares chart enumerations: the price styles a chart can use, each tagged with a key that is
 * looked up in EnumTypeNames for its localized description, and two flag sets for kinds and
 * targets of implicit use whose values combine bitwise.
 */
using System;
using GALNOTIA.Common;
using GALNOTIA.Common.Attributes;
using zaldeMex.Languages;
namespace GALNOTIA.Chart.Startup{internal class ModuleInitializer{static bool initialized;
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal static void Initialize(){}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public ModuleInitializer(){}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
static ModuleInitializer(){}}}
namespace GALNOTIA.Chart.Settings{public enum ChartPriceStyle{[LocalizableDescriptionAttribute("PRICE_STYLE_Line",typeof(EnumTypeNames))]Line=0,
/// <summary>
/// Every style has an explicit number, so values do not depend on declaration order; Candle is 1
/// and HeikinAshi is 4.
/// </summary>
[LocalizableDescriptionAttribute("PRICE_STYLE_Candle",typeof(EnumTypeNames))]Candle=1,[LocalizableDescriptionAttribute("PRICE_STYLE_Bar",typeof(EnumTypeNames))]Bar=
2,[LocalizableDescriptionAttribute("PRICE_STYLE_BarHLC",typeof(EnumTypeNames))]BarHLC=3,[LocalizableDescriptionAttribute("PRICE_STYLE_HeikinAshi",typeof(EnumTypeNames))]HeikinAshi
=4}}
namespace GALNOTIA.Chart.Properties{[Flags]public enum ImplicitUseKindFlags:int{Default=Access|Assign|InstantiatedWithFixedConstructorSignature,Access=1,Assign=2,
/// <summary>
/// Default is Access|Assign|InstantiatedWithFixedConstructorSignature, which is 1|2|4 = 7, so it
/// excludes InstantiatedNoFixedConstructorSignature (8).
/// </summary>
InstantiatedWithFixedConstructorSignature=4,InstantiatedNoFixedConstructorSignature=8,}[Flags]public enum ImplicitUseTargetFlags:int{Default=Itself,Itself=1,
/// <summary>
/// WithMembers is Itself|Members, which is 1|2 = 3, while Default is Itself alone (1).
/// </summary>
Members=2,WithMembers=Itself|Members,}}
