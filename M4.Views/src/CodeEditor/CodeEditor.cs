using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using GalaSoft.MvvmLight.Messaging;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.NRefactory.Editor;
using GALNOTIA.ViewModelInterfaces;
using GALNOTIA.ViewModelInterfaces.Classes;
using GALNOTIA.Views.CodeEditor.Completion;
using NLog;

namespace GALNOTIA.Views.CodeEditor
{
    /// <summary>
    /// Расширенный текстовый редактор, поддержка автодополнения
    /// </summary>
    public class CodeEditor : TextEditor
    {
        private readonly Logger _logger;
        /// <summary>
        /// Окно для отображения вариантов подстановки
        /// </summary>
        private CompletionWindow _completionWindow;
        /// <summary>
        /// Специальное окно для алгоритмов, отображает подсказку по аргументам конструктора при создании новых алгоритмов
        /// </summary>
        private OverloadInsightWindow _overloadInsightWindow;

        /// <summary>
        /// Предотвращение зацикливания при внешней и внутренней установках свойства
        /// </summary>
        private bool _onPropertyChanged;
        /// <summary>
        /// Предотвращение зацикливания при внешней и внутренней установках свойства
        /// </summary>
        private bool _onTextChanged;

        /// <summary>
        /// Текст, доступный для привязки данных
        /// </summary>
        public new string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Metadata used for text property
        /// </summary>
        private static readonly PropertyMetadata TextMetadata = new PropertyMetadata(null, OnTextChanged);

        /// <summary>
        /// Thie dependency property for text
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof (string), typeof (CodeEditor), TextMetadata);

