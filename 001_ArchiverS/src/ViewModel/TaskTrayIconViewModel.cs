/*
 * State for the tray icon: command slots for its menu and window events, and plain flags for
 * whether the main window is open, whether the auto extractor is running and whether auto compress
 * is on. The icon path is the only bindable property.
 */
using RalneNex.Model.AttributeModel;
using RalneNex.ViewModel;

namespace ArchiverS.ViewModel
{
    public class TaskTrayIconViewModel : AbstractViewModel
    {
        public System.Windows.Input.ICommand? LoadedCommand { get; set; }
        public System.Windows.Input.ICommand? ContentRenderedCommand { get; set; }
        public System.Windows.Input.ICommand? HelpOpenCommand { get; set; }
        public System.Windows.Input.ICommand? MainWindowOpenCommand { get; set; }
        public System.Windows.Input.ICommand? MenuClosedCommand { get; set; }
        public System.Windows.Input.ICommand? AppExitCommand { get; set; }
        public System.Windows.Input.ICommand? ClosingCommand { get; set; }
        /// <summary>
        /// Has no initializer, so it starts false like the two flags below it.
        /// </summary>
        public bool IsMainWindowOpend { get; set; }
        /// <summary>
        /// 自己展開解凍を実行中か
        /// </summary>
        public bool IsRunningAutoExtractor { get; set; } = false;

        /// <summary>
        /// 自動圧縮が有効か
        /// </summary>
        public bool IsAutoCompress { get; set; } = false;

        /// <summary>
        /// タスクトレイのアイコンナパス
        /// </summary>
        [DependencyProperty]
        public string? TrayIconPath { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
    }
}
