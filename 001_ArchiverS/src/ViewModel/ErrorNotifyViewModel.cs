/*
 * View model holding render and close commands plus error trace and message text for binding.
 */
using RalneNex.Model.AttributeModel;
using RalneNex.ViewModel;
using System.Windows.Input;

namespace ArchiverS.ViewModel;

internal class ErrorNotifyViewModel : AbstractViewModel
{
    public ICommand? ContentRenderedCommand { get; set; }
    public ICommand? CloseCommand { get; set; }

    [DependencyProperty]
    public string? ErrorTrace { get => this.GetPropertyValue<string>(); set => this.SetPropertyValue(value); }

    /// <summary>
    /// A plain auto-property, unlike ErrorTrace.
    /// </summary>
    public string? OriginalMessage { get; set; }
}
