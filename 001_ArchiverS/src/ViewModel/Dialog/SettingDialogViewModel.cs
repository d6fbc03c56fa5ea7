/*
 * Bindable state for the settings dialog: the list of available language files, the file path of
 * the one selected, and the cancel time value. It also has Loaded, OK and Cancel command slots.
 */
using ArchiverS.Model;
using RalneNex.Model;
using RalneNex.Model.AttributeModel;
using RalneNex.Util;
using RalneNex.ViewModel;
using System.Collections.Generic;

namespace ArchiverS.ViewModel.Dialog
{
    class SettingDialogViewModel : AbstractViewModel
    {
        /// <summary>
        /// Declared with new, so through this type it hides the inherited LoadedCommand, as in the
        /// other dialog view models.
        /// </summary>
        public new System.Windows.Input.ICommand LoadedCommand { get; set; }
        public System.Windows.Input.ICommand OkCommand { get; set; }
        public System.Windows.Input.ICommand CancelCommand { get; set; }

        public bool IsDialogClosed { get; set; } = false;

        [DependencyProperty]
        public List<LanguageFileModel>? Languages { get => GetPropertyValue<List<LanguageFileModel>>(); set => SetPropertyValue(value); }

        /// <summary>
        /// 言語リストで選択中のファイルパス
        /// </summary>
        [DependencyProperty]
        public string? SelectedLanguage { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }

        /// <summary>
        /// キャンセル可能時間
        /// </summary>
        [DependencyProperty]
        public int CancelTimeValue { get => GetPropertyValue<int>(); set => SetPropertyValue(value); }
    }//End Class
}