        /// <summary>
        /// Static fields initialise in textual order, so TextMetadata must stay above TextProperty.
        /// Below it, Register would get null metadata and this callback would never run.
        /// </summary>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CodeEditor)d).SetText();
        }

        /// <summary>
        /// Показывать концы строк
        /// </summary>
        public bool ShowEndOfLine
        {
            get { return (bool) GetValue(ShowEndOfLineProperty); }
            set { SetValue(ShowEndOfLineProperty, value); }
        }

        /// <summary>
        /// Metadata used for ShowEndOfLine
        /// </summary>
        private static readonly PropertyMetadata ShowEndOfLineMetadata = new PropertyMetadata(false, OnShowEndOfLineChanged);

        /// <summary>
        /// Thie dependency property for ShowEndOfLine
        /// </summary>
        public static readonly DependencyProperty ShowEndOfLineProperty = DependencyProperty.Register("ShowEndOfLine", typeof (bool), typeof (CodeEditor), ShowEndOfLineMetadata);

        private static void OnShowEndOfLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CodeEditor)d).UpdateShowEndOfLine();
        }

        public CodeEditor()
        {
            _logger = LogManager.GetCurrentClassLogger();

            //Отлавливаем события о изменении текста в редакторе
            TextChanged += OnTextChangedH;

            //При изменении параметров
            Options.PropertyChanged += OnOptionsPropertyChanged;

            //События для форматирования при вводе текста
            TextArea.TextEntering += OnTextEntering;
            TextArea.TextEntered += OnTextEntered;

            //Добавляем обработчик для нажатия клавиш управления
            var s = new RoutedCommand();
            // Ctrl+Space takes the same completion path as typing, but with no typed text and
            // controlSpace set.
            s.InputGestures.Add(new KeyGesture(Key.Space, ModifierKeys.Control));
            var z = new CommandBinding(s, CmdExecuted);
            CommandBindings.Add(z);

            //Загружаем файл подсветки
            using (Stream stream = typeof(CodeEditor).Assembly.GetManifestResourceStream("M4.Views.CodeEditor.Resources.DefaultHighlighting.xshd"))
            using (var reader = new XmlTextReader(stream))
                SyntaxHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);

            //Цвета редактора
            // ReSharper disable AssignNullToNotNullAttribute
            var converter = TypeDescriptor.GetConverter(typeof (System.Windows.Media.Color));
            Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)converter.ConvertFromString("#FF282828"));
            Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)converter.ConvertFromString("#FFA8C023"));
            // ReSharper restore AssignNullToNotNullAttribute
        }


        /// <summary>
        /// Обработка изменения опций для синхронизации свойства
        /// </summary>
        private void OnOptionsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // _onTextChanged guards only the ShowEndOfLine mirroring between Options and the
            // dependency property. Each side's write raises the other's handler, and the flag
            // stops the second pass.
            if (e.PropertyName.Equals("ShowEndOfLine"))
            {
                if (_onTextChanged)
                    return;
                _onTextChanged = true;

                ShowEndOfLine = Options.ShowEndOfLine;

                _onTextChanged = false;
            }
        }

        /// <summary>
        /// Обработка изменения текста внутренняя для синхронизации свойства
        /// </summary>
        private void OnTextChangedH(object sender, EventArgs e)
        {
            if (_onPropertyChanged)
                return;
            _onPropertyChanged = true;

            // Copies the editor's own edits into the bindable Text. The flag stops SetText from
            // writing the same text back, which would replace the whole document.
            Text = base.Text;

            _onPropertyChanged = false;
        }

        /// <summary>
        /// Обработка изменения текста внешняя для синхронизации свойства
        /// </summary>
        private void SetText()
        {
            if (_onPropertyChanged)
                return;
            _onPropertyChanged = true;

            base.Text = Text;

            _onPropertyChanged = false;
        }

        /// <summary>
        /// Зеркалирование свойства отображения концов строки в другое
        /// </summary>
        private void UpdateShowEndOfLine()
        {
            if (_onTextChanged)
                return;
            _onTextChanged = true;

            Options.ShowEndOfLine = ShowEndOfLine;

            _onTextChanged = false;
        }

        /// <summary>
        /// Для установки позиции извне
        /// </summary>
        /// <param name="m"></param>
        private void OnSetPositionMessage(SetPositionMessage m)
        {
            //Нужно убедиться что мы в UI
            if (!CheckAccess())
            {
                // Messenger delivers on the sender's thread. Off the UI thread, the call is
                // re-posted to the dispatcher.
                Dispatcher.BeginInvoke(new Action(() => OnSetPositionMessage(m)));
                return;
            }
            ScrollToLine(m.Position.Line);
            TextArea.Caret.Line = m.Position.Line;
            TextArea.Caret.Column = m.Position.Column;
            TextArea.Focus();
            TextArea.Caret.Show();
        }

        /// <summary>
        /// Обработка установки контекста, для установки обработчиков позиционирования
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == DataContextProperty)
            {
                // Registration is keyed by the view model's token, so only position messages for
                // the current data context move this editor. The old token is dropped so a
                // previous view model can no longer steer it.
                if(e.OldValue is IMessageTokenProvider)
                    Messenger.Default.Unregister<SetPositionMessage>(this, ((IMessageTokenProvider) e.OldValue).Token);
                if(e.NewValue is IMessageTokenProvider)
                    Messenger.Default.Register<SetPositionMessage>(this, ((IMessageTokenProvider)e.NewValue).Token, OnSetPositionMessage);
            }
        }
        
        /// <summary>
        /// Обработка ввода текста
        /// </summary>
        private void OnTextEntered(object sender, TextCompositionEventArgs e)
        {
            TextEntered(e.Text, false);
        }

        private void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            TextEntered(null, true);
        }

        /// <summary>
        /// Обработка ввода текста
        /// </summary>
        private void TextEntered(string text, bool controlSpace)
        {
            //First, update the overload provider, and check if we need to insert a new window.
            //This must happen even if a completion window is open, because we might need to close that
            //completion window.
            if (_completionWindow == null)
            {
                CodeCompletionResult completions = null;

                // Completion-engine failures are logged and end the call, so a keystroke never
                // throws out of the editor.
                try
                {
                    IDocument document = GetCompletionDocument(out int offset);
                    completions = CSharpCompletion.GetCompletions(document, offset, controlSpace);
                }
                catch (Exception exception)
                {
                    _logger.Log(LogLevel.Error, exception, "Ошибка при автодополнении [{0}]");
                }
                if (completions == null)
                {
                    return;
                }

                //Если доступен OverloadInsightWindow показываем его и выходим
                if (_overloadInsightWindow == null && completions.OverloadProvider != null)
                {
                    // The overload hint takes precedence: when a provider is offered, no
                    // completion list opens on this keystroke.
                    _overloadInsightWindow = new OverloadInsightWindow(TextArea);
                    _overloadInsightWindow.Provider = completions.OverloadProvider;
                    _overloadInsightWindow.Show();
                    _overloadInsightWindow.Closed += (o, args) => _overloadInsightWindow = null;
                    return;
                }

                //Иначе в зависимости от введенного отображаем CompletionWindow (или реагируем на CtrlSpace)
                if (_completionWindow == null && completions != null && completions.CompletionData.Any())
                {
                    _completionWindow = new CompletionWindow(TextArea);
                    // After Ctrl+Space the list closes once the caret returns to its start. After
                    // a typed trigger it stays open.
                    _completionWindow.CloseWhenCaretAtBeginning = controlSpace;
                    // The window starts at the caret, so moving its start back over the typed word
                    // makes the chosen item replace it. With the caret at 10 after "Con", the
                    // length is 3, the start becomes 7, and "Console" overwrites "Con".
                    _completionWindow.StartOffset -= completions.TriggerWordLength;

                    IList<ICompletionData> data = _completionWindow.CompletionList.CompletionData;
                    // Items are listed alphabetically by Text, whatever order the engine returns.
                    foreach (ICompletionData d in completions.CompletionData.OrderBy(d => d.Text))
                        data.Add(d);

                    if(completions.TriggerWordLength > 0)
                        _completionWindow.CompletionList.SelectItem(completions.TriggerWord);

                    _completionWindow.Show();
                    // Reset on close so the next entry can open a new list. While this field is
                    // set, no new completions are computed.
                    _completionWindow.Closed += (o, args) => _completionWindow = null;
                }
            }

            //If the user typed instead a char that might be a trigger char for overloads (like '('), close
            //the current insight window so that we can open a new one.
            if (!string.IsNullOrEmpty(text) && _overloadInsightWindow != null)
            {
                // Only a CSharpOverloadProvider is refreshed with the current text and caret, and
                // it decides whether the hint closes.
                var provider = _overloadInsightWindow.Provider as CSharpOverloadProvider;
                if (provider != null)
                {
                    int index;
                    IDocument d = GetCompletionDocument(out index);
                    provider.Update(d, index);
                    if (provider.RequestClose)
                    {
                        _overloadInsightWindow.Close();
                        _overloadInsightWindow = null;
                    }
                }
            }
        }

        /// <summary>
        /// Обработка ввода текста, вызывается перед TextEntered
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnTextEntering(object sender, TextCompositionEventArgs e)
        {
            // A non-letter, non-digit character such as '.' commits the selected completion before
            // the character itself is inserted. The length check guards e.Text[0].
            if (e.Text.Length > 0 && _completionWindow != null && !Char.IsLetterOrDigit(e.Text[0]))
            {
                _completionWindow.CompletionList.RequestInsertion(e);
            }
        }

        /// <summary>
        /// Получение документа и смещения в нем для получения автодополнения, можно переопределить для изменения
        /// входных параметров провайдера
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        protected virtual IDocument GetCompletionDocument(out int offset)
        {
            // Completion runs on a read-only snapshot of the text, with the caret position as the
            // offset into it.
            offset = CaretOffset;
            return new ReadOnlyDocument(Document.Text);
        }
    }
}
