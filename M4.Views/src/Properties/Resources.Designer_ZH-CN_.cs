/*
 * Supplies localized display text as static, read-only string properties on Resources, looking the
 * value up again on every read instead of storing it. Every getter follows the same path: it
 * passes its own integer to btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY, hands the returned
 * string to ResourceManager.GetString as the resource name, and passes LookupCulture as the
 * culture. The only shared state is those two class members, which each getter reads when it runs,
 * so the properties depend on no call order among themselves. Properties whose summaries show
 * identical text still pass different integers and so make separate lookups.
 */
namespace GALNOTIA.Views.Properties {
    
    public partial class Resources {

        /// <summary>
        ///   查找类似 App ID: 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_AppId {
            // There is only a getter and no backing field, so callers cannot assign the label, and
            // each read does the full lookup again.
            get {
                // The integer here is 21232; whatever l70jrHdDGY returns for it becomes the name
                // argument of GetString. No resource name appears as a literal, so a new property
                // of this shape needs its own integer, because copying another property's integer
                // gives l70jrHdDGY the same argument as that property.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21232), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 收盘价 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_ClosePrice {
            // Like every getter in this class, this one has no side effects beyond the lookup, so
            // reading it repeatedly or from several views only repeats the same two calls.
            get {
                // LookupCulture is read each time this runs, not captured once. The culture in
                // effect at the moment of reading decides which localized entry is asked for, so
                // reading again after that culture changes can return different text.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21268), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 平仓佣金 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_Commission {
            // Nothing in the getter formats, trims or checks the result, so callers get back
            // exactly what the lookup yields.
            get {
                // The integers rise in the order the properties appear, from 21232 at the top to
                // 24734 at the end, but the steps are uneven: 21268 minus 21232 is 36, while 21314
                // minus 21268 is 46. Callers cannot assume a fixed stride between neighbouring
                // properties.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21314), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Contract: 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_Contract {
            get {
                // This property's summary matches those of OTPV_LBL_Contract, POV_COLLBL_Contract
                // and TWV_LBL_Contract. Those pass 22024, 22722 and 24502, while this one passes
                // 21360, so the four are four separate lookups rather than one shared entry.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21360), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 开仓日期时间 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_CreationTime {
            get {
                // Any date or time formatting is left to the caller, because this getter only
                // returns label text.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21402), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 浮动损益 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_FloatingPL {
            get {
                // Follows the same shape as the others: one integer, 21452, through l70jrHdDGY,
                // then GetString with LookupCulture.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21452), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 限价价格 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_LimitOrderPrice {
            get {
                // This property shares its summary with POV_COLLBL_LimitOrderPrice, but passes
                // 21498 against that property's 22856, so the two are looked up independently.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21498), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 数量(手) 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_Lots {
            get {
                // This property shares its summary with POV_COLLBL_Lots. The integers differ,
                // 21554 here and 22912 there, so each is a lookup of its own.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21554), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 开仓价格 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_OpenPrice {
            get {
                // The OPV_COLLBL_ properties from AppId through Trigger sit in one consecutive run
                // of integers, 21232 to 21932, in the same order as their names.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21588), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Originator Price 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_OrigPrice {
            get {
                // Although the summary is in English, the getter does nothing special for it; the
                // text returned still depends only on the looked-up entry and LookupCulture.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21632), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 实时牌价 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_RunningPrice {
            get {
                // Reading this property gives the label only, not a live price value; any price
                // shown beside it comes from elsewhere.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21676), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 买/卖 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_SellBuy {
            get {
                // This property shares its summary with POV_COLLBL_SellBuy. Here the integer is
                // 21726 and there it is 23194, so the two are separate lookups.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21726), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 止损价格 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_StopOrderPrice {
            get {
                // The summary matches POV_COLLBL_StopOrderPrice, whose integer is 23234 against
                // 21766 here, so the two are not the same lookup.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21766), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 追踪止损点 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_TrailingStopPips {
            get {
                // The summary matches POV_COLLBL_TrailingStopPips, which passes 23288 where this
                // one passes 21820, so the two are looked up separately.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21820), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Transaction Ref:. 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_TransactionRef {
            get {
                // The trailing ":." shown in the summary is part of the looked-up text, not
                // something the getter adds.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21878), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 触发方式 的本地化字符串。
        /// </summary>
        public static string OPV_COLLBL_Trigger {
            get {
                // This is the last OPV_COLLBL_ entry; its integer, 21932, is followed by 21972 for
                // OPV_LBL_Total.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21932), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 合计 的本地化字符串。
        /// </summary>
        public static string OPV_LBL_Total {
            get {
                // The LBL_ rather than COLLBL_ in this name changes nothing about the lookup,
                // which has the same shape as the entries above.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(21972), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 双重认证 的本地化字符串。
        /// </summary>
        public static string OTP_Title {
            get {
                // Passes 22002, the step of 30 from 21972 being another example of the uneven
                // spacing between neighbouring integers.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22002), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Contract: 的本地化字符串。
        /// </summary>
        public static string OTPV_LBL_Contract {
            get {
                // This property is one of the four Contract labels. Here the integer is 22024,
                // unlike the 21360, 22722 and 24502 of the other three.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22024), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Email: 的本地化字符串。
        /// </summary>
        public static string OTPV_LBL_Email {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22062), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Instruction 的本地化字符串。
        /// </summary>
        public static string OTPV_LBL_Instruction {
            get {
                // As with every getter here, a missing or empty result is passed straight back to
                // the caller, because no fallback text is supplied in this class.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22094), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Mobile: 的本地化字符串。
        /// </summary>
        public static string OTPV_LBL_Mobile {
            get {
                // Only the label is looked up; reading it does not touch any stored mobile number.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22138), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Note: 的本地化字符串。
        /// </summary>
        public static string OTPV_LBL_Note {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22172), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Resend OTP 的本地化字符串。
        /// </summary>
        public static string OTPV_LBL_ResendOTP {
            get {
                // The getter supplies only the caption; reading it triggers no resend or any other
                // action.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22202), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 验证 的本地化字符串。
        /// </summary>
        public static string OTPV_LBL_Validate {
            get {
                // This label shares nothing with the submit captions further down; its own integer
                // is 22242.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22242), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 批量撤单 的本地化字符串。
        /// </summary>
        public static string OV_MNU_BatchCancel {
            get {
                // OV_MNU_BatchCancel is the only property in this class with the OV_MNU_ prefix,
                // and it passes 22280.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22280), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Active 的本地化字符串。
        /// </summary>
        public static string PAV_COLLBL_Active {
            get {
                // The PAV_ properties from here through PAV_PriceAlert form one consecutive run,
                // 22320 to 22516.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22320), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Alert Price 的本地化字符串。
        /// </summary>
        public static string PAV_COLLBL_AlertPrice {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22358), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 有效日期 的本地化字符串。
        /// </summary>
        public static string PAV_COLLBL_GoodTill {
            get {
                // This property's summary matches POV_COLLBL_GoodTill, which passes 22814 where
                // this one passes 22404. TWV_LBL_GoodTill carries a different summary and passes
                // 24616.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22404), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Type 的本地化字符串。
        /// </summary>
        public static string PAV_COLLBL_Type {
            get {
                // The summary matches PRICE_STYLE_LBL_TYPE, but this property passes 22446 and
                // that one passes 23702, so the two are separate lookups.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22446), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Current Price:. 的本地化字符串。
        /// </summary>
        public static string PAV_CurrentPrice {
            get {
                // Returns label text only; the current price itself is not read here.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22480), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Price Alert 的本地化字符串。
        /// </summary>
        public static string PAV_PriceAlert {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22516), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 出金支付方式 的本地化字符串。
        /// </summary>
        public static string PAYMENT_METHOD_CASH {
            get {
                // PAYMENT_METHOD_CASH and PAYMENT_METHOD_CRYPTO are adjacent lookups, 22548 and
                // 22590, and nothing in this class links one to the other.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22548), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 虚拟币支付方式 的本地化字符串。
        /// </summary>
        public static string PAYMENT_METHOD_CRYPTO {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22590), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Amount: 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_Amount {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22636), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 撤单 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_CancelOrder {
            get {
                // The getter only provides the caption text for a cancel column or button; it does
                // not cancel anything.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22674), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Contract: 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_Contract {
            get {
                // This is another of the four Contract labels; it passes 22722.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22722), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 当前价格 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_CurrentPrice {
            get {
                // The summary differs from PAV_CurrentPrice, which passes 22480, while this
                // property passes 22764, so the two labels are separate entries.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22764), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 有效日期 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_GoodTill {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22814), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 限价价格 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_LimitOrderPrice {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22856), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 数量(手) 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_Lots {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22912), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Multiple Contract OCO Ref: 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_MultipleContractOCORef {
            get {
                // This property takes the largest step between neighbours in the POV_COLLBL_ run:
                // 23016 minus 22946 is 70.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(22946), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 OCO 引用: 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_OCORef {
            get {
                // Its summary mixes English and Chinese text; the getter treats it like any other
                // label.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23016), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Order Ref:. 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_OrderRef {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23054), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Request Price: 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_RequestPrice {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23096), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Request Time: 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_RequestTime {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23146), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 买/卖 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_SellBuy {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23194), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 止损价格 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_StopOrderPrice {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23234), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 追踪止损点 的本地化字符串。
        /// </summary>
        public static string POV_COLLBL_TrailingStopPips {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23288), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 平仓方式 的本地化字符串。
        /// </summary>
        public static string POV_LIQ_METHOD {
            get {
                // POV_LIQ_METHOD and the two POV_LIQ_METHOD_ properties below it are three
                // independent lookups, passing 23346, 23378 and 23434. Nothing in this class ties
                // the option labels to this heading.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23346), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 按原订单平仓 的本地化字符串。
        /// </summary>
        public static string POV_LIQ_METHOD_ENTRY_ORDER {
            get {
                // Like the other labels here, this returns display text only; choosing a method is
                // left to the caller.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23378), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 按仓位逐一平仓 的本地化字符串。
        /// </summary>
        public static string POV_LIQ_METHOD_LIQUIDATION_ORDER {
            get {
                // This property and POV_LIQ_METHOD_ENTRY_ORDER are sibling option labels; neither
                // getter reads the other.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23434), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Open Order Ref: 的本地化字符串。
        /// </summary>
        public static string POV_OPEN_ORDER_REF {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23502), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 方框数值 的本地化字符串。
        /// </summary>
        public static string PRICE_STYLE_LBL_BOX_SIZE {
            get {
                // The PRICE_STYLE_ properties, from 23542 to 23746, each return one caption, and
                // the chart settings they label are not read here.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23542), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 转折点数 的本地化字符串。
        /// </summary>
        public static string PRICE_STYLE_LBL_LINE_BREAK {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23594), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Reversal 的本地化字符串。
        /// </summary>
        public static string PRICE_STYLE_LBL_REVERSAL {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23650), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Type 的本地化字符串。
        /// </summary>
        public static string PRICE_STYLE_LBL_TYPE {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23702), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 K线类型 的本地化字符串。
        /// </summary>
        public static string PRICE_STYLE_TITLE {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23746), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 提交 的本地化字符串。
        /// </summary>
        public static string RESPWDV_BTN_Submit {
            get {
                // This property's summary matches STV_BTN_Submit, but it passes 23784 where that
                // one passes 24082, so the two captions can be changed apart from each other.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23784), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 证件号: 的本地化字符串。
        /// </summary>
        public static string RESPWDV_LBL_IDPassport {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23824), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 登录ACC: 的本地化字符串。
        /// </summary>
        public static string RESPWDV_LBL_UserName {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23872), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 sdfjh3j% 的本地化字符串。
        /// </summary>
        public static string RESPWDV_PASSWORD_EXAMPLE {
            get {
                // This property is read like any other label. The getter does nothing with the
                // returned text beyond handing it back.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23916), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 忘记密码 的本地化字符串。
        /// </summary>
        public static string RESPWDV_Title {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23968), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 高级设置 的本地化字符串。
        /// </summary>
        public static string SETV_Title {
            get {
                // The integer here, 23998, is only 30 above RESPWDV_Title's 23968.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(23998), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 关闭 的本地化字符串。
        /// </summary>
        public static string STV_BTN_Close {
            get {
                // The STV_BTN_ captions only supply text; the close, print and submit actions are
                // not triggered by reading these properties.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24022), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 打印 的本地化字符串。
        /// </summary>
        public static string STV_BTN_Print {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24052), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 提交 的本地化字符串。
        /// </summary>
        public static string STV_BTN_Submit {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24082), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 截至 的本地化字符串。
        /// </summary>
        public static string STV_LBL_EndDate {
            get {
                // STV_LBL_EndDate and STV_LBL_StartDate appear end before start, and their
                // integers follow that same order, 24114 then 24148.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24114), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 起始 的本地化字符串。
        /// </summary>
        public static string STV_LBL_StartDate {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24148), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 黄金白银VIP对账单 的本地化字符串。
        /// </summary>
        public static string STV_Title {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24186), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 开启限价单功能 的本地化字符串。
        /// </summary>
        public static string TWV_CHK_LimitOrder {
            get {
                // The TWV_CHK_ properties, from 24208 through 24430, each supply a checkbox
                // caption; reading one does not read or change any checkbox state.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24208), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 最多一笔订单在多个合约上开仓 的本地化字符串。
        /// </summary>
        public static string TWV_CHK_MultipleContractOCORef {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24248), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 报价偏差 的本地化字符串。
        /// </summary>
        public static string TWV_CHK_Slippage {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24312), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 开启止损单功能 的本地化字符串。
        /// </summary>
        public static string TWV_CHK_StopOrder {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24348), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 开启追踪止损功能 的本地化字符串。
        /// </summary>
        public static string TWV_CHK_TrailingStop {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24386), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 真实市场流动性 的本地化字符串。
        /// </summary>
        public static string TWV_CHK_TrueMarket {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24430), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 成交量: 的本地化字符串。
        /// </summary>
        public static string TWV_LBL_Amount {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24470), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Contract: 的本地化字符串。
        /// </summary>
        public static string TWV_LBL_Contract {
            get {
                // This is the last of the four Contract labels; it passes 24502, the highest
                // integer among them.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24502), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 偏差范围: 的本地化字符串。
        /// </summary>
        public static string TWV_LBL_DealRange {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24538), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Price: 的本地化字符串。
        /// </summary>
        public static string TWV_LBL_EXEC_Price {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24576), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 截止日期 的本地化字符串。
        /// </summary>
        public static string TWV_LBL_GoodTill {
            get {
                // The summary differs from those of PAV_COLLBL_GoodTill and POV_COLLBL_GoodTill,
                // and so does the integer, 24616.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24616), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 Input By: 的本地化字符串。
        /// </summary>
        public static string TWV_LBL_InputBy {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24652), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 点数: 的本地化字符串。
        /// </summary>
        public static string TWV_LBL_LimitOrderPips {
            get {
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24686), LookupCulture);
            }
        }

        /// <summary>
        ///   查找类似 产生利润为: 的本地化字符串。
        /// </summary>
        public static string TWV_LBL_LimitOrderPL {
            get {
                // This property passes the highest integer in the class, 24734, and follows the
                // same lookup path as every property above it.
                return ResourceManager.GetString(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(24734), LookupCulture);
            }
        }
    }
}
