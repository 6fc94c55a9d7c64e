/*
 * Handles the main window's menu and command actions: locking the screen, opening settings and
 * confirmation dialogs, switching language, font size, color theme and connection route, adding
 * user code to the active chart, creating and editing user code files, and saving or loading
 * window layouts. Many actions first call CheckAccess. They then either show a modal view through
 * mFViewModelBase.DisplayViewAndWait or _core.ViewFactory, or forward the request to ActiveChart
 * and do nothing when it is null. Shared state lives in _core: the font, language, theme and
 * chart-settings actions read and write its Settings, and route changes read its Broker
 * environment. A route change runs the lookup on a background task, and a second task waits for
 * it. The result is then handed to BeginInvokeInUI, which clears IsWaiting and reports success or
 * failure. Layouts are rebuilt through SaveCurrentLayout and LoadLayout, and
 * CreateViewFromStorageParams maps stored tab ids back to new view models.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using ClosedXML.Excel;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.ViewModelInterfaces.Classes;
using GALNOTIA.ViewModels.Helpers;
using GALNOTIA.Views;
using NLog;
using System.Globalization;
using GALNOTIA.ViewModels.Wizard;
using GALNOTIA.UserSettings;
using zaldeMex.Languages;
using System.IO;
using GALNOTIA.Chart.Settings;
using ixroRo;
using Messages=zaldeMex.Languages.Messages;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Провайдер библиотечных расположений
    /// </summary>
    public partial class MainViewModel : ViewModelBase, IMainViewModel, ILayoutProvider
    {
        /// <summary>
        /// Активация окна вывода
        /// </summary>
        private void ActivateOutputWindow()
        {
            this.CheckAccess();
            // The view model is passed as a factory lambda, so its construction is left to
            // ShowLayoutElement rather than done up front.
            ShowLayoutElement<OutputViewModel>(() => new OutputViewModel(_core));
        }

        /// <summary>
        /// Блокировка экрана
        /// </summary>
        private void ScreenLock()
        {
            // Each call flips the lock, so two calls in a row restore the original state.
            IsLockScreen = !IsLockScreen;
        }

        /// <summary>
        /// Обновление значения шклируемого контрола
        /// </summary>
        private void ScrollValueUpdate()
        {
            // Any value other than exactly 100 snaps back to 0, so the control counts only when it
            // is dragged all the way. For example, releasing at 99 resets the value to 0 and
            // leaves IsLockScreen unchanged.
            if (ScrollValue != 100)
            {
                ScrollValue = 0;
                return;
            }
            // At 100, the value is reset and the lock released only while the screen is locked.
            // With ScrollValue 100 and IsLockScreen false, neither branch runs and the value stays
            // at 100.
            if (IsLockScreen && ScrollValue == 100)
            {
                ScrollValue = 0;
                IsLockScreen = false;
            }
        }

        /// <summary>
        /// Настройки звуков событий
        /// </summary>
        private void ShowEventSoundSettings()
        {
            this.CheckAccess();
            // The settings view model is disposed as soon as DisplayViewAndWait returns, so it
            // lives only for the modal session.
            using (var vm = new EventSoundSettingsViewModel(_core))
            {
                mFViewModelBase.DisplayViewAndWait(_core, vm);
            }
        }

        /// <summary>
        /// Закрытие приложения по запросу
        /// </summary>
        private void Close()
        {
            this.CheckAccess();
            using (var vm = new ConfirmationDialogViewModel(Messages.CONFIRMATION_DIALOG_TITLE, Messages.DO_YOU_WANT_TO_CLOSE_APP_MESSAGE, true))
            {
                bool result = mFViewModelBase.DisplayViewAndWait(_core, vm);
                // Only a confirmed dialog ends the WPF application. Declining leaves everything
                // running.
                if (result)
                {
                    System.Windows.Application.Current.Shutdown();
                }
            }
        }

        /// <summary>
        ///     Показывает настройки графика при вызове команды ChartSettings
        /// </summary>
        private void ChartSettings()
        {
            this.CheckAccess();
            ChartSettings settings;
            // Chart settings are kept as XML text in _core.Settings. When none are stored,
            // defaults are built from the current price and color themes and written back at once,
            // so the next call takes the deserialize path.
            if (_core.Settings.ChartSettings != null)
                settings = Helpers.SerializerHelper.XmlDeserialize<ChartSettings>(_core.Settings.ChartSettings);
            else
            {
                settings = GALNOTIA.Chart.Settings.ChartSettings.GetChartSettings(_core.Settings.PriceTheme, _core.Settings.ColorTheme);
                _core.Settings.ChartSettings = Helpers.SerializerHelper.XmlSerialize(settings);
            }
            using (var vm = new ChartSettingsViewModel(_core))
            {
                // The dialog's own Settings object is seeded from the loaded values through
                // Update, and it is that object which is serialized on confirmation.
                vm.Settings.Update(settings);
                var result = this._core.ViewFactory.ShowDialogView(vm);
                // ShowDialogView returns a nullable bool, and only an explicit true saves. False
                // or null keeps the stored XML, including defaults written just above.
                if (result != true)
                    return;
                _core.Settings.ChartSettings = Helpers.SerializerHelper.XmlSerialize(vm.Settings);
            }
        }

        /// <summary>
        /// Загрузка расположения окон и вкладок
        /// из файла раскладки
        /// </summary>
        private void LoadLayout()
        {
            this.CheckAccess();
            // LoadCurrentLayoutFromTemp runs on a thread-pool task, so LoadLayout returns before
            // the layout has actually been loaded.
            Task.Factory.StartNew(LoadCurrentLayoutFromTemp);
        }

        /// <summary>
        /// Очистка мусора в памяти
        /// </summary>
        private void CleanGarbage()
        {
            this.CheckAccess();
            // Documents are cleaned first, then this view model and the shared _core are
            // disposed, so this object and everything using _core must not be used
            // afterwards.
            OnCloseAllCharts();
            base.Dispose();
            ((System.IDisposable)_core).Dispose();
        }

        /// <summary>
        /// Меняем локализацию
        /// </summary>
        /// <param name="c">
        /// Идентификатор локализации
        /// </param>
        private void ChangeLanguage(CultureInfo c)
        {
            this.CheckAccess();
            // Cultures are compared by name, so choosing the language already in use shows no
            // dialog and changes nothing.
            if (this._core.Settings.CurrentCulture == c.Name)
            {
                return;
            }

            string confirmMessage = Messages.YOU_NEED_TO_RESTART_APPLICATION_TO_APPLY_CHANGE_MESSAGE;
            // The same restart message is looked up a second time for the target culture c. The
            // dialog then shows it in both the current and the chosen language, separated by a new
            // line.
            string newLangConfirmMessage = Messages.ResourceManager.GetString("YOU_NEED_TO_RESTART_APPLICATION_TO_APPLY_CHANGE_MESSAGE", c);
            using (var vm = new ConfirmationDialogViewModel(Messages.CONFIRMATION_DIALOG_TITLE, confirmMessage + Environment.NewLine + newLangConfirmMessage, true))
            {
                bool result = mFViewModelBase.DisplayViewAndWait(this._core, vm);
                if (result)
                {
                    // The culture name is written to settings and to _core before RestartApp runs.
                    // Declining the dialog leaves both untouched.
                    _core.Settings.CurrentCulture = c.Name;
                    this._core.CurrentCluture = c;
                    this.RestartApp();
                }
            }
        }

        /// <summary>
        /// Изменение шрифта
        /// </summary>
        /// <param name="size">
        /// Размер шрифта
        /// </param>
        private void ChangeFontSize(int size)
        {
            this.CheckAccess();
            // An unchanged size returns early, so no resource update, menu refresh or message is
            // produced.
            if (_core.Settings.ScreenFontSize == size)
                return;
            _core.Settings.ScreenFontSize = size;
            // WPF font sizes are doubles, so the int is converted before it replaces the shared
            // FontSize resource; for example, 12 becomes 12.0.
            Application.Current.Resources["FontSize"] = System.Convert.ToDouble(size);
            this.FontSizeMenuInit();

            // The message is sent after local settings, the resource and the menu are updated, so
            // receivers see a consistent state.
            Messenger.Default.Send(new ChangeFontSizeMessage(this) { NewFontSize = size });
        }

        /// <summary>
        /// Изменяет торговый путь по запросу
        /// </summary>
        /// <param name="obj">
        /// индекс пути
        /// </param>
        private void ChangePath(int obj)
        {
            // obj indexes the route names, and the same index is passed to the data provider as
            // the connection path, so both lists must be in the same order.
            var confitmMessage = string.Format(Messages.ChangeConnectionConfirmationMessage,
                                               _core.Broker.Environment.GetRouteNames()[obj]);
            // Declining keeps the current connection. Confirming passes the same index and the
            // connecting hint to ChangeConnectionPath.
            using (var vm = new ConfirmationDialogViewModel(Messages.CONFIRMATION_DIALOG_TITLE, confitmMessage, true))
            {
                var result = mFViewModelBase.DisplayViewAndWait(this._core, vm);
                if (result)
                    ChangeConnectionPath(obj, Messages.MSG_Connecting);
            }
        }

        /// <summary>
        /// Обновляет путь
        /// </summary>
        /// <param name="pathIndex">
        /// Индекс пути
        /// </param>
        /// <param name="waitingMessage">
        /// Подсказка при ожидании
        /// </param>
        private void UpdatePath(int pathIndex, string waitingMessage)
        {
            // The waiting state is set and IsConnected cleared before any work starts, so the UI
            // shows the change as pending until WaitPathUpdate clears IsWaiting.
            IsWaiting = true;
            IsConnected = false;
            WaitingMessage = waitingMessage;
            FillConnectionPathsMenu();
            Task<string> task;
            // An index of -1 is what the single-argument overload passes to request the best
            // available route instead of a specific list entry.
            if (pathIndex == -1)
                task = Task.Factory.StartNew(() =>
                {
                    var returnMessage = String.Empty;
                    // Если нет доступных маршрутов, то пробуем найти новый и подключится
                    // к нему, используя Веб-сервис (Best Route Service)
                    this._core.Broker.Environment.UpdateEnvironment();
                    int newPathIndex = 0;
                    
                    // Если возникла ошибка, если нет ответа от сервера
                    if (newPathIndex == 0)
                    {
                        returnMessage = Messages.MSG_ErrorRouteBestRouteService;
                    }
                    // Если нет доступных маршрутов
                    else if (newPathIndex < 0)
                    {
                        returnMessage = Messages.MSG_NoRoutesAvailable;
                    }
                    // Если нет ошибки
                    else
                    {
                        this.Settings.RouteId = this._core.Broker.Environment.JALMEREXRouteList[newPathIndex].EnvironmentType;
                        this._core.BrokerServerName = _core.Broker.Environment.BrokerServerName;
                    }
                    // The returned string is the outcome: empty means success to WaitPathUpdate,
                    // and any text is shown to the user as a connection failure.
                    return returnMessage;
                });
            else
                task = Task.Factory.StartNew(() =>
                {
                    string message = String.Empty;
                    // The route list is copied with ToList so it can be indexed by position. An
                    // index outside the list throws inside the task, and WaitPathUpdate then
                    // reports that exception's message.
                    var pathInfo = this._core.Broker.Environment.JALMEREXRouteList.ToList()[pathIndex];
                    // Если индекс найден
                    if (pathInfo != null)
                    {
                        // On success RouteId and the broker server name are updated and the
                        // message stays empty.
                        this.Settings.RouteId = pathInfo.EnvironmentType;
                        this._core.BrokerServerName = _core.Broker.Environment.BrokerServerName;
                    }
                    else
                        message = Messages.MSG_NoRoutesAvailable;
                    return message;
                });
            // A second task blocks on the route task, so UpdatePath itself returns at once and the
            // calling thread never waits.
            Task.Factory.StartNew(() => WaitPathUpdate(task));
        }

        /// <summary>
        /// Подключение к лучшему доступному пути
        /// </summary>
        /// <param name="waitingMessage">
        /// Подсказка при ожидании
        /// </param>
        private void UpdatePath(string waitingMessage)
        {
            // Delegates with -1 so the best-route branch is used.
            UpdatePath(-1, waitingMessage);
        }

        /// <summary>
        /// Ожидает результат обновления пути и отображает его
        /// </summary>
        /// <param name="task">
        /// Задача обновления пути
        /// </param>
        private void WaitPathUpdate(Task<string> task)
        {
            // If the route task faulted, the exception text becomes the result, so the UI
            // callback that clears IsWaiting still runs and shows the failure.
            string result;
            try
            {
                // Wait rethrows a faulted task's exception wrapped in an AggregateException, so
                // Result is only read after a successful run.
                task.Wait();
                result = task.Result;
            }
            catch (AggregateException ex)
            {
                Log.Log(LogLevel.Error, ex, "При обновлении пути");
                // GetBaseException unwraps to the innermost exception, so the dialog shows the
                // route lookup's own message rather than the aggregate wrapper text.
                result = ex.GetBaseException().Message;
            }
            // UI state is changed inside BeginInvokeInUI. IsWaiting is cleared and the paths menu
            // refilled whether the update succeeded or failed.
            _core.ViewFactory.BeginInvokeInUI(() =>
                                                 {
                                                     IsWaiting = false;
                                                     FillConnectionPathsMenu();
                                                     // Raised by name so bindings on CurrentPathInfo
                                                     // re-read the route that is now selected.
                                                     this.RaisePropertyChanged("CurrentPathInfo");
                                                     // An empty or whitespace-only result counts as
                                                     // success and sets IsConnected; anything else is
                                                     // shown in a message box and leaves IsConnected
                                                     // false.
                                                     if (String.IsNullOrWhiteSpace(result))
                                                     {
                                                         IsConnected = true;
                                                     }
                                                     else
                                                     {
                                                         using (var vm = new MessageBoxViewModel(Messages.MSG_TITLE_ConnectFailure, result, MessageBoxButton.OK))
                                                         {
                                                             mFViewModelBase.DisplayViewAndWait(_core, vm);
                                                         }
                                                     }
                                                 });
        }

        /// <summary>
        /// Изменение цветовой гаммы
        /// </summary>
        /// <param name="c">
        /// Цветовая гамма
        /// </param>
        private void ChangeColorTheme(ColorThemeEnum c)
        {
            this.CheckAccess();
            // When .NET 4.5 or later is detected, the theme is applied while running; otherwise it
            // needs a confirmed restart.
            if (AppInitCheckingViewModel.HasDotNet45OrLater())
            {

                // Обновляем цвета
                _core.Settings.ColorTheme = c;
                // Order matters here. The theme is stored and SaveAndLogout called first. Then
                // color, margin alert brushes and price themes are reloaded. Finally the price
                // theme change is raised with the unchanged PriceTheme, so its subscribers are
                // notified even though the price theme itself did not change.
                this._core.SaveAndLogout();
                ColorThemeSettings.LoadColorTheme(c);
                MarginAlertSettings.LoadBrushes();
                GALNOTIA.UserSettings.PriceTheme.ReloadThemes();
                _core.Settings.RaisePriceThemeChanged(_core.Settings.PriceTheme);
                OnPropertyChanged("ColorTheme");

                // Перезагружаем расположение
                this.ChangeMainColor();
            }
            else
            {
                using (var vm = new ConfirmationDialogViewModel(Messages.CONFIRMATION_DIALOG_TITLE, Messages.YOU_NEED_TO_RESTART_APPLICATION_TO_APPLY_CHANGE_MESSAGE, true))
                {
                    bool result = mFViewModelBase.DisplayViewAndWait(_core, vm);
                    if (result)
                    {
                        // On the restart path, the theme is saved only when the user confirms.
                        // Declining leaves the old theme in settings.
                        _core.Settings.ColorTheme = c;
                        this.RestartApp();
                    }
                }
            }
            // Both branches end here, so the theme and font menus are refilled even after a
            // declined restart.
            this.FillThemeMenuItems();

            // Обновляем шрифты
            this.FontSizeMenuInit();
        }

        /// <summary>
        /// Обработка добавления индикатора по запросу на графике
        /// </summary>
        /// <param name="indicator">
        /// Индикатор
        /// </param>
        private void AddIndicatorOnChart(IIndicator indicator)
        {
            // MVVM Light's Send is synchronous, so any chart activated in response to this message
            // is already the ActiveChart checked below.
            Messenger.Default.Send(new ActivateChartMessage(this));

            this.CheckAccess();
            if (this.ActiveChart == null)
                return;
            var i = this._core.CodeManager.CreateIndicator(indicator);
            // A null result from the code manager leaves the chart unchanged.
            if (i != null)
                this.ActiveChart.AddIndicator(i);
        }

        /// <summary>
        /// Обработка добавления скрипта по запросу на графике
        /// </summary>
        /// <param name="script">
        /// </param>
        private void AddScriptOnChart(IScript script)
        {
            this.CheckAccess();
            if (this.ActiveChart == null)
                return;
            var s = this._core.CodeManager.CreateScript(script);
            // As with indicators, the script is added only when the code manager returns an
            // instance.
            if (s != null)
                this.ActiveChart.AddScript(s);
        }

        /// <summary>
        /// Обработка добавления ЭС по запросу на графике
        /// </summary>
        /// <param name="expert">
        /// ЭС, который надо добавить на график
        /// </param>
        private void AddExpertOnChart(IExpertAdvisor expert)
        {
            if (this.ActiveChart == null)
                return;
            // Unlike the indicator and script actions, this one neither calls CheckAccess nor
            // sends an activation message before reading ActiveChart.
            var e = this._core.CodeManager.CreateExpertAdvisor(expert);
            if (e != null)
                this.ActiveChart.AddExpertAdvisor(e);
        }

        /// <summary>
        /// Загрузить шаблон графика
        /// </summary>
        private void LoadChartTemplateAction()
        {
            this.CheckAccess();
            // With no active chart, the template actions do nothing.
            if (ActiveChart != null)
                ActiveChart.LoadChartTemplate();
        }

        /// <summary>
        /// Сохранить шаблон графика
        /// </summary>
        private void SaveChartTemplateAction()
        {
            this.CheckAccess();
            if (ActiveChart != null)
                ActiveChart.SaveChartTemplate();
        }

        /// <summary>
        /// Показать окно добавления индикаторов на график
        /// </summary>
        private void ShowIndicatorsList()
        {
            this.CheckAccess();
            if (ActiveChart != null)
                ActiveChart.ShowIndicatorsList();
        }

        /// <summary>
        /// Показать окно добавления экспертов на график
        /// </summary>
        private void ShowExpertsAdvisorList()
        {
            if (ActiveChart != null)
                ActiveChart.ShowExpertAdvisorsList();
        }

        /// <summary>
        /// Показать окно добавления объектов на график
        /// </summary>
        private void ShowChartObjectsList()
        {
            if (ActiveChart != null)
                ActiveChart.ShowChartObjectsList();
        }

        /// <summary>
        /// Выполняется уменьшения масштаба графика
        /// </summary>
        private void ZoomOutCommandAction()
        {
            if (ActiveChart != null)
                ActiveChart.ZoomOut();
        }

        /// <summary>
        /// Выполняется увеличения масштаба графика
        /// </summary>
        private void ZoomInCommandAction()
        {
            if (ActiveChart != null)
                ActiveChart.ZoomIn();
        }

        /// <summary>
        /// Перезапуск приложения
        /// </summary>
        private void RestartApp()
        {
            Messenger.Default.Send(new CloseMainWindowMessage());
            // The main window is asked to close first. Windows Forms Application.Restart then
            // shuts the process down and starts a new instance, which is how language and theme
            // changes take effect.
            System.Windows.Forms.Application.Restart();
        }

        /// <summary>
        /// Обработчик запроса на закрытие приложения
        /// </summary>
        private void CloseApp()
        {
            this.CheckAccess();
            // Unlike Close, this asks for no confirmation; it only sends the message that closes
            // the main window.
            Messenger.Default.Send(new CloseMainWindowMessage());
        }

        /// <summary>
        /// Каллбэк для загрузки данных
        /// </summary>
        private void LoadDataCallback()
        {
        }

        /// <summary>
        /// Загрузка файла кода
        /// </summary>
        private void LoadCode()
        {
            // The editor view model is disposed once the dialog closes. A blank tab is added first
            // so the editor opens on an empty document.
            using (var vm = new CodeEditorWindowViewModel(this._core))
            {
                vm.AddNewTab();
                this._core.ViewFactory.ShowDialogView<CodeEditorWindowViewModel>(vm);
            }
        }

        /// <summary>
        /// Создание скрипта
        /// </summary>
        private void CreateScript()
        {
            // The create and edit actions differ only in the CodeType passed to CreateCode or
            // EditCode, which picks the generator and folder.
            this.CreateCode(CodeType.Script);
        }

        /// <summary>
        /// Редактирование скрипта
        /// </summary>
        private void EditSelectedScript()
        {
            this.EditCode(CodeType.Script);
        }

        /// <summary>
        /// Создание индикатора
        /// </summary>
        private void CreateIndicator()
        {
            this.CheckAccess();
            this.CreateCode(CodeType.Indicator);
        }

        /// <summary>
        /// Редактирование индикатора
        /// </summary>
        private void EditSelectedIndicator()
        {
            this.EditCode(CodeType.Indicator);
        }

        /// <summary>
        /// Создание ЭС
        /// </summary>
        private void CreateExpert()
        {
            this.CreateCode(CodeType.ExpertAdvisor);
        }

        /// <summary>
        /// Редактирование ЭС
        /// </summary>
        private void EditExpert()
        {
            this.EditCode(CodeType.ExpertAdvisor);
        }

        /// <summary>
        /// Редактирование кода
        /// </summary>
        /// <param name="c">
        /// Тип пользовательского кода
        /// </param>
        private void EditCode(CodeType c)
        {
            var vmSelect = new EditCodeViewModel(this._core, c);
            // Only an explicit true from the selection dialog continues; false or null ends the
            // action.
            var result = this._core.ViewFactory.ShowDialogView(vmSelect);
            if (result != true)
                return;

            string directory;
            try
            {
                // Each code type maps to its own folder. An unknown value throws, the exception is
                // logged, and the action ends without opening anything.
                switch (c)
                {
                    case CodeType.Indicator:
                        directory = this._core.FolderManager.IndicatorsDirectory;
                        break;
                    case CodeType.ExpertAdvisor:
                        directory = this._core.FolderManager.EaDirectory;
                        break;
                    case CodeType.Script:
                        directory = this._core.FolderManager.ScriptsDirectory;
                        break;
                    default:
                        throw new InvalidEnumArgumentException("c", (int)c, typeof(CodeType));
                }
            }
            catch (Exception ex)
            {
                Log.Log(LogLevel.Error, ex, "При создании кода индикатора");
                return;
            }

            // The path is built from the selected item's name plus UserCodeFileExt inside the
            // folder chosen above. For example, an item named Trend becomes Trend followed by that
            // extension.
            var filePath = Path.Combine(directory, vmSelect.SelectedItem.Name + this._core.UserCodeFileExt);
            if (!File.Exists(filePath))
            {
                // A missing file is reported with a plain WPF MessageBox rather than a dialog view
                // model, and the editor is not opened.
                System.Windows.MessageBox.Show(String.Format("{0} file not found in path:\r\n{1}", c, filePath), "File not found", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            var vmEditor = new CodeEditorWindowViewModel(_core);
            // The existing file is loaded into a new editor, which is shown as a modal dialog.
            vmEditor.OpenFile(filePath);
            this._core.ViewFactory.ShowDialogView(vmEditor);
        }

        /// <summary>
        /// Создание кода индикатора, ЭС или скрипта
        /// </summary>
        /// <param name="c">
        /// Тип кода, который надо создать
        /// </param>
        private void CreateCode(CodeType c)
        {
            var vmWiz = new WizardViewModel(_core, c);
            // Code is generated only after the wizard returns an explicit true. Its Settings
            // supply both the generator input and the file name.
            var result = this._core.ViewFactory.ShowDialogView(vmWiz);
            if (result != true)
                return;

            string code, directory;
            try
            {
                // Generation and folder lookup happen together, so any exception from the
                // generator is logged and stops the action before anything is written.
                switch (c)
                {
                    case CodeType.Indicator:
                        code = this._core.CodeGenerator.GenerateIndicator(vmWiz.Settings);
                        directory = this._core.FolderManager.IndicatorsDirectory;
                        break;
                    case CodeType.ExpertAdvisor:
                        code = this._core.CodeGenerator.GenerateExpertAdvisor(vmWiz.Settings);
                        directory = this._core.FolderManager.EaDirectory;
                        break;
                    case CodeType.Script:
                        code = this._core.CodeGenerator.GenerateScript(vmWiz.Settings);
                        directory = this._core.FolderManager.ScriptsDirectory;
                        break;
                    default:
                        throw new InvalidEnumArgumentException("c", (int)c, typeof(CodeType));
                }

            }
            catch (Exception ex)
            {
                Log.Log(LogLevel.Error, ex, "При создании кода индикатора");
                return;
            }
            var filePath = Path.Combine(directory, vmWiz.Settings.Name + this._core.UserCodeFileExt);
            // A failed save ends here, so the editor is opened only on a file that was just
            // written.
            if (!SaveToFile(filePath, code))
                return;

            //Открываем отредактированный файл в редакторе кода 
            var vmCodeEditor = new CodeEditorWindowViewModel(_core);
            vmCodeEditor.OpenFile(filePath);
            this._core.ViewFactory.ShowDialogView(vmCodeEditor);
        }

        /// <summary>
        /// Создание вкладки расположения
        /// </summary>
        private object CreateViewFromStorageParams(string id, object behavior)
        {
            // Получаем конкретное поведение
            var wsBehavior = behavior as Workspace;
            // Anything other than a Workspace ends the call with an exception, so the caller must
            // pass the workspace being restored.
            if (wsBehavior == null)
                throw new Exception();
            // конкретный экземпляр
            ViewWorkspace viewBehavior;
            // Если данный экземпляр по ключу найден
            if (wsBehavior.IdToType.TryGetValue(id, out viewBehavior))
            {
                // view-модель расположения
                ILayoutElementViewModel vm = null;
                // Each listed TabType maps to one view model built on _core. A type not in this
                // chain leaves vm null.
                if (viewBehavior.TabType == TabType.MarketWatch)
                {
                    vm = new MarketWatchViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.Chart)
                {
                    vm = new ChartViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.Journal)
                {
                    vm = new JournalViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.News)
                {
                    vm = new NewsViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.Announcement)
                {
                    vm = new AnnouncementViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.Orders)
                {
                    vm = new OrdersViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.ExecutedOrders)
                {
                    vm = new ExecutedOrdersViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.CancelledOrders)
                {
                    vm = new CancelledOrdersViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.OpenPositions)
                {
                    vm = new OpenPositionsViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.OpenPositionsSummary)
                {
                    vm = new OpenPositionsSummaryViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.Liquidations)
                {
                    vm = new LiquidationsViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.OutputWindow)
                {
                    vm = new OutputViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.WithdrawHistory)
                {
                    vm = new WithdrawHistoryViewModel(_core);
                }
                else if (viewBehavior.TabType == TabType.PriceAlertHistory)
                {
                    vm = new PriceAlertHistoryViewModel(_core);
                }
                // A tab type with no matching view model is logged and yields null, and nothing is
                // added to Documents.
                if (vm == null)
                {
                    Log.Warn("Загружена вкладка без личного поведения");
                    return null;
                }
                // Подгружаем ее поведение
                vm.LoadWorkspace(viewBehavior.TabWorkspace);
                // Добавляем вкладку
                this.Documents.Add(vm);
                // The new view model gets its saved tab state from LoadWorkspace before it joins
                // Documents, and it is returned to the caller.
                return vm;
            }
            else
                Log.Warn("Загружена вкладка без личного поведения");
            // An id not found in IdToType is logged and also yields null.
            return null;
        }

        /// <summary>
        /// Меняем главную расцветку, если это дополнительные расцветки
        /// </summary>
        private void ChangeMainColor()
        {
            try
            {
                // The layout is rebuilt by saving the current one and loading it straight back, so
                // every open tab is recreated after a theme change. Any failure is logged and not
                // rethrown.
                var ws = SaveCurrentLayout();
                LoadLayout(ws);
            }
            catch (Exception exc)
            {
                Log.Log(LogLevel.Error, exc, "При создании вкладки расположения");
            }
        }

        /// <summary>
        /// Сохранение рабочего пространства с помощью диалога
        /// </summary>
        private void SaveWorkspaceDialog()
        {
            // An empty path means the dialog was cancelled. Otherwise the serialized workspace is
            // written with WriteAllBytes, replacing any existing file at that path. Errors are
            // logged only.
            try
            {
                //Диалог сохранения
                string path = _core.ViewFactory.ShowSaveFileDialog(GALNOTIA.ViewModels.Languages.Labels.SaveAsTemplate, _core.FolderManager.WorkspaceDirectory);
                //Смотрим не выбрали ли мы путь
                if (String.IsNullOrEmpty(path)) return;
                //Получаем рабочее пространство
                Workspace workspace = SaveCurrentLayout();
                //Сохраняем в выбранном пути
                System.IO.File.WriteAllBytes(path, _core.Serializer.Serialize(workspace));
            }
            catch (Exception exc)
            {
                Log.Log(LogLevel.Error, exc, "При сохранении рабочего пространства");
            }
        }


        /// <summary>
        /// Загрузка рабочего пространства с помощью диалога
        /// </summary>
        private void LoadWorkspaceDialog()
        {
            // The open dialog uses the same label and workspace folder as the save dialog. A
            // failure in reading, deserializing or loading is logged and not rethrown.
            try
            {
                //Диалог загрузки
                string path = _core.ViewFactory.ShowOpenFileDialog(GALNOTIA.ViewModels.Languages.Labels.SaveAsTemplate, _core.FolderManager.WorkspaceDirectory);
                //Смотрим не выбрали ли мы путь
                if (String.IsNullOrEmpty(path)) return;
                //Десериализуем рабочее пространство из файла
                Workspace workspace = _core.Serializer.Deserialize<Workspace>(System.IO.File.ReadAllBytes(path));
                //Загружаем рабочее пространства
                LoadLayout(workspace);
            }
            catch (Exception exc)
            {
                Log.Log(LogLevel.Error, exc, "При загрузке рабочего пространства");
            }
        }

        /// <summary>
        /// Загрузка рабочего пространства по умолчанию
        /// </summary>
        private void LoadDefaultWorkspace()
        {
            this.CheckAccess();
            try
            {
                // NewLayout supplies the default workspace, which goes through the same LoadLayout
                // path as a loaded file.
                Workspace workspace = NewLayout();
                LoadLayout(workspace);
            }
            catch (Exception exc)
            {
                Log.Log(LogLevel.Error, exc, "При загрузке рабочего пространства");
            }
        }
        
        /// <summary>
        /// Открытие торгового окна
        /// </summary>
        private void PlaceTradeCommandAction()
        {
            this.CheckAccess();
            // The trade window starts from an empty trade. Unlike the dialogs above, it is shown
            // with DisplayView rather than DisplayViewAndWait, and the view model is not disposed
            // here.
            var modifyOrder = PlaceModifyTradeViewModel.CreateEmptyTrade();
            mFViewModelBase.DisplayView(this._core, new PlaceModifyTradeViewModel(this._core, modifyOrder, false, false));
        }
        /// <summary>
        /// Активация окна заявок
        /// </summary>
        private void ActivateOrdersWindow()
        {
            this.CheckAccess();
            // An existing orders tab is made active only if it is not active already.
            // ShowLayoutElement then receives a factory for a new one.
            var doc = Documents.Where(x => x is OrdersViewModel).FirstOrDefault();
            if (doc != null && !doc.IsActive)
                ActiveElement = doc;
            ShowLayoutElement<OrdersViewModel>(() => new OrdersViewModel(_core));
        }

        /// <summary>
        /// Активация окна исполненных заявок
        /// </summary>
        private void ActivateExecuteOrdersWindow()
        {
            this.CheckAccess();
            // Same pattern as the orders window, but for ExecutedOrdersViewModel.
            var doc = Documents.Where(x => x is ExecutedOrdersViewModel).FirstOrDefault();
            if (doc != null && !doc.IsActive)
                ActiveElement = doc;
            ShowLayoutElement<ExecutedOrdersViewModel>(() => new ExecutedOrdersViewModel(_core));
        }

        
    }
}
