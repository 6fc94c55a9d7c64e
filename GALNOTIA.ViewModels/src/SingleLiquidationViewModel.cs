/*
 * Backs a dialog that closes one open position, either at market or by placing or changing a stop
 * and a limit order against it. The constructor selects the instrument and the position, and that
 * selection cascades through OnPropertyChanged. Each setter raises a notification, and the
 * override derives lots, amounts, profit steps, bounds and projected profits from the new value,
 * often by setting further properties that re-enter it. Quotes arrive through the NewQuote handler
 * and are stored in LastQuote under _processingLock, which the recalculation, ExecuteOk and
 * CloseView also take. ExecuteOk validates the input, then hands the close or the order submission
 * to the broker on a background task.
 */
namespace GALNOTIA.ViewModels
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Linq;
   using System.Text;
   using System.Threading.Tasks;
   using System.Windows.Input;

   using GalaSoft.MvvmLight.Command;

   using GALNOTIA.Common;
   using GALNOTIA.Common.Classes;
   using GALNOTIA.Common.Enums;
   using GALNOTIA.UserSettings;
   using GALNOTIA.ViewModels.Helpers;
   using GALNOTIA.ViewModelInterfaces;

   using zaldeMex.Languages;
   using zaldeMex.Settings;

   public class SingleLiquidationViewModel : mFViewModelBase
   {
      /// <summary>
      /// Compared with an order's LiquidationMethod when looking for the stop or limit order
      /// already attached to the selected position.
      /// </summary>
      private const string LiquidationMethodPosition = "POSITION";
      /// <summary>
      /// Order reference sent to the broker for a leg that is to be created rather than an existing
      /// order modified.
      /// </summary>
      private const string NewOrderRef = "0";
      /// <summary>
      /// Prefixes for the bound texts shown beside the stop and limit fields: "&lt;= " marks a
      /// maximum price or pip distance and "&gt;= " a minimum. Buy stops and Sell limits get the
      /// upper forms, and Buy limits and Sell stops the lower one.
      /// </summary>
      private const string UpperBoundPrefix = "<= ";
      private const string UpperPipsBoundPrefix = "<= ";
      private const string LowerBoundPrefix = ">= ";

      /// <summary>
      /// The position passed to the constructor. Afterwards only its ServerPositionRef is read, to
      /// tell at submit time whether the user is still on that position.
      /// </summary>
      private readonly Position initialPosition;
      private bool isLoadingData;
      /// <summary>
      /// These hold the server references of the existing stop and limit orders the dialog was
      /// opened to edit, or null. They are cleared whenever the order type, instrument or position
      /// changes, after which a submit creates new orders under reference "0".
      /// </summary>
      private string closeAmountStopOnSelectedPositionUpdated;
      private string closeAmountLimitOnSelectedPositionUpdated;
      /// <summary>
      /// Set together with TotalLot whenever a position is chosen or the order type changes. It is
      /// zero when the position's contract size is zero.
      /// </summary>
      private decimal OriginalTotalLotAsAmount;

      private string errors;
      private Quote lastQuote;
      private Instrument selectedInstrument;
      private Position selectedPosition;
      private string selectedTicket;
      private TradeSide buySell;
      private decimal currentPrice;
      private string selectedOrderType;
      private string selectedLimitOrderEntryMethod;
      private string selectedStopOrderEntryMethod;
      private string selectedOrderTimeInForce;
      private ReadOnlyCollection<Position> positions;
      private string title;
      private decimal closeLot;
      private decimal closeLotStop;
      private decimal closeLotLimit;
      private decimal closeAmount;
      private decimal closeAmountStop;
      private decimal closeAmountLimit;
      private decimal totalLot;
      private decimal minLot;
      private decimal stepLot;
      private string lotStringFormat;
      private bool isSlippageApplied;
      private bool isTrueMarketApplied;
      private int slippage;
      private string dealRange;
      private decimal projectProfit;
      private bool isLimitOrderApplied;
      private decimal limitOrderPrice;
      private string limitOrderPriceBound;
      private int limitOrderPips;
      private string limitOrderPipsBound;
      private decimal limitOrderProfit;
      private decimal limitOrderProjectProfit;
      private decimal limitOrderMin;
      private decimal limitOrderMax;
      private bool isStopOrderApplied;
      private decimal stopOrderPrice;
      private string stopOrderPriceBound;
      private int stopOrderPips;
      private string stopOrderPipsBound;
      private decimal stopOrderProfit;
      private decimal stopOrderProjectProfit;
      private decimal stopOrderMin;
      private decimal stopOrderMax;
      private decimal pipValue;
      private string priceFormat;
      private decimal profitStep;
      private decimal profitStepForTakeProfit;
      private string selectedStopOrderTimeInForce;
      private string selectedLimitOrderTimeInForce;
      private string overLotChar;
      private int lotDigits;
      private string currentPriceLeft;
      private string currentPriceMid;
      private string currentPriceRight;
      private bool isTrailingStopChecked;
      private int trailingStopPips;

      /// <summary>
      /// Read from the core settings on each access; no change notification is raised for it here.
      /// </summary>
      public PriceThemeEnum CurrentPriceTheme => _core.Settings.PriceTheme;

      public int DefaultTradingMode
      {
          get
          {
              // Exposed as a read-only constant. The value 2 also switches true-market execution
              // on whenever an instrument is selected.
              return FxConstants.DefaultTradingMode;
          }
      }

      /// <summary>
      /// Scales profits between account units and display units: projected profits are multiplied
      /// by it and typed profits are divided by it. It has to be non-zero before any ProfitLoss
      /// entry is used.
      /// </summary>
      public decimal DisplayMultiplier { get; set; }

      public string Title
      {
         get { return this.title; }
         set
         {
            if (value == this.title)
            {
               return;
            }

            this.title = value;
            this.OnPropertyChanged(nameof(Title));
         }
      }

      public Position SelectedPosition
      {
         get { return this.selectedPosition; }
         set
         {
            // The comparison is by reference, so assigning a different object for the same
            // position still raises the change and resets the dialog's order state.
            if (ReferenceEquals(value, this.selectedPosition))
            {
               return;
            }

            this.selectedPosition = value;
            this.OnPropertyChanged(nameof(SelectedPosition));
         }
      }

      public ReadOnlyCollection<Position> Positions
      {
         get { return this.positions; }
         private set
         {
            // There is no equality check, so every assignment raises a notification, even one with
            // an identical list.
            this.positions = value;
            this.OnPropertyChanged(nameof(Positions));
         }
      }

      public string PriceFormat
      {
         get { return this.priceFormat; }
         private set
         {
            // Equals is called on the incoming value, so null must never be assigned.
            if (value.Equals(this.priceFormat))
            {
               return;
            }

            this.priceFormat = value;
            this.OnPropertyChanged(nameof(PriceFormat));
         }
      }

      public decimal PipValue
      {
         get { return this.pipValue; }
         private set
         {
            if (value.Equals(this.pipValue))
            {
               return;
            }

            this.pipValue = value;
            this.OnPropertyChanged(nameof(PipValue));
         }
      }

      public string StopOrderPriceBound
      {
         get { return this.stopOrderPriceBound; }
         private set
         {
            if (this.stopOrderPriceBound == value)
            {
               return;
            }

            this.stopOrderPriceBound = value;
            this.OnPropertyChanged(nameof(StopOrderPriceBound));
         }
      }

      public string StopOrderPipsBound
      {
         get { return this.stopOrderPipsBound; }
         private set
         {
            if (this.stopOrderPipsBound == value)
            {
               return;
            }

            this.stopOrderPipsBound = value;
            this.OnPropertyChanged(nameof(StopOrderPipsBound));
         }
      }

      public decimal StopOrderMin
      {
         get { return this.stopOrderMin; }
         private set
         {
            if (this.stopOrderMin == value)
            {
               return;
            }

            this.stopOrderMin = value;
            this.OnPropertyChanged(nameof(StopOrderMin));
         }
      }

      public decimal StopOrderMax
      {
         get { return this.stopOrderMax; }
         private set
         {
            if (this.stopOrderMax == value)
            {
               return;
            }

            this.stopOrderMax = value;
            this.OnPropertyChanged(nameof(StopOrderMax));
         }
      }

      public string LimitOrderPriceBound
      {
         get { return this.limitOrderPriceBound; }
         private set
         {
            if (this.limitOrderPriceBound == value)
            {
               return;
            }

            this.limitOrderPriceBound = value;
            this.OnPropertyChanged(nameof(LimitOrderPriceBound));
         }
      }

      public string LimitOrderPipsBound
      {
         get { return this.limitOrderPipsBound; }
         private set
         {
            if (this.limitOrderPipsBound == value)
            {
               return;
            }

            this.limitOrderPipsBound = value;
            this.OnPropertyChanged(nameof(LimitOrderPipsBound));
         }
      }

      public decimal LimitOrderMin
      {
         get { return this.limitOrderMin; }
         private set
         {
            if (this.limitOrderMin == value)
            {
               return;
            }

            this.limitOrderMin = value;
            this.OnPropertyChanged(nameof(LimitOrderMin));
         }
      }

      public decimal LimitOrderMax
      {
         get { return this.limitOrderMax; }
         private set
         {
            if (this.limitOrderMax == value)
            {
               return;
            }

            this.limitOrderMax = value;
            this.OnPropertyChanged(nameof(LimitOrderMax));
         }
      }

      public string SelectedTicket
      {
         get { return this.selectedTicket; }
         set
         {
            if (value == this.selectedTicket)
            {
               return;
            }

            this.selectedTicket = value;
            this.OnPropertyChanged(nameof(SelectedTicket));
         }
      }

      public ReadOnlyCollection<Instrument> Instruments { get; private set; }

      public Instrument SelectedInstrument
      {
         get { return this.selectedInstrument; }
         set
         {
            // Assigning any value while the current one is null, including null itself, still
            // raises the notification and reruns the whole instrument setup in OnPropertyChanged.
            if (this.selectedInstrument != null && this.selectedInstrument.Equals(value))
            {
               return;
            }

            this.selectedInstrument = value;
            this.OnPropertyChanged(nameof(SelectedInstrument));
         }
      }

      public ReadOnlyCollection<KeyValuePair<string, string>> OCORefList { get; private set; }

      public string SelectedOCORef { get; set; }

      public ReadOnlyCollection<KeyValuePair<string, string>> TimeInForceList { get; private set; }

      /// <summary>
      /// The dialog's one good-till choice; choosing it sets the stop's and the limit's, which the
      /// request reads.
      /// </summary>
      public string SelectedOrderTimeInForce
      {
         get { return this.selectedOrderTimeInForce; }
         set
         {
            // No notification is raised for this property itself. The two setters below raise
            // their own notifications and skip values that are unchanged.
            this.selectedOrderTimeInForce = value;
            this.SelectedStopOrderTimeInForce = value;
            this.SelectedLimitOrderTimeInForce = value;
         }
      }

      public string SelectedStopOrderTimeInForce
      {
         get { return this.selectedStopOrderTimeInForce; }
         set
         {
            // value.Equals requires a non-null value; assigning null throws instead of clearing
            // the selection. The same holds for the other string setters that compare this way.
            if (value.Equals(this.selectedStopOrderTimeInForce))
            {
               return;
            }

            this.selectedStopOrderTimeInForce = value;
            this.OnPropertyChanged(nameof(SelectedStopOrderTimeInForce));
         }
      }

      public string SelectedLimitOrderTimeInForce
      {
         get { return this.selectedLimitOrderTimeInForce; }
         set
         {
            if (value.Equals(this.selectedLimitOrderTimeInForce))
            {
               return;
            }

            this.selectedLimitOrderTimeInForce = value;
            this.OnPropertyChanged(nameof(SelectedLimitOrderTimeInForce));
         }
      }

      public ReadOnlyCollection<KeyValuePair<string, string>> OrderTypes { get; private set; }

      public string SelectedOrderType
      {
         get { return this.selectedOrderType; }
         set
         {
            // A change resets stop and limit entries, lot defaults and order references in
            // OnPropertyChanged. For that reason the constructor stores existing order references
            // only after the first assignment.
            if (value.Equals(this.selectedOrderType))
            {
               return;
            }

            this.selectedOrderType = value;
            this.OnPropertyChanged(nameof(SelectedOrderType));
         }
      }

      public ReadOnlyCollection<KeyValuePair<string, string>> OrderEntryMethods { get; private set; }

      public string SelectedLimitOrderEntryMethod
      {
         get { return this.selectedLimitOrderEntryMethod; }
         set
         {
            if (value.Equals(this.selectedLimitOrderEntryMethod))
            {
               return;
            }

            this.selectedLimitOrderEntryMethod = value;
            this.OnPropertyChanged(nameof(SelectedLimitOrderEntryMethod));
         }
      }

      public string SelectedStopOrderEntryMethod
      {
         get { return this.selectedStopOrderEntryMethod; }
         set
         {
            if (value.Equals(this.selectedStopOrderEntryMethod))
            {
               return;
            }

            this.selectedStopOrderEntryMethod = value;
            this.OnPropertyChanged(nameof(SelectedStopOrderEntryMethod));
         }
      }

      public TradeSide BuySell
      {
         get { return this.buySell; }
         set
         {
            // Copied from the selected position's side. It chooses which branch of
            // UpdateOrderBounds runs and the side that projected profits and the close price are
            // calculated for.
            if (value == this.buySell)
            {
               return;
            }

            this.buySell = value;
            this.OnPropertyChanged(nameof(BuySell));
         }
      }

      public Quote LastQuote
      {
         get { return this.lastQuote; }
         private set
         {
            // object.Equals accepts null on either side, so the first quote and a cleared quote
            // both notify. Each notification reruns the deal range, price and bound calculations.
            if (object.Equals(value, this.lastQuote))
            {
               return;
            }

            this.lastQuote = value;
            this.OnPropertyChanged(nameof(LastQuote));
         }
      }

      /// <summary>
      /// Raw text of the limit lot field; ValidateInput checks that it parses as a number, while
      /// the decimal CloseLotLimit drives the calculations.
      /// </summary>
      public string CloseLotLimitText { get; set; }

      public decimal CloseLotLimit
      {
         get { return this.closeLotLimit; }
         set
         {
            if (value == this.closeLotLimit)
            {
               return;
            }

            this.closeLotLimit = value;
            this.OnPropertyChanged(nameof(CloseLotLimit));
         }
      }

      public string CloseLotStopText { get; set; }

      public decimal CloseLotStop
      {
         get { return this.closeLotStop; }
         set
         {
            if (value == this.closeLotStop)
            {
               return;
            }

            this.closeLotStop = value;
            this.OnPropertyChanged(nameof(CloseLotStop));
         }
      }

      public string CloseLotText { get; set; }

      public decimal CloseLot
      {
         get { return this.closeLot; }
         set
         {
            if (value == this.closeLot)
            {
               return;
            }

            this.closeLot = value;
            this.OnPropertyChanged(nameof(CloseLot));
         }
      }

      public decimal CloseAmount
      {
         get { return this.closeAmount; }
         set
         {
            if (value == this.closeAmount)
            {
               return;
            }

            this.closeAmount = value;
            this.OnPropertyChanged(nameof(CloseAmount));
         }
      }

      public decimal CloseAmountStop
      {
         get { return this.closeAmountStop; }
         set
         {
            if (value == this.closeAmountStop)
            {
               return;
            }

            this.closeAmountStop = value;
            this.OnPropertyChanged(nameof(CloseAmountStop));
         }
      }

      public decimal CloseAmountLimit
      {
         get { return this.closeAmountLimit; }
         set
         {
            if (value == this.closeAmountLimit)
            {
               return;
            }

            this.closeAmountLimit = value;
            this.OnPropertyChanged(nameof(CloseAmountLimit));
         }
      }

      public decimal TotalLot
      {
         get { return this.totalLot; }
         set
         {
            if (value == this.totalLot)
            {
               return;
            }

            this.totalLot = value;
            this.OnPropertyChanged(nameof(TotalLot));
         }
      }

      public string OverLotChar
      {
         get { return this.overLotChar; }
         private set
         {
            if (value == this.overLotChar)
            {
               return;
            }

            this.overLotChar = value;
            this.OnPropertyChanged(nameof(OverLotChar));
         }
      }

      public int LotDigits
      {
         get { return this.lotDigits; }
         private set
         {
            if (value == this.lotDigits)
            {
               return;
            }

            this.lotDigits = value;
            this.OnPropertyChanged(nameof(LotDigits));
         }
      }

      public string LotStringFormat
      {
         get { return this.lotStringFormat; }
         private set
         {
            if (value == this.lotStringFormat)
            {
               return;
            }

            this.lotStringFormat = value;
            this.OnPropertyChanged(nameof(LotStringFormat));
         }
      }

      public decimal MinLot
      {
         get { return this.minLot; }
         private set
         {
            if (value == this.minLot)
            {
               return;
            }

            this.minLot = value;
            this.OnPropertyChanged(nameof(MinLot));
         }
      }

      public decimal StepLot
      {
         get { return this.stepLot; }
         private set
         {
            if (value == this.stepLot)
            {
               return;
            }

            this.stepLot = value;
            this.OnPropertyChanged(nameof(StepLot));
         }
      }

      public decimal ProjectProfit
      {
         get { return this.projectProfit; }
         private set
         {
            if (value == this.projectProfit)
            {
               return;
            }

            this.projectProfit = value;
            this.OnPropertyChanged(nameof(ProjectProfit));
         }
      }

      public bool IsSlippageApplied
      {
         get { return this.isSlippageApplied; }
         set
         {
            if (value == this.isSlippageApplied)
            {
               return;
            }

            this.isSlippageApplied = value;
            // Slippage is zeroed before this property's own notification is raised, so by the time
            // IsSlippageApplied reports false Slippage already reads zero.
            if (!value)
            {
               this.Slippage = 0;
            }

            this.OnPropertyChanged(nameof(IsSlippageApplied));
         }
      }

      public bool IsTrueMarketApplied
      {
         get { return this.isTrueMarketApplied; }
         set
         {
            if (value == this.isTrueMarketApplied)
            {
               return;
            }

            this.isTrueMarketApplied = value;
            this.OnPropertyChanged(nameof(IsTrueMarketApplied));
         }
      }

      public string SlippageText { get; set; }

      public int Slippage
      {
         get { return this.slippage; }
         set
         {
            if (value == this.slippage)
            {
               return;
            }

            this.slippage = value;
            this.OnPropertyChanged(nameof(Slippage));
         }
      }

      public string DealRange
      {
         get { return this.dealRange; }
         private set
         {
            if (value == this.dealRange)
            {
               return;
            }

            this.dealRange = value;
            this.OnPropertyChanged(nameof(DealRange));
         }
      }

      public decimal CurrentPrice
      {
         get { return this.currentPrice; }
         set
         {
            if (value == this.currentPrice)
            {
               return;
            }

            // Set by UpdateMarketPrices. Its notification refreshes the three split display
            // strings through UpdateCurrentPrices.
            this.currentPrice = value;
            this.OnPropertyChanged(nameof(CurrentPrice));
         }
      }

      public string CurrentPriceLeft
      {
         get { return this.currentPriceLeft; }
         private set
         {
            if (value == this.currentPriceLeft)
            {
               return;
            }

            this.currentPriceLeft = value;
            this.OnPropertyChanged(nameof(CurrentPriceLeft));
         }
      }

      public string CurrentPriceMid
      {
         get { return this.currentPriceMid; }
         private set
         {
            if (value == this.currentPriceMid)
            {
               return;
            }

            this.currentPriceMid = value;
            this.OnPropertyChanged(nameof(CurrentPriceMid));
         }
      }

      public string CurrentPriceRight
      {
         get { return this.currentPriceRight; }
         private set
         {
            if (value == this.currentPriceRight)
            {
               return;
            }

            this.currentPriceRight = value;
            this.OnPropertyChanged(nameof(CurrentPriceRight));
         }
      }

      /// <summary>
      /// Profit change per pip used for the stop leg. OnPropertyChanged sets it from the amount,
      /// the pip value, DisplayMultiplier and the fixed settlement rate.
      /// </summary>
      public decimal ProfitStep
      {
         get { return this.profitStep; }
         set
         {
            if (value == this.profitStep)
            {
               return;
            }

            this.profitStep = value;
            this.OnPropertyChanged(nameof(ProfitStep));
         }
      }

      public decimal ProfitStepForTakeProfit
      {
         get { return this.profitStepForTakeProfit; }
         set
         {
            if (value == this.profitStepForTakeProfit)
            {
               return;
            }

            this.profitStepForTakeProfit = value;
            this.OnPropertyChanged(nameof(ProfitStepForTakeProfit));
         }
      }

      public bool IsStopOrderApplied
      {
         get { return this.isStopOrderApplied; }
         set
         {
            if (value == this.isStopOrderApplied)
            {
               return;
            }

            this.isStopOrderApplied = value;
            this.OnPropertyChanged(nameof(IsStopOrderApplied));
         }
      }

      public string StopOrderPriceText { get; set; }

      public decimal StopOrderPrice
      {
         get { return this.stopOrderPrice; }
         set
         {
            if (value == this.stopOrderPrice)
            {
               return;
            }

            this.stopOrderPrice = value;
            this.OnPropertyChanged(nameof(StopOrderPrice));
         }
      }

      public string StopOrderPipsText { get; set; }

      public int StopOrderPips
      {
         get { return this.stopOrderPips; }
         set
         {
            if (value == this.stopOrderPips)
            {
               return;
            }

            this.stopOrderPips = value;
            this.OnPropertyChanged(nameof(StopOrderPips));
         }
      }

      public string StopOrderProfitText { get; set; }

      public decimal StopOrderProfit
      {
         get { return this.stopOrderProfit; }
         set
         {
            if (value == this.stopOrderProfit)
            {
               return;
            }

            this.stopOrderProfit = value;
            this.OnPropertyChanged(nameof(StopOrderProfit));
         }
      }

      public decimal StopOrderProjectProfit
      {
         get { return this.stopOrderProjectProfit; }
         set
         {
            if (value == this.stopOrderProjectProfit)
            {
               return;
            }

            this.stopOrderProjectProfit = value;
            this.OnPropertyChanged(nameof(StopOrderProjectProfit));
         }
      }

      public bool IsLimitOrderApplied
      {
         get { return this.isLimitOrderApplied; }
         set
         {
            if (value == this.isLimitOrderApplied)
            {
               return;
            }

            this.isLimitOrderApplied = value;
            this.OnPropertyChanged(nameof(IsLimitOrderApplied));
         }
      }

      public string LimitOrderPriceText { get; set; }

      public decimal LimitOrderPrice
      {
         get { return this.limitOrderPrice; }
         set
         {
            if (value == this.limitOrderPrice)
            {
               return;
            }

            this.limitOrderPrice = value;
            this.OnPropertyChanged(nameof(LimitOrderPrice));
         }
      }

      public string LimitOrderPipsText { get; set; }

      public int LimitOrderPips
      {
         get { return this.limitOrderPips; }
         set
         {
            if (value == this.limitOrderPips)
            {
               return;
            }

            this.limitOrderPips = value;
            this.OnPropertyChanged(nameof(LimitOrderPips));
         }
      }

      public string LimitOrderProfitText { get; set; }

      public decimal LimitOrderProfit
      {
         get { return this.limitOrderProfit; }
         set
         {
            if (value == this.limitOrderProfit)
            {
               return;
            }

            this.limitOrderProfit = value;
            this.OnPropertyChanged(nameof(LimitOrderProfit));
         }
      }

      public decimal LimitOrderProjectProfit
      {
         get { return this.limitOrderProjectProfit; }
         set
         {
            if (value == this.limitOrderProjectProfit)
            {
               return;
            }

            this.limitOrderProjectProfit = value;
            this.OnPropertyChanged(nameof(LimitOrderProjectProfit));
         }
      }

      public string Errors
      {
         get { return this.errors; }
         set
         {
            if (value == this.errors)
            {
               return;
            }

            this.errors = value;
            this.OnPropertyChanged(nameof(Errors));
         }
      }

      public bool AllowTrailingStop
      {
         get { return FxConstants.AllowTrailingStop; }
      }

      public bool IsTrailingStopChecked
      {
         get { return this.isTrailingStopChecked; }
         set
         {
            if (value == this.isTrailingStopChecked)
            {
               return;
            }

            this.isTrailingStopChecked = value;
            this.OnPropertyChanged(nameof(IsTrailingStopChecked));
         }
      }

      public string TrailingStopPipsText { get; set; }

      public int TrailingStopPips
      {
         get { return this.trailingStopPips; }
         set
         {
            if (value == this.trailingStopPips)
            {
               return;
            }

            this.trailingStopPips = value;
            this.OnPropertyChanged(nameof(TrailingStopPips));
         }
      }

      /// <summary>
      /// Opens on the given position (a copy of it) as a market or entry-order close. The two
      /// references name the position's existing stop and limit orders, which an entry-order close
      /// then modifies instead of placing new ones.
      /// </summary>
      public SingleLiquidationViewModel(GALNOTIA.Interfaces.UserCode.ICore core, Position position, bool isMarketOrder, string stopOrderRef = null, string limitOrderRef = null)
         : base(core, int.MaxValue)
      {
         this.initialPosition = position;
         // OkCommand is created before anything raises notifications, because OnPropertyChanged
         // asks it to re-query CanExecuteOk.
         this.OkCommand = new Command(this.ExecuteOk, this.CanExecuteOk);
         this.CancelCommand = new Command(this.CloseView);
         // Entry methods and the time-in-force list must exist before SelectedInstrument is set.
         // That assignment reloads the positions, and selecting a position reads
         // TimeInForceList[0] and compares the entry methods.
         this.InitializeOrderEntryMethods();
         this.InitializeTimeInForceList();
         this.Instruments = new ReadOnlyCollection<Instrument>(this._core.DataProvider.Instruments);
         // Setting the instrument runs its OnPropertyChanged branch. That branch sets the pip
         // value, price format, quote and slippage and selects the first position of the symbol.
         this.SelectedInstrument = this._core.DataProvider.GetInstrumentBySymbol(position.Symbol);
         // The constructor then reselects the broker's current copy of the requested position,
         // matched by ServerPositionRef. If nothing matches, FirstOrDefault gives null and the
         // first position of the symbol stays selected.
         this.LoadFilteredPositions(position.Symbol, this._core.Broker.OpenPositionsNew.FirstOrDefault(p => p.ServerPositionRef == position.ServerPositionRef));
         // Setting the order type resets the stop and limit state and clears both order
         // references, so the references are stored only after this call.
         this.InitializeOrderTypes(isMarketOrder);
         // Storing the references before the order lookups below also stops the IsStopOrderApplied
         // and IsLimitOrderApplied notifications from defaulting their lots to the position's lot.
         this.closeAmountStopOnSelectedPositionUpdated = stopOrderRef;
         this.closeAmountLimitOnSelectedPositionUpdated = limitOrderRef;
         // The orders the references name are loaded, so the dialog opens on their prices, lots
         // and good-till and a request keeps the leg that is not changed.
         Order stopOrder = stopOrderRef == null ? null : this._core.Broker.OrdersNew.FirstOrDefault(o => o.ServerOrderRef == stopOrderRef);
         if (stopOrder != null)
         {
            this.IsStopOrderApplied = true;
            this.StopOrderPrice = stopOrder.Price;
            this.CloseLotStop = stopOrder.RequestedLot;
            this.SelectedStopOrderTimeInForce = stopOrder.GoodTill.ToString();
         }

         Order limitOrder = limitOrderRef == null ? null : this._core.Broker.OrdersNew.FirstOrDefault(o => o.ServerOrderRef == limitOrderRef);
         if (limitOrder != null)
         {
            this.IsLimitOrderApplied = true;
            this.LimitOrderPrice = limitOrder.Price;
            this.CloseLotLimit = limitOrder.RequestedLot;
            this.SelectedLimitOrderTimeInForce = limitOrder.GoodTill.ToString();
         }

         // Subscribed last, so no quote handler runs before the dialog's state is set; Dispose
         // removes the subscription.
         this._core.DataProvider.NewQuote += this._core_NewQuote;
      }

      public Command OkCommand { get; private set; }

      public ICommand CancelCommand { get; private set; }

      public RelayCommand<int> PriceCommand { get; private set; }

      /// <summary>
      /// When the entered lot exceeds the position's lot, the full original amount is used instead,
      /// so projections never exceed what the position holds.
      /// </summary>
      private decimal EffectiveCloseAmount
      {
         get { return this.CloseLot > this.TotalLot ? this.OriginalTotalLotAsAmount : this.CloseAmount; }
      }

      private decimal EffectiveCloseAmountLimit
      {
         // The limit leg uses the same fallback. For example, TotalLot 2.5 and CloseLotLimit 3
         // give the position's full amount rather than 3 times the contract size.
         get { return this.CloseLotLimit > this.TotalLot ? this.OriginalTotalLotAsAmount : this.CloseAmountLimit; }
      }

      private decimal EffectiveCloseAmountStop
      {
         // The stop leg follows the same rule, comparing CloseLotStop with TotalLot.
         get { return this.CloseLotStop > this.TotalLot ? this.OriginalTotalLotAsAmount : this.CloseAmountStop; }
      }

      private void InitializeOrderTypes(bool isMarketOrder)
      {
         // The keys are the display texts that SelectedOrderType holds and that every order-type
         // check compares against; the values are the trade type names.
         KeyValuePair<string, string> OrderType_Market = new KeyValuePair<string, string>(SingleLiquidationViewNames.Text_OrderType_Market, EnumTypeNames.TRADE_TYPE_MARKET);
         KeyValuePair<string, string> OrderType_Entry = new KeyValuePair<string, string>(SingleLiquidationViewNames.Text_OrderType_Entry, EnumTypeNames.TRADE_TYPE_ENTRY_ORDER);

         this.OrderTypes = new ReadOnlyCollection<KeyValuePair<string, string>>(
            new List<KeyValuePair<string, string>> { OrderType_Market, OrderType_Entry });
         // Selecting a type here raises the SelectedOrderType notification, which sets the title
         // and the default close lot.
         if (isMarketOrder)
         {
            this.SelectedOrderType = SingleLiquidationViewNames.Text_OrderType_Market;
         }
         else
         {
            this.SelectedOrderType = SingleLiquidationViewNames.Text_OrderType_Entry;
         }
      }

      private void LoadFilteredPositions(string symbol, Position positionToSelect = null)
      {
         // Reads the broker's live open positions and keeps only those for the given symbol,
         // ordered by SortedPositionRef.
         IEnumerable<Position> filtered = this._core.Broker.OpenPositionsNew.Where(p => p.Symbol == symbol);
         this.Positions = new ReadOnlyCollection<Position>(filtered.OrderBy(p => p.SortedPositionRef).ToList());

         if (positionToSelect != null)
         {
            // The position to select is assigned as given and does not have to be one of the
            // filtered items.
            this.SelectedPosition = positionToSelect;
         }
         else if (this.Positions.Count > 0)
         {
            this.SelectedPosition = this.Positions[0];
         }
         else
         {
            // Null makes the SelectedPosition branch of OnPropertyChanged return early, so the
            // previous lots and bounds stay on screen.
            this.SelectedPosition = null;
         }
      }

      private void InitializeOrderEntryMethods()
      {
         // The keys are the enum names that the selected entry methods hold and compare against.
         // Both legs start in Price mode, where typed prices are kept rather than recomputed.
         var byPrice = new KeyValuePair<string, string>(EntryMethod.Price.ToString(), EnumTypeNames.ORDER_ENTRY_METHOD_PRICE);
         var byPips = new KeyValuePair<string, string>(EntryMethod.Pips.ToString(), EnumTypeNames.ORDER_ENTRY_METHOD_PIPS);
         var byProfitLoss = new KeyValuePair<string, string>(EntryMethod.ProfitLoss.ToString(), EnumTypeNames.ORDER_ENTRY_METHOD_PROFITLOSS);

         this.OrderEntryMethods = new ReadOnlyCollection<KeyValuePair<string, string>>(
            new List<KeyValuePair<string, string>> { byPrice, byPips, byProfitLoss });
         this.SelectedLimitOrderEntryMethod = EntryMethod.Price.ToString();
         this.SelectedStopOrderEntryMethod = EntryMethod.Price.ToString();
      }

      private void InitializeTimeInForceList()
      {
         // The first entry of this list becomes the default for both legs whenever a position is
         // selected.
         this.TimeInForceList = new ReadOnlyCollection<KeyValuePair<string, string>>(EnumConversionHelper.GetGoodtillList());
      }

      /// <summary>
      /// Runs on the data provider's thread; only quotes for the selected instrument are kept, and
      /// under the lock so they cannot change mid-recalculation.
      /// </summary>
      private void _core_NewQuote(Quote quote)
      {
         // Quotes that arrive before an instrument is chosen are dropped.
         if (this.SelectedInstrument == null)
         {
            return;
         }

         if (GlobalHelper.EqualsSymbol(quote.Symbol, this.SelectedInstrument.Symbol))
         {
            lock (this._processingLock)
            {
               // Assigning LastQuote re-enters OnPropertyChanged on this same thread. The lock
               // statement is re-entrant, so the recalculation there runs inside this lock.
               this.LastQuote = quote;
            }
         }
      }

      private decimal GetPositionOpenPrice()
      {
         // Callers must ensure a position is selected; this method does no null check.
         return this.SelectedPosition.OpenPrice;
      }

      private decimal GetPriceToClose()
      {
         // Chooses the price a close of the selected position would trade at from the adjusted ask
         // and bid. It needs both a position and a quote.
         return TradingCalculator.GetPriceToCloseTrade(this.SelectedPosition.BuySell, this.LastQuote.BSD, this.LastQuote.AskPriceAdjusted, this.LastQuote.BidPriceAdjusted);
      }

      /// <summary>
      /// Pips mode offsets the close price, e.g. 20 pips at 0.0001 on 1.2000 gives 1.2020.
      /// Otherwise the price is solved from the profit, divided by DisplayMultiplier to get back to
      /// account units; DisplayMultiplier must be non-zero.
      /// </summary>
      private decimal CalculateStopOrderPrice()
      {
         decimal openPrice = this.GetPositionOpenPrice();
         decimal closePrice = this.GetPriceToClose();
         if (this.SelectedStopOrderEntryMethod == EntryMethod.Pips.ToString())
         {
            return this.StopOrderPips * this.PipValue + closePrice;
         }

         // Solves for the price at which closing EffectiveCloseAmountStop from openPrice yields
         // the entered profit, given the instrument's digit count.
         return mFCalculator.CalculateClosePrice(this._core.Broker.Account, this._core.DataProvider.LatestQuotesList, this.BuySell, this.EffectiveCloseAmountStop, openPrice, this.LastQuote.BSD, this.StopOrderProfit / this.DisplayMultiplier, this.LastQuote.BaseCurrency, this.LastQuote.CounterCurrency, this.SelectedInstrument.Digits);
      }

      private decimal CalculateLimitOrderPrice()
      {
         // Mirror of CalculateStopOrderPrice for the limit leg, using LimitOrderPips,
         // EffectiveCloseAmountLimit and LimitOrderProfit.
         decimal openPrice = this.GetPositionOpenPrice();
         decimal closePrice = this.GetPriceToClose();
         if (this.SelectedLimitOrderEntryMethod == EntryMethod.Pips.ToString())
         {
            return this.LimitOrderPips * this.PipValue + closePrice;
         }

         return mFCalculator.CalculateClosePrice(this._core.Broker.Account, this._core.DataProvider.LatestQuotesList, this.BuySell, this.EffectiveCloseAmountLimit, openPrice, this.LastQuote.BSD, this.LimitOrderProfit / this.DisplayMultiplier, this.LastQuote.BaseCurrency, this.LastQuote.CounterCurrency, this.SelectedInstrument.Digits);
      }

      /// <summary>
      /// Derived stop and limit prices are recomputed only in Pips and ProfitLoss modes; in Price
      /// mode the typed price is kept. Market mode refreshes the execution price, entry mode the
      /// bounds.
      /// </summary>
      private void UpdateOrderPricesInfo()
      {
         // The close-side price and bounds need a position with a side and a quote; without them
         // the screen keeps its last values.
         if (this.SelectedPosition == null || this.SelectedPosition.BuySell == TradeSide.Unknown || this.LastQuote == null)
         {
            return;
         }

         if (this.SelectedStopOrderEntryMethod == EntryMethod.ProfitLoss.ToString() || this.SelectedStopOrderEntryMethod == EntryMethod.Pips.ToString())
         {
            // Computed before the bounds, so UpdateOrderBounds sees the new price and derives the
            // shown pips and the projected profit from it.
            this.StopOrderPrice = this.CalculateStopOrderPrice();
         }

         if (this.SelectedLimitOrderEntryMethod == EntryMethod.ProfitLoss.ToString() || this.SelectedLimitOrderEntryMethod == EntryMethod.Pips.ToString())
         {
            this.LimitOrderPrice = this.CalculateLimitOrderPrice();
         }

         if (this.SelectedOrderType == SingleLiquidationViewNames.Text_OrderType_Market)
         {
            // Market mode stops here, so the stop and limit bounds are not refreshed while a
            // market close is selected.
            this.UpdateMarketPrices();
            return;
         }

         decimal closePrice = this.GetPriceToClose();
         this.UpdateOrderBounds(this.SelectedPosition.OpenPrice, closePrice);
      }

      private void UpdateLiquidationContentInfo()
      {
         // This has the same preconditions as UpdateOrderPricesInfo; without them DealRange keeps
         // its old text.
         if (this.SelectedPosition == null || this.SelectedPosition.BuySell == TradeSide.Unknown || this.LastQuote == null)
         {
            return;
         }

         decimal closePrice = TradingCalculator.GetPriceToCloseTrade(this.SelectedPosition.BuySell, this.LastQuote.BSD, this.LastQuote.AskPriceAdjusted, this.LastQuote.BidPriceAdjusted);
         // Range is close price plus or minus slippage pips, e.g. 1.2000 with 3 pips at 0.0001
         // gives 1.1997 - 1.2003.
         string rangeFormat = "{0:" + this.PriceFormat + "} - {1:" + this.PriceFormat + "}";
         this.DealRange = string.Format(rangeFormat, closePrice - this.PipValue * this.Slippage, closePrice + this.PipValue * this.Slippage);
      }

      /// <summary>
      /// Walks the order book down to the first level whose cumulative lot covers CloseLot, keeping
      /// the last positive price seen; if no level covers it, the deepest positive price is used,
      /// and the adjusted top-of-book price is used when the book is empty.
      /// </summary>
      private void UpdateMarketPrices()
      {
         if (this.LastQuote == null || this.SelectedPosition == null)
         {
            return;
         }

         // Trace: CloseLot 3 with levels of cumulative ask lot 1, 2 and 5 and asks 1.2001, 1.2002
         // and 1.2004 stops at the third level and uses 1.2004.
         decimal askPrice = this.LastQuote.AskPriceAdjusted;
         for (int i = 0; i < this.LastQuote.OrderBook.Count; i++)
         {
            if (this.LastQuote.OrderBook[i].Ask > 0)
            {
               askPrice = this.LastQuote.OrderBook[i].Ask;
            }

            if (this.LastQuote.OrderBook[i].AskCumLot >= this.CloseLot)
            {
               break;
            }
         }

         decimal bidPrice = this.LastQuote.BidPriceAdjusted;
         // The bid side walks the book the same way using BidCumLot. Both prices are found, and
         // GetPriceToCloseTrade picks one by side.
         for (int i = 0; i < this.LastQuote.OrderBook.Count; i++)
         {
            if (this.LastQuote.OrderBook[i].Bid > 0)
            {
               bidPrice = this.LastQuote.OrderBook[i].Bid;
            }

            if (this.LastQuote.OrderBook[i].BidCumLot >= this.CloseLot)
            {
               break;
            }
         }

         // Setting CurrentPrice re-enters OnPropertyChanged and refreshes the split price display
         // before the profit below is projected.
         this.CurrentPrice = TradingCalculator.GetPriceToCloseTrade(this.BuySell, this.LastQuote.BSD, askPrice, bidPrice);
         // Projects the profit of closing EffectiveCloseAmount at CurrentPrice against the
         // position's open price. The same price is passed for both price arguments.
         this.ProjectProfit = mFCalculator.CalculateProfit(this._core.Broker.Account, this._core.DataProvider.LatestQuotesList, this.BuySell, this.EffectiveCloseAmount, this.SelectedPosition.OpenPrice, this.LastQuote.BSD, this.CurrentPrice, this.CurrentPrice, this.LastQuote.BaseCurrency, this.LastQuote.CounterCurrency);
      }

      /// <summary>
      /// The broker gives the minimum distance from the close price in pips, separately for the bid
      /// and ask side. A Buy stop must be at or below closePrice minus that distance, and a limit
      /// at or above closePrice plus it; Sell mirrors this with the ask distance. Valid prices
      /// start one pip beyond the bound.
      /// </summary>
      private void UpdateOrderBounds(decimal openPrice, decimal closePrice)
      {
         string boundFormat = "{0:" + this.PriceFormat + "}";
         // Buy trace: close 1.2000, LimitOrderBS 5 and pip 0.0001 give a distance of 0.0005. The
         // stop bound is 1.1995, shown as "<= 5" pips, and the default and maximum stop is 1.1994.
         // The limit bound is 1.2005 and the minimum limit is 1.2006.
         decimal bidDistance = (decimal)this.LastQuote.LimitOrderBS * this.PipValue;
         decimal askDistance = (decimal)this.LastQuote.LimitOrderBSAsk * this.PipValue;

         if (this.BuySell == TradeSide.Buy)
         {
            decimal stopBound = closePrice - bidDistance;
            // Zero means no price was entered yet; it is seeded one pip past the bound, so an
            // untouched field starts valid.
            if (this.StopOrderPrice == 0)
            {
               this.StopOrderPrice = stopBound - this.PipValue;
            }

            if (this.SelectedStopOrderEntryMethod != EntryMethod.Pips.ToString())
            {
               // Pips shown are the signed distance from the close price truncated toward zero,
               // e.g. (1.1980 - 1.2000) / 0.0001 gives -20. In Pips mode the entered pips are the
               // source and are left alone.
               this.StopOrderPips = this.PipValue == 0 ? 0 : (int)((this.StopOrderPrice - closePrice) / this.PipValue);
            }

            this.StopOrderPriceBound = UpperBoundPrefix + string.Format(boundFormat, stopBound);
            this.StopOrderPipsBound = this.PipValue == 0 ? "" : UpperPipsBoundPrefix + (int)(bidDistance / this.PipValue);
            // A Buy stop has no lower limit here; ValidateInput separately rejects stop prices at
            // or below zero.
            this.StopOrderMin = 0;
            this.StopOrderMax = stopBound - this.PipValue;
            // Projects the profit of closing the stop amount at the stop price, with that price
            // passed for both price arguments.
            this.StopOrderProjectProfit = mFCalculator.CalculateProfit(this._core.Broker.Account, this._core.DataProvider.LatestQuotesList, TradeSide.Buy, this.EffectiveCloseAmountStop, openPrice, this.LastQuote.BSD, this.StopOrderPrice, this.StopOrderPrice, this.LastQuote.BaseCurrency, this.LastQuote.CounterCurrency);

            decimal limitBound = closePrice + bidDistance;
            if (this.LimitOrderPrice == 0)
            {
               this.LimitOrderPrice = limitBound + this.PipValue;
            }

            if (this.SelectedLimitOrderEntryMethod != EntryMethod.Pips.ToString())
            {
               this.LimitOrderPips = this.PipValue == 0 ? 0 : (int)((this.LimitOrderPrice - closePrice) / this.PipValue);
            }

            this.LimitOrderPriceBound = LowerBoundPrefix + string.Format(boundFormat, limitBound);
            this.LimitOrderPipsBound = this.PipValue == 0 ? "" : LowerBoundPrefix + (int)(bidDistance / this.PipValue);
            this.LimitOrderMin = limitBound + this.PipValue;
            // A Buy take-profit has no upper limit.
            this.LimitOrderMax = decimal.MaxValue;
            this.LimitOrderProjectProfit = mFCalculator.CalculateProfit(this._core.Broker.Account, this._core.DataProvider.LatestQuotesList, TradeSide.Buy, this.EffectiveCloseAmountLimit, openPrice, this.LastQuote.BSD, this.LimitOrderPrice, this.LimitOrderPrice, this.LastQuote.BaseCurrency, this.LastQuote.CounterCurrency);
            return;
         }

         // Sell trace: close 1.2000, LimitOrderBSAsk 5 and pip 0.0001 give a stop bound of 1.2005
         // with a default and minimum stop of 1.2006, and a limit bound of 1.1995 with a default
         // and maximum limit of 1.1994.
         decimal sellStopBound = closePrice + askDistance;
         if (this.StopOrderPrice == 0)
         {
            this.StopOrderPrice = sellStopBound + this.PipValue;
         }

         if (this.SelectedStopOrderEntryMethod != EntryMethod.Pips.ToString())
         {
            this.StopOrderPips = this.PipValue == 0 ? 0 : (int)((this.StopOrderPrice - closePrice) / this.PipValue);
         }

         this.StopOrderPriceBound = LowerBoundPrefix + string.Format(boundFormat, sellStopBound);
         this.StopOrderPipsBound = this.PipValue == 0 ? "" : LowerBoundPrefix + (int)(askDistance / this.PipValue);
         this.StopOrderMin = sellStopBound + this.PipValue;
         this.StopOrderMax = decimal.MaxValue;
         this.StopOrderProjectProfit = mFCalculator.CalculateProfit(this._core.Broker.Account, this._core.DataProvider.LatestQuotesList, TradeSide.Sell, this.EffectiveCloseAmountStop, openPrice, this.LastQuote.BSD, this.StopOrderPrice, this.StopOrderPrice, this.LastQuote.BaseCurrency, this.LastQuote.CounterCurrency);

         decimal sellLimitBound = closePrice - askDistance;
         if (this.LimitOrderPrice == 0)
         {
            this.LimitOrderPrice = sellLimitBound - this.PipValue;
         }

         if (this.SelectedLimitOrderEntryMethod != EntryMethod.Pips.ToString())
         {
            this.LimitOrderPips = this.PipValue == 0 ? 0 : (int)((this.LimitOrderPrice - closePrice) / this.PipValue);
         }

         this.LimitOrderPriceBound = UpperBoundPrefix + string.Format(boundFormat, sellLimitBound);
         this.LimitOrderPipsBound = this.PipValue == 0 ? "" : UpperPipsBoundPrefix + (int)(askDistance / this.PipValue);
         // A Sell limit has no lower limit here beyond the zero check in ValidateInput, mirroring
         // the Buy stop.
         this.LimitOrderMin = 0;
         this.LimitOrderMax = sellLimitBound - this.PipValue;
         this.LimitOrderProjectProfit = mFCalculator.CalculateProfit(this._core.Broker.Account, this._core.DataProvider.LatestQuotesList, TradeSide.Sell, this.EffectiveCloseAmountLimit, openPrice, this.LastQuote.BSD, this.LimitOrderPrice, this.LimitOrderPrice, this.LastQuote.BaseCurrency, this.LastQuote.CounterCurrency);
      }

      /// <summary>
      /// Rejects the request while a required price agent is disconnected. Validation and capturing
      /// the request values happen under the lock; the broker call runs on a background task and
      /// the dialog closes without waiting for the result.
      /// </summary>
      private void ExecuteOk()
      {
         // Checked before the lock is taken, so no validation runs while the price agent is down.
         if (this._core.Broker.PriceAgentEnable && !this._core.Broker.IsPriceAgentConnected)
         {
            MessageDialogViewModel.DisplayMessage(this._core, ViewNamesTitles.MSGBOX_ErrorMsg, Messages.PRICE_SERVER_DISCONNECT, MessageBoxButtonEnum.Ok);
            return;
         }

         string validationErrors = null;
         lock (this._processingLock)
         {
            validationErrors = this.ValidateInput();
            if (string.IsNullOrEmpty(validationErrors))
            {
               // Captured before the task starts, but the other arguments read properties inside
               // the lambda, so they take the values present when the task runs.
               string positionRef = this.SelectedPosition.ServerPositionRef;
               if (this.SelectedOrderType.Equals(SingleLiquidationViewNames.Text_OrderType_Market))
               {
                  // Slippage is sent only when it is applied. The close amount, execution price
                  // and quote identifiers are read from properties when the task runs.
                  int appliedSlippage = this.IsSlippageApplied ? this.Slippage : 0;
                  Task.Factory.StartNew(() =>
                     this._core.Broker.ClosePosition(positionRef, this.CloseAmount, this.CurrentPrice, appliedSlippage, this.SelectedPosition.Amount, this.SelectedPosition.OpenPrice, this.SelectedPosition.BuySell, this.LastQuote.PriceTag, this.LastQuote.QuoteID, this.IsTrueMarketApplied));
               }
               else
               {
                  // A leg that is not applied is sent with a zero price and a zero amount, and the
                  // zero price also keeps it out of the reference-price choice below.
                  decimal stopPrice = this.IsStopOrderApplied ? this.StopOrderPrice : 0;
                  decimal limitPrice = this.IsLimitOrderApplied ? this.LimitOrderPrice : 0;
                  decimal stopAmount = this.IsStopOrderApplied ? this.CloseAmountStop : 0;
                  decimal limitAmount = this.IsLimitOrderApplied ? this.CloseAmountLimit : 0;
                  // Time-in-force strings are converted here, inside the lock, so later UI changes
                  // cannot reach the request.
                  TimeInForce limitTimeInForce = EnumConversionHelper.GetTimeInForce(this.SelectedLimitOrderTimeInForce);
                  TimeInForce stopTimeInForce = EnumConversionHelper.GetTimeInForce(this.SelectedStopOrderTimeInForce);

                  decimal openPrice = TradingCalculator.GetPriceToCloseTrade(this.SelectedPosition.BuySell, this.LastQuote.BSD, this.LastQuote.AskPriceAdjusted, this.LastQuote.BidPriceAdjusted);
                  // The reference price sent is the limit price, else the stop price, else the
                  // close price moved by the minimum order distance.
                  if (limitPrice != 0)
                  {
                     openPrice = limitPrice;
                  }
                  else if (stopPrice != 0)
                  {
                     openPrice = stopPrice;
                  }
                  else if (this.BuySell == TradeSide.Buy)
                  {
                     // Here a Buy uses the ask-side distance and a Sell the bid-side distance. For
                     // example, a Buy close of 1.2000 with LimitOrderBSAsk 5 at pip 0.0001 gives
                     // 1.2005.
                     openPrice = openPrice + (decimal)this.LastQuote.LimitOrderBSAsk * this.PipValue;
                  }
                  else
                  {
                     openPrice = openPrice - (decimal)this.LastQuote.LimitOrderBS * this.PipValue;
                  }

                  // -1 means no trailing stop is requested.
                  int trailingStop = -1;
                  if (this.AllowTrailingStop && this.IsStopOrderApplied && this.IsTrailingStopChecked)
                  {
                     // Trailing stop pips are sent only with an applied stop and only where
                     // trailing stops are allowed.
                     trailingStop = this.TrailingStopPips;
                  }

                  Task.Factory.StartNew(() =>
                  {
                     // Existing order references are reused only for the position the dialog was
                     // opened with; any other position gets new orders under reference "0".
                     bool isInitialPosition = this.SelectedPosition.ServerPositionRef == this.initialPosition.ServerPositionRef;

                     string limitOrderRef = NewOrderRef;
                     if (isInitialPosition && this.closeAmountLimitOnSelectedPositionUpdated != null)
                     {
                        limitOrderRef = this.closeAmountLimitOnSelectedPositionUpdated;
                     }

                     string stopOrderRef = NewOrderRef;
                     if (isInitialPosition && this.closeAmountStopOnSelectedPositionUpdated != null)
                     {
                        stopOrderRef = this.closeAmountStopOnSelectedPositionUpdated;
                     }

                     // Sends both legs in one call, with the reference price, each leg's price,
                     // good-till and amount, and the order references chosen above.
                     this._core.Broker.SubmitLiquidationOrders(positionRef, this.SelectedInstrument.Symbol, this.SelectedInstrument.ContractName, this.SelectedInstrument.ContractSize, this.CloseAmount, this.SelectedPosition.BuySell, openPrice, stopPrice, stopTimeInForce, limitPrice, limitTimeInForce, this.SelectedPosition.Amount, this.SelectedPosition.OpenPrice, trailingStop, "", limitOrderRef, stopOrderRef, limitAmount, stopAmount);
                  });
               }
            }
         }

         if (!string.IsNullOrEmpty(validationErrors))
         {
            // The message is shown after the lock has been released, so a modal message never
            // holds _processingLock.
            MessageDialogViewModel.DisplayMessage(this._core, ViewNamesTitles.MSGBOX_InputValidationError, validationErrors, MessageBoxButtonEnum.Ok);
            return;
         }

         this.Exit(true);
      }

      /// <summary>
      /// LiquidationRef is split on '|' and its first part is the position reference; a value
      /// without a separator matches no position.
      /// </summary>
      private bool IsLiquidationOrderOfSelectedPosition(Order order, TradeType orderType, string orderRef)
      {
         // Example: "P100|2" yields "P100", while "P100" alone leaves the empty string.
         string positionRef = "";
         if (!string.IsNullOrEmpty(order.LiquidationRef))
         {
            string[] parts = order.LiquidationRef.Split('|');
            if (parts.Length > 1)
            {
               positionRef = parts[0];
            }
         }

         // Every condition must hold. The order is active and not being cancelled, of the
         // requested type with the POSITION method, carries the given server reference and belongs
         // to the selected position. SelectedPosition must be non-null.
         return order.IsActiveTrade()
            && order.Status != OrderStatus.Cancelling
            && order.OrderType == orderType
            && order.LiquidationMethod == LiquidationMethodPosition
            && order.ServerOrderRef == orderRef
            && positionRef == this.SelectedPosition.ServerPositionRef;
      }

      /// <summary>
      /// A missing position or missing existing order counts as changed, so new orders are always
      /// validated; an unchanged existing order skips the range check.
      /// </summary>
      private bool IsStopOrderChanged()
      {
         if (this.SelectedPosition == null)
         {
            return true;
         }

         // The stored stop reference must equal the order's ServerOrderRef, so the lookup depends
         // on the reference kept from the constructor.
         Order order = this._core.Broker.OrdersNew.FirstOrDefault(o => this.IsLiquidationOrderOfSelectedPosition(o, TradeType.Stop, this.closeAmountStopOnSelectedPositionUpdated));
         if (order == null)
         {
            return true;
         }

         // A difference in good-till, amount, price or trailing stop pips counts as a change. The
         // amount is compared with CloseAmountStop, not with the lot.
         return EnumConversionHelper.GetTimeInForce(this.SelectedStopOrderTimeInForce) != order.GoodTill
            || order.Quantity != this.CloseAmountStop
            || order.Price != this.StopOrderPrice
            || this.SelectedPosition.TrailingStopPips != this.TrailingStopPips;
      }

      private bool IsLimitOrderChanged()
      {
         if (this.SelectedPosition == null)
         {
            return true;
         }

         Order order = this._core.Broker.OrdersNew.FirstOrDefault(o => this.IsLiquidationOrderOfSelectedPosition(o, TradeType.Limit, this.closeAmountLimitOnSelectedPositionUpdated));
         if (order == null)
         {
            return true;
         }

         // The limit leg gets the same test, without the trailing stop.
         return EnumConversionHelper.GetTimeInForce(this.SelectedLimitOrderTimeInForce) != order.GoodTill
            || order.Quantity != this.CloseAmountLimit
            || order.Price != this.LimitOrderPrice;
      }

      private void AppendLotSizeError(StringBuilder builder, decimal lot)
      {
         // Checks the lot against MinLot and StepLot in the current culture. An empty result adds
         // nothing to the builder.
         string lotError = Util.ValidateLotSize(lot, this.MinLot, this.StepLot, this._core.CurrentCluture);
         if (!string.IsNullOrEmpty(lotError))
         {
            builder.AppendLine(lotError);
         }
      }

      private void ValidateStopOrder(StringBuilder builder, bool isPriceOutOfRange)
      {
         string method = this.SelectedStopOrderEntryMethod;
         // The text of the field for the active entry method is checked first. The range flag is
         // used only when that text parses, so at most one message is added per leg.
         if (method == EntryMethod.Price.ToString() && !Util.IsDouble(this.StopOrderPriceText))
         {
            builder.AppendLine(ValidationMessages.TWV_InvalidStopOrderPrice);
         }
         else if (method == EntryMethod.Pips.ToString() && !Util.IsInteger(this.StopOrderPipsText))
         {
            builder.AppendLine(ValidationMessages.TWV_InvalidStopOrderPips);
         }
         else if (method == EntryMethod.ProfitLoss.ToString() && !Util.IsDouble(this.StopOrderProfitText))
         {
            builder.AppendLine(ValidationMessages.TWV_InvalidStopOrderProfit);
         }
         else if (isPriceOutOfRange)
         {
            // The range message names the field the user typed into, while the range itself is
            // always checked on the price.
            if (method == EntryMethod.Price.ToString())
            {
               builder.AppendLine(ValidationMessages.LWV_InvalidStopOrderPrice);
            }
            else if (method == EntryMethod.Pips.ToString())
            {
               builder.AppendLine(ValidationMessages.LWV_InvalidStopOrderPips);
            }
            else
            {
               builder.AppendLine(ValidationMessages.LWV_InvalidStopOrderProfit);
            }
         }
      }

      private void ValidateLimitOrder(StringBuilder builder, bool isPriceOutOfRange)
      {
         // Uses the same order of checks as ValidateStopOrder, with the limit texts and messages.
         string method = this.SelectedLimitOrderEntryMethod;
         if (method == EntryMethod.Price.ToString() && !Util.IsDouble(this.LimitOrderPriceText))
         {
            builder.AppendLine(ValidationMessages.TWV_InvalidLimitOrderPrice);
         }
         else if (method == EntryMethod.Pips.ToString() && !Util.IsInteger(this.LimitOrderPipsText))
         {
            builder.AppendLine(ValidationMessages.TWV_InvalidLimitOrderPips);
         }
         else if (method == EntryMethod.ProfitLoss.ToString() && !Util.IsDouble(this.LimitOrderProfitText))
         {
            builder.AppendLine(ValidationMessages.TWV_InvalidLimitOrderProfit);
         }
         else if (isPriceOutOfRange)
         {
            if (method == EntryMethod.Price.ToString())
            {
               builder.AppendLine(ValidationMessages.LWV_InvalidLimitOrderPrice);
            }
            else if (method == EntryMethod.Pips.ToString())
            {
               builder.AppendLine(ValidationMessages.LWV_InvalidLimitOrderPips);
            }
            else
            {
               builder.AppendLine(ValidationMessages.LWV_InvalidLimitOrderProfit);
            }
         }
      }

      private string ValidateInput()
      {
         var builder = new StringBuilder();
         // Instrument and position are checked first and end validation early, since every later
         // check reads them.
         if (this.SelectedInstrument == null)
         {
            builder.AppendLine(ValidationMessages.LWV_ContractEmpty);
         }
         else if (this.SelectedPosition == null)
         {
            builder.AppendLine(ValidationMessages.LWV_PositionEmpty);
         }

         if (builder.Length > 0)
         {
            return builder.ToString();
         }

         // For entry orders both lot texts must parse even when that order is off; the lot size
         // rule is enforced only for the applied side.
         bool isMarketOrder = this.SelectedOrderType.Equals(SingleLiquidationViewNames.Text_OrderType_Market);
         if (isMarketOrder)
         {
            if (!Util.IsDouble(this.CloseLotText))
            {
               builder.AppendLine(ValidationMessages.TWV_InvalidLotSize);
            }
            else
            {
               this.AppendLotSizeError(builder, this.CloseLot);
            }
         }
         else
         {
            if (!Util.IsDouble(this.CloseLotLimitText))
            {
               builder.AppendLine(ValidationMessages.TWV_InvalidLotSize);
            }
            else if (this.IsLimitOrderApplied)
            {
               this.AppendLotSizeError(builder, this.CloseLotLimit);
            }

            if (!Util.IsDouble(this.CloseLotStopText))
            {
               builder.AppendLine(ValidationMessages.TWV_InvalidLotSize);
            }
            else if (this.IsStopOrderApplied)
            {
               this.AppendLotSizeError(builder, this.CloseLotStop);
            }
         }

         if (isMarketOrder)
         {
            // The slippage text is checked only when slippage is applied; true-market has no input
            // to check.
            if (this.IsSlippageApplied && !Util.IsInteger(this.SlippageText))
            {
               builder.AppendLine(ValidationMessages.TWV_InvalidSlippage);
            }
         }
         else
         {
            bool isBuy = this.BuySell == TradeSide.Buy;

            // Example for a Buy: with StopOrderMax 1.1994, a stop of 1.1995 is out of range and a
            // stop of 1.1994 is accepted.
            if (this.IsStopOrderApplied && this.IsStopOrderChanged())
            {
               // For Buy a stop must be above zero and at most StopOrderMax, and for Sell at least
               // StopOrderMin; the limit range is the mirror image.
               bool isStopOutOfRange = isBuy
                  ? this.StopOrderPrice <= 0 || this.StopOrderPrice > this.StopOrderMax
                  : this.StopOrderPrice < this.StopOrderMin;
               this.ValidateStopOrder(builder, isStopOutOfRange);
            }

            if (this.IsLimitOrderApplied && this.IsLimitOrderChanged())
            {
               bool isLimitOutOfRange = isBuy
                  ? this.LimitOrderPrice < this.LimitOrderMin
                  : this.LimitOrderPrice <= 0 || this.LimitOrderPrice > this.LimitOrderMax;
               this.ValidateLimitOrder(builder, isLimitOutOfRange);
            }

            if (this.AllowTrailingStop && this.IsStopOrderApplied && this.IsTrailingStopChecked)
            {
               // Trailing stop pips must parse and lie within the instrument's inclusive range
               // from TrailingStopMin to TrailingStopMax.
               if (!Util.IsInteger(this.TrailingStopPipsText)
                  || this.TrailingStopPips < this.SelectedInstrument.TrailingStopMin
                  || this.TrailingStopPips > this.SelectedInstrument.TrailingStopMax)
               {
                  builder.AppendLine(ValidationMessages.TWV_InvalidTrailingStopPips);
               }
            }
         }

         // Null rather than an empty string signals success to ExecuteOk.
         return builder.Length == 0 ? null : builder.ToString();
      }

      protected override void CloseView()
      {
         // Taken under the lock so that cancelling cannot interleave with ExecuteOk's validation
         // and capture.
         lock (this._processingLock)
         {
            this.DialogResult = false;
         }
      }

      /// <summary>
      /// Central reaction hub: every property change funnels through here, so setting a property
      /// inside a branch re-enters this method recursively. The branches are an if/else chain, so
      /// only the first matching property name runs its block, and the trailing refresh of the deal
      /// range and order prices runs after every non-skipped change that reaches the locked block.
      /// </summary>
      protected override void OnPropertyChanged(string propertyName)
      {
         // The base notification is raised first, so bindings update before any dependent property
         // changes.
         base.OnPropertyChanged(propertyName);

         // Check if control ready
         if (this.isLoadingData)
         {
            // While isLoadingData is true, only the base change notification is raised; none of
            // the dependent recalculation below runs.
            return;
         }

         // update OkCommand first
         if (propertyName == "SelectedInstrument" ||
            propertyName == "SelectedOrderType" ||
            propertyName == "SelectedPosition" ||
            propertyName == "IsStopOrderApplied" ||
            propertyName == "IsLimitOrderApplied")
         {
            // RaiseCanExecuteChanged can run before OkCommand is assigned or off the UI thread;
            // any exception is swallowed so a failed refresh never blocks the recalculation below.
            try
            {
               this.OkCommand.RaiseCanExecuteChanged();
            }
            catch (Exception)
            {
               // Do nothing
            }
         }


         // Default the close lot of a new stop order to the position's lot
         if (propertyName == "IsStopOrderApplied" && this.closeAmountStopOnSelectedPositionUpdated == null)
         {
            // Only when no existing stop order reference is being edited; otherwise the lot
            // already loaded for that order would be overwritten by the full position lot.
            if (this.SelectedPosition != null)
            {
               // This runs whether the stop is switched on or off, so turning it off also resets
               // the stop lot to the position's lot.
               this.CloseLotStop = this.SelectedPosition.Lot;
            }
         }


         // Same default for the limit leg, skipped while an existing limit reference is being
         // edited.
         if (propertyName == "IsLimitOrderApplied" && this.closeAmountLimitOnSelectedPositionUpdated == null)
         {
            if (this.SelectedPosition != null)
            {
               this.CloseLotLimit = this.SelectedPosition.Lot;
            }
         }

         if (propertyName.Equals("ViewReady"))
         {
            // The quote subscription made in the constructor stays in place, so LastQuote keeps
            // following live quotes; Dispose removes it.
         }
         else if (propertyName == "IsSlippageApplied")
         {
            // Slippage and true-market are mutually exclusive; turning one on forces the other
            // off. Turning slippage off also zeroes Slippage in its setter.
            if (this.IsSlippageApplied)
            {
               this.IsTrueMarketApplied = false;
            }
         }
         else if (propertyName == "IsTrueMarketApplied")
         {
            // force SlippageCheckbox to unchecked
            if (this.IsTrueMarketApplied)
            {
               // Turning true-market on forces slippage off, and the IsSlippageApplied setter then
               // zeroes Slippage.
               this.IsSlippageApplied = false;
            }
         }
         else
         {
            // Recalculation shares _processingLock with the quote handler and ExecuteOk, so a
            // quote cannot replace LastQuote halfway through a recompute or a submission.
            lock (this._processingLock)
            {
               // Branches match on the property name. Properties not listed, such as LastQuote or
               // Slippage, fall straight through to the refresh at the end.
               if (propertyName.Equals("SelectedOrderType"))
               {
                  // The title follows the order type, either market or entry.
                  this.SetTitle();
                  if (this.SelectedPosition != null && this.SelectedPosition.ContractSize != 0)
                  {
                     // Lot is amount divided by contract size, e.g. Amount 250000 with
                     // ContractSize 100000 gives TotalLot 2.5. The ContractSize check above avoids
                     // a division by zero.
                     this.TotalLot = this.SelectedPosition.Amount / this.SelectedPosition.ContractSize;
                     // Keeps the full position amount so the Effective* amounts can fall back to
                     // it when the entered lot exceeds TotalLot.
                     this.OriginalTotalLotAsAmount = this.SelectedPosition.Amount;
                     this.CloseLot = this.TotalLot;
                     // If its not a market order then check for resizing the close lot 
                     if (this.SelectedOrderType != SingleLiquidationViewNames.Text_OrderType_Market)
                     {
                        // For an entry-order close, the lot defaults to an existing limit order's
                        // amount first, then a stop order's, else the whole position.
                        if (this.SelectedPosition.LimitOrderAmount > 0)
                        {
                           // Example: LimitOrderAmount 50000 with ContractSize 100000 gives
                           // CloseLot 0.5.
                           this.CloseLot = this.SelectedPosition.LimitOrderAmount / this.SelectedPosition.ContractSize;
                        }
                        else if (this.SelectedPosition.StopOrderAmount > 0)
                        {
                           this.CloseLot = this.SelectedPosition.StopOrderAmount / this.SelectedPosition.ContractSize;
                        }
                     }
                  }


                  // Switching order type discards any stop or limit in progress and forgets the
                  // references of existing orders, so a later submit creates new orders.
                  this.IsStopOrderApplied = false;
                  // Resetting a price to zero lets UpdateOrderBounds seed it again one pip past
                  // the new bound.
                  this.StopOrderPrice = 0;
                  this.closeAmountStopOnSelectedPositionUpdated = null;

                  this.IsLimitOrderApplied = false;
                  this.LimitOrderPrice = 0;
                  this.closeAmountLimitOnSelectedPositionUpdated = null;
               }



               else if (propertyName.Equals("SelectedInstrument"))
               {
                  if (this.SelectedInstrument != null)
                  {
                     // Pip value and price format both come from the instrument's digit count and
                     // must be set before any bound or range is formatted below.
                     this.PipValue = GlobalHelper.GetPipValue(this.SelectedInstrument.Digits);
                     this.PriceFormat = GlobalHelper.GetQuoteFormat(this.SelectedInstrument.Digits);
                     // The stored quote is replaced at once rather than on the next tick, so
                     // bounds and ranges can be computed immediately.
                     this.LastQuote = this._core.DataProvider.GetQuote(this.SelectedInstrument.Symbol);
                     // Reloading positions sets SelectedPosition, which re-enters this method and
                     // resets BuySell, lots and order state for the new instrument.
                     this.LoadFilteredPositions(this.SelectedInstrument.Symbol);

                     ContractSetting setting = this._core.UserSettings.GetContractSetting(this.SelectedInstrument.Symbol);
                     if (setting == null)
                     {
                        // Without a per-contract setting, the user's initial slippage applies.
                        this.Slippage = this._core.UserSettings.InitialSlippage;
                     }
                     else
                     {
                        this.Slippage = setting.Slippage;
                     }

                     // Slippage is shown as applied only when the configured value is positive;
                     // zero leaves the checkbox off.
                     this.IsSlippageApplied = this.Slippage > 0;
                     // Assigned after IsSlippageApplied. When the trading mode is 2, true-market
                     // turns on, which forces slippage off and zeroes Slippage, so the configured
                     // slippage is not kept.
                     this.IsTrueMarketApplied = FxConstants.DefaultTradingMode == 2 ? true : false;
                     // The lot limits and the lot field's format and digit count all come from the
                     // instrument's trade lot settings.
                     this.MinLot = this.SelectedInstrument.MinTradeLot;
                     this.StepLot = this.SelectedInstrument.IncrementalTradeLot;
                     this.LotStringFormat = Util.GetUpDownStringFormatForValue(this.StepLot);
                     this.LotDigits = Util.GetDecimalPlaces(this.StepLot);
                  }

                  // These resets run even when the instrument is null.
                  this.IsStopOrderApplied = false;
                  this.StopOrderPrice = 0;
                  this.closeAmountStopOnSelectedPositionUpdated = null;

                  this.IsLimitOrderApplied = false;
                  this.LimitOrderPrice = 0;
                  this.closeAmountLimitOnSelectedPositionUpdated = null;
               }
               else if (propertyName.Equals("SelectedPosition"))
               {
                  // With no position there is nothing to derive, and returning here also skips the
                  // trailing recalculation.
                  if (this.SelectedPosition == null)
                  {
                     return;
                  }

                  // The dialog's side always follows the selected position.
                  this.BuySell = this.SelectedPosition.BuySell;

                  this.IsStopOrderApplied = false;
                  this.StopOrderPrice = 0;
                  this.closeAmountStopOnSelectedPositionUpdated = null;

                  // A positive TrailingStopPips on the position means a trailing stop already
                  // exists; zero or less leaves the option unchecked.
                  this.IsTrailingStopChecked = this.SelectedPosition.TrailingStopPips > 0;
                  this.TrailingStopPips = this.IsTrailingStopChecked ? this.SelectedPosition.TrailingStopPips : 0;

                  this.IsLimitOrderApplied = false;
                  this.LimitOrderPrice = 0;
                  this.closeAmountLimitOnSelectedPositionUpdated = null;

                  // Both time-in-force selections reset to the first entry of the list; this
                  // throws if TimeInForceList is empty or was not initialised before a position is
                  // selected.
                  this.SelectedStopOrderTimeInForce = this.TimeInForceList[0].Key;
                  this.SelectedLimitOrderTimeInForce = this.TimeInForceList[0].Key;

                  if (this.SelectedPosition.ContractSize != 0)
                  {
                     // ContractSize zero would make the lot division fail, so lots are zeroed and
                     // the over-lot marker is cleared instead.
                     this.OverLotChar = "√";
                     // Example: Amount 150000 with ContractSize 100000 gives TotalLot and CloseLot
                     // 1.5. Setting CloseLot re-enters and derives CloseAmount.
                     this.TotalLot = this.SelectedPosition.Amount / this.SelectedPosition.ContractSize;
                     this.OriginalTotalLotAsAmount = this.SelectedPosition.Amount;
                     this.CloseLot = this.TotalLot;
                  }
                  else
                  {
                     this.OverLotChar = "";

                     this.TotalLot = 0;
                     this.OriginalTotalLotAsAmount = 0;
                     this.CloseLot = 0;
                  }
               }
               else if (propertyName.Equals("CloseLotStop") || propertyName.Equals("SelectedPosition"))
               {
                  // Amount is lot times contract size, e.g. lot 0.5 with ContractSize 100000 gives
                  // 50000. Setting it re-enters and refreshes ProfitStep.
                  this.CloseAmountStop = this.SelectedPosition != null ? this.CloseLotStop * this.SelectedPosition.ContractSize : 0;
               }
               else if (propertyName.Equals("CloseLotLimit") || propertyName.Equals("SelectedPosition"))
               {
                  // Example: CloseLotLimit 0.3 with ContractSize 100000 gives 30000. Setting it
                  // re-enters and, in entry mode, refreshes ProfitStepForTakeProfit.
                  this.CloseAmountLimit = this.SelectedPosition != null ? this.CloseLotLimit * this.SelectedPosition.ContractSize : 0;
               }
               else if (propertyName.Equals("CloseLot") || propertyName.Equals("SelectedPosition"))
               {
                  // Setting CloseAmount re-enters and, for a market close, refreshes both profit
                  // steps.
                  this.CloseAmount = this.SelectedPosition != null ? this.CloseLot * this.SelectedPosition.ContractSize : 0;
               }
               else if (propertyName == "CloseAmount" && this.SelectedOrderType == SingleLiquidationViewNames.Text_OrderType_Market)
               {
                  // Profit change for one pip on the close amount in display units, e.g. 100000
                  // amount, pip 0.0001, multiplier 1, rate 1 gives 10. Market orders use the same
                  // step for both stop and take-profit.
                  this.ProfitStep = this.CloseAmount * this.PipValue * this.DisplayMultiplier * (decimal)(double)this._core.Broker.Account.FixedSettlementExchangeRate;
                  this.ProfitStepForTakeProfit = this.CloseAmount * this.PipValue * this.DisplayMultiplier * (decimal)(double)this._core.Broker.Account.FixedSettlementExchangeRate;
               }
               else if (propertyName == "CloseAmountLimit" && this.SelectedOrderType != SingleLiquidationViewNames.Text_OrderType_Market)
               {
                  // Entry mode keeps separate steps: the limit amount drives the take-profit step
                  // and the stop amount drives the stop step. The settlement rate passes through
                  // double before becoming decimal.
                  this.ProfitStepForTakeProfit = this.CloseAmountLimit * this.PipValue * this.DisplayMultiplier * (decimal)(double)this._core.Broker.Account.FixedSettlementExchangeRate;
               }
               else if (propertyName == "CloseAmountStop" && this.SelectedOrderType != SingleLiquidationViewNames.Text_OrderType_Market)
               {
                  this.ProfitStep = this.CloseAmountStop * this.PipValue * this.DisplayMultiplier * (decimal)(double)this._core.Broker.Account.FixedSettlementExchangeRate;
               }
               else if (propertyName == "SelectedLimitOrderEntryMethod")
               {
                  // Switching the limit entry method seeds the profit box from the current
                  // projection so the entered value matches what is on screen.
                  this.LimitOrderProfit = this.LimitOrderProjectProfit * this.DisplayMultiplier;
               }
               else if (propertyName == "SelectedStopOrderEntryMethod")
               {
                  // The stop leg is seeded the same way. The projection is in account units, hence
                  // the multiplication by DisplayMultiplier.
                  this.StopOrderProfit = this.StopOrderProjectProfit * this.DisplayMultiplier;
               }
               else if (propertyName == "CurrentPrice")
               {
                  // Only the split display of the price changes here; CurrentPrice itself comes
                  // from UpdateMarketPrices.
                  this.UpdateCurrentPrices();
               }

               // Runs after every branch except the early return for a null position, so the
               // range, derived prices and bounds reflect the latest change.
               this.UpdateLiquidationContentInfo();
               this.UpdateOrderPricesInfo();
            }
         }
      }
      private void UpdateCurrentPrices()
      {
         if (this.SelectedInstrument == null)
         {
            return;
         }

         // Splits the price into three display strings using the instrument's digits and the
         // default middle and right digit counts.
         var currentPriceSplits = Util.SplitPriceToLeftRight(this.CurrentPrice, this.SelectedInstrument.Digits, FxConstants.DefaultMiddleDigits, FxConstants.DefaultRightDigits);
         this.CurrentPriceLeft = currentPriceSplits[0];
         this.CurrentPriceMid = currentPriceSplits[1];
         this.CurrentPriceRight = currentPriceSplits[2];
      }

      protected override void Dispose(bool disposing)
      {
         base.Dispose(disposing);
         if (disposing)
         {
            if (this._core != null && this._core.DataProvider != null)
            {
               // Removes the handler added in the constructor, so quotes stop reaching this view
               // model once it is disposed.
               this._core.DataProvider.NewQuote -= this._core_NewQuote;
            }
         }
      }

      public void Exit(bool result = true)
      {
         // Unlike CloseView, this does not take the lock; ExecuteOk calls it after leaving its
         // locked section.
         this.DialogResult = result;
      }

      private void SetTitle()
      {
         // Any order type other than market, including null, gives the liquidation-order title.
         this.Title = this.SelectedOrderType == SingleLiquidationViewNames.Text_OrderType_Market ?
            ViewNamesTitles.LWV_Title_Liquidation : ViewNamesTitles.LWV_Title_LiquidationOrder;
      }

      public static Position CreateEmptyPosition()
      {
         // Returns a new Position with default values.
         return new Position();
      }

      /// <summary>
      /// Entry mode allows OK when the position already has a stop or limit, so existing orders can
      /// be resubmitted or changed.
      /// </summary>
      private bool CanExecuteOk()
      {
         if (this.SelectedInstrument == null)
         {
            return false;
         }

         if (this.SelectedPosition == null)
         {
            return false;
         }

         // SelectedOrderType must be set before this is queried, since Equals is called on it.
         return this.SelectedOrderType.Equals(SingleLiquidationViewNames.Text_OrderType_Market)
            || this.SelectedPosition.StopOrderPrice > 0
            || this.SelectedPosition.LimitOrderPrice > 0
            || this.IsStopOrderApplied
            || this.IsLimitOrderApplied;
      }
   }
}
