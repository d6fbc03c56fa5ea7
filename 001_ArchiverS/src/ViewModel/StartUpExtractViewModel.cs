/*
 * Holds the progress value and a content-rendered command slot for the simpler startup extraction
 * view.
 */
using RalneNex.Model.AttributeModel;
using RalneNex.ViewModel;

namespace ArchiverS.ViewModel
{
    internal class StartUpExtractViewModel : AbstractViewModel
    {
        public System.Windows.Input.ICommand? ContentRenderedCommand { get; set; }

        [DependencyProperty]
        public double ProgressValue { get => GetPropertyValue<double>(); set => SetPropertyValue(value); }
    }
}
