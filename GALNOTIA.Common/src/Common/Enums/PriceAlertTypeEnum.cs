/*
 * Six alert kinds valued 0 to 5; the ASK variants are 4 and 5.
 */
namespace GALNOTIA.Common.Enums {
    public enum PriceAlertTypeEnum {
        PRICE_HIGHER,
        PRICE_LOWER,
        PIPS_VOLATILITY_IN_10_MINS,
        PIPS_VOLATILITY_IN_30_MINS,
        PRICE_HIGHER_ASK,
        PRICE_LOWER_ASK
    }
}
