/*
 * Tracks a startup extraction run item by item: an observable collection of ExtractStatusModel
 * entries, an error flag and whether cancel was clicked. The cancel window is shown as a slider
 * with current and maximum values, and IsCancelTime tells whether that window is active.
 */
using ArchiverS.Model;
using RalneNex.Model.AttributeModel;
using RalneNex.ViewModel;
using System.Collections.ObjectModel;

namespace ArchiverS.ViewModel
{
    class StartUpExtractV2ViewModel : AbstractViewModel
    {
        /// <summary>
        /// No LoadedCommand is declared here; ContentRendered and the cancel command are the only
        /// command slots.
        /// </summary>
        public System.Windows.Input.ICommand ContentRenderedCommand { get; set; }
        public System.Windows.Input.ICommand CancellCommand { get; set; }

        /// <summary>
        /// 解凍処理でエラーが起きていないか
        /// </summary>
        public bool HasError { get; set; } = false;
        /// <summary>
        /// キャンセルボタンが押されているか
        /// </summary>
        public bool IsCancelClick { get; set; } = false;


        /// <summary>
        /// 子解凍のステータス
        /// </summary>
        [DependencyProperty]
        public ObservableCollection<ExtractStatusModel>? ExtractStatuses { get => GetPropertyValue<ObservableCollection<ExtractStatusModel>?>(); set => SetPropertyValue(value); }

        /// <summary>
        /// キャンセル時間が有効
        /// </summary>
        [DependencyProperty]
        public bool IsCancelTime { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        /// <summary>
        ///キャンセル可能時間のスライダーの現在値
        /// </summary>
        [DependencyProperty]
        public double CancelTimeValue { get => GetPropertyValue<double>(); set => SetPropertyValue(value); }

        /// <summary>
        /// キャンセル可能時間スライダーの最大値
        /// </summary>
        [DependencyProperty]
        public double CancelTimeMaxValue { get => GetPropertyValue<double>(); set => SetPropertyValue(value); }
    }
}
