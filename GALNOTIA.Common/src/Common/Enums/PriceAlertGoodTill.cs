/*
 * Three good-till spans valued 0 to 2; Day is the default.
 */
namespace GALNOTIA.Common.Enums {
    public enum PriceAlertGoodTill {
        Day,
        Week,
        Month
    }
}
