using System;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.IBroker;
using NLog;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Веьюмодель основного окна
    /// </summary>
    public partial class MainViewModel : ViewModelBase, IMainViewModel, ILayoutProvider
    {
        #region Fields

        private string templateName;

        /// <summary>
        /// Typed as object, so anything read from it must be cast before use.
        /// </summary>
        private object tempContent;

        /// <summary>
        /// A single static logger shared by all instances; NLog names it after this class, so log
        /// filtering rules keyed on the class name apply here.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Readonly, so it can only be set in a constructor and stays the same core for the life of
        /// the view model.
        /// </summary>
        private readonly ICore _core;

        #region MenuItems

        /// <summary>
        /// Starts hidden. The explicit false is the same as the field default.
        /// </summary>
        private bool _treeViewVisible = false;

        private AccountInfo _accountInfo;

        private decimal _bgLeverage;

        private IChartViewModel _selectedChart;

        #region MenuBar

        private ILayoutElementViewModel activeElement;
        private bool alertDialogVisible;
        private bool dataManagerVisible;
        private bool layoutsVisible;
        private bool indicatorsVisible;
        private bool instrumentVisible;
        private bool mainMenuVisible;
        private bool outputVisible;
        private bool scriptsVisible;
        private bool traderVisible;
        private bool volumeAnalysisVisible;
        private bool signalCenterVisible;
        private bool settingsDialogVisible;
        private bool returnRatingVisible;
        private bool historyMarketEventVisible;

        private bool newsFeedVisible;

        private bool filterIndicatorTabSelected;

        /// <summary>
        /// Flag that decides whether upperTabSelectedIndexMenu is applied; the index alone is not
        /// enough.
        /// </summary>
        private bool useUpperTabSelectedIndexMenu;

        private int upperTabSelectedIndexMenu;

        private string filterIndicatorTabFilter;

        /// <summary>
        /// Flag that decides whether upperTabLowerTabSelectedMenu is applied, in the same way as
        /// the flag above.
        /// </summary>
        private bool useUpperTabLowerTabSelectedMenu;

        private int upperTabLowerTabSelectedMenu;

        private string filterOutputTabFilter;

        private bool filterOutputTabSelected;

        private bool aradEquity;

        private string menuSelectedTab;

        private bool aradMargin;

        private string menuSelectedSubTab;

        private bool watchListFiltered;

        private int upperTabUpperTabSelectedMenu;

        private int upperTabFilterIndicatorSelectedMenu;

        private int eventsCalendarDaysLeft;

        private int lowerTabSelectedIndex;

        private bool servicesToolbarVisible;

        private bool visibilityDataPanel;

        private bool statusBarVisible;

        /// <summary>
        /// Until it is assigned, this holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        private DateTime selectedDate;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so any handler that changes
        /// bound properties or collections must marshal back to the dispatcher before touching WPF
        /// objects.
        /// </summary>
        private Timer timerThreadPool;

        /// <summary>
        /// Also a System.Timers.Timer: its Elapsed handler runs off the UI thread, with the same
        /// rule about reaching bound state only through the dispatcher.
        /// </summary>
        private Timer timerTime;

        /// <summary>
        /// Under .NET 4.0, an ObservableCollection bound to WPF controls may only be changed on the
        /// dispatcher thread; changing it from a timer callback throws.
        /// </summary>
        private ObservableCollection<IMenuItemViewModel> topMenuItems;

        #endregion

        #region MenuTree

        private string watchListFilterString;

        private bool watchListVisible;

        /// <summary>
        /// Readonly row heights, fixed at construction; layout changes cannot replace them later.
        /// </summary>
        private readonly GridLength _firstRowHeigth;
        private readonly GridLength _secondRowHeigth;

        #endregion

        #endregion

        #region Menu Items

        /// <summary>
        /// The six menu link slots below share one shape: a visibility flag, an image string, a
        /// label and a loaded ImageSource. Keep all four in step when adding or removing a slot.
        /// </summary>
        private bool isImage1Visible;
        private string menuFXCMImage;
        private string menuFXCMLabel;
        private ImageSource menuFXCMImageIcon;
        private bool isImage2Visible;
        private string menuURLImage;
        private string menuURLLabel;
        private ImageSource menuURLImageIcon;
        private bool isImage3Visible;
        private string menuFacebookImage;
        private string menuFacebookLabel;
        private ImageSource menuFacebookImageIcon;
        private bool isImage4Visible;
        private string menuImage4;
        private string menuLabel4;
        private ImageSource menuImageIcon4;
        private bool isImage5Visible;
        private string menuImage5;
        private string menuLabel5;
        private ImageSource menuImageIcon5;
        private bool isImage6Visible;
        private string menuImage6;
        private string menuLabel6;
        private ImageSource menuImageIcon6;

        #endregion

        #region ACE window implementation

        /// <summary>
        /// Returns the window's parameters as a byte array; paired with _setParams, which takes
        /// such an array plus an extra object.
        /// </summary>
        private Func<byte[]> _getParams;
        private Action<byte[], object> _setParams;
        private Func<string, object, object> _ceHelper;

        #endregion

        #endregion

        #region Commands

        /// <summary>
        /// Инициализация основного окна, старт подключений к данным и пр.
        /// </summary>
        public ICommand LoadedCommand { get; private set; }

        /// <summary>
        /// Команда на закрытие и отмену подключений к данным
        /// </summary>
        public ICommand ClosingCommand { get; private set; }

        /// <summary>
        /// Команда на двойное сворачивание окна
        /// </summary>
        public ICommand DoubleClickCommand { get; private set; }

        /// <summary>
        /// Вход по логину/паролю на сервер
        /// </summary>
        public ICommand LoginCommand { get; private set; }

        /// <summary>
        /// Выбор активного графика
        /// </summary>
        public ICommand ActivateChartCommand { get; private set; }

        /// <summary>
        /// Команда на открытие окна новых графиков
        /// </summary>
        public ICommand NewChart { get; private set; }

        /// <summary>
        /// Команда на открытие окна списка инструментов
        /// </summary>
        public ICommand WatchList { get; private set; }

        /// <summary>
        /// Команда на открытие окна журнала торговых операций
        /// </summary>
        public ICommand Journal { get; private set; }

        /// <summary>
        /// Команда на открытие окна истории выводов средств
        /// </summary>
        public ICommand WithdrawHistory { get; private set; }

        /// <summary>
        /// Команда на открытие окна журнала сработавших алертов
        /// </summary>
        public ICommand PriceAlertHistory { get; private set; }

        /// <summary>
        /// Команда на открытие окна новостей
        /// </summary>
        public ICommand NewsCommand { get; private set; }

        /// <summary>
        /// Команда на открытие окна объявлений
        /// </summary>
        public ICommand AnnouncementCommand { get; private set; }

        /// <summary>
        /// Команда на открытие окна вывода логов и трейсов
        /// </summary>
        public ICommand Output { get; private set; }

        /// <summary>
        /// Команда на открытие окна настройки графика
        /// </summary>
        public ICommand ChartSettingsCommand { get; private set; }

        /// <summary>
        /// Команда на сохранение расположения окон в личный кабинет
        /// </summary>
        public ICommand SaveWorkspaceCommand { get; private set; }

        /// <summary>
        /// Команда на загрузку расположения окон из личного кабинета
        /// </summary>
        public ICommand LoadWorkspaceCommand { get; private set; }

        /// <summary>
        /// Команда на загрузку расположения окон по-умолчанию
        /// </summary>
        public ICommand LoadDefaultWorkspaceCommand { get; private set; }

        /// <summary>
        /// Команда на открытие окна быстрого ордера
        /// </summary>
        public ICommand PlaceTrade { get; private set; }

        #endregion
    }
}
