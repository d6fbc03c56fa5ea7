/*
 * View model that exposes a settable ContentRenderedCommand and a ProgressValue stored through
 * AbstractViewModel's property helpers.
 */
using RalneNex.ViewModel;
using RalneNex.View.Trigger.Dialog;
using RalneNex.Model.AttributeModel;
using System.Windows.Input;
using Microsoft.EntityFrameworkCore;
using ArchiverS.Model;
using System.Windows;

namespace ArchiverS.ViewModel;

internal class EndCompressViewModel : AbstractViewModel
{
    public ICommand? ContentRenderedCommand { get; set; }

    #region プロパティ

    /// <summary>
    /// Reads and writes go through GetPropertyValue and SetPropertyValue rather than a backing
    /// field.
    /// </summary>
    [DependencyProperty]
    public double ProgressValue { get => this.GetPropertyValue<double>(); set => this.SetPropertyValue(value); }

    #endregion

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public EndCompressViewModel()
    {
    }
}
