/*
 * Bindable state of the main window: the registered rows, the rows currently selected in the grid,
 * the log list, the expander state, a caution message and a test-mode flag. Its command slots
 * cover opening the log, setting and about dialogs, bulk compress and extract, adding, editing and
 * removing items, opening folders, copying archives, OK and Cancel, and compressing or extracting
 * right away.
 */
using ArchiverS.Model;
using ArchiverS.Util;
using RalneNex.Model;
using RalneNex.Model.AttributeModel;
using RalneNex.Util;
using RalneNex.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ArchiverS.ViewModel
{
    class MainWindowViewModel : AbstractViewModel
    {
        public new System.Windows.Input.ICommand LoadedCommand { get; set; }
        public System.Windows.Input.ICommand ContentRenderedCommand { get; set; }
        public System.Windows.Input.ICommand LogDialogOpenCommand { get; set; }
        public System.Windows.Input.ICommand SettingDialogOpenCommand { get; set; }
        public System.Windows.Input.ICommand AboutDialogOpenCommand { get; set; }
        public System.Windows.Input.ICommand MultiCompressCommand { get; set; }
        public System.Windows.Input.ICommand MultiExtractCommand { get; set; }
        public System.Windows.Input.ICommand AddItemCommand { get; set; }
        public System.Windows.Input.ICommand EditItemCommand { get; set; }
        public System.Windows.Input.ICommand RemoveItemCommand { get; set; }
        public System.Windows.Input.ICommand DataGridSelectionChangedCommand { get; set; }
        public System.Windows.Input.ICommand OpenFolderCommand { get; set; }
        public System.Windows.Input.ICommand CopyArchiveCommand { get; set; }
        public System.Windows.Input.ICommand OkCommand { get; set; }
        public System.Windows.Input.ICommand CancelCommand { get; set; }
        public System.Windows.Input.ICommand CompressNowCommand { get; set; }
        public System.Windows.Input.ICommand ExtractNowCommand { get; set; }

        /// <summary>
        /// A plain property with no initializer, so it stays null until it is assigned, and it
        /// raises no property notification.
        /// </summary>
        public List<Model.Main.DataModel> DataGridSelected { get; set; }

        /// <summary>
        /// As an ObservableCollection, adding or removing rows notifies bound views without
        /// replacing the property.
        /// </summary>
        [DependencyProperty]
        public ObservableCollection<Model.Main.DataModel> MainData { get => GetPropertyValue<ObservableCollection<Model.Main.DataModel>>(); set => SetPropertyValue(value); }

        /// <summary>
        /// ログリスト
        /// </summary>
        [DependencyProperty]
        public List<LogOutputModel> Logs { get => GetPropertyValue<List<LogOutputModel>>(); set => SetPropertyValue(value); }

        /// <summary>
        /// Spelled as in the log viewer dialog's property of the same purpose, so bindings must use
        /// this exact name.
        /// </summary>
        [DependencyProperty]
        public bool IsExpsnderOpen { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }

        /// <summary>
        /// ウィンドウの下部に出その年注意喚起メッセージを出す
        /// </summary>
        [DependencyProperty]
        public string CautionText { get => GetPropertyValue<string>()!; set => SetPropertyValue(value); }
        /// <summary>
        /// 最素のデータを保存しないテストモード
        /// テストを有効にするかは、DBを使って操作すること
        /// </summary>
        [DependencyProperty]
        public bool IsTestMode { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }

    }
}
