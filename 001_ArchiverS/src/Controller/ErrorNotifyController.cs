/*
 * Shows the original message as the error trace after rendering; closing the window also ends the
 * process with exit code -1.
 */
using ArchiverS.ViewModel;
using RalneNex.Controller;
using RalneNex.Util;

namespace ArchiverS.Controller;
internal class ErrorNotifyController : AbstractController<ErrorNotifyViewModel> {
	public void ContentRenderedCommand(object? a) {
		if (this.ViewModel.OriginalMessage != null) {
			this.ViewModel.ErrorTrace = this.ViewModel.OriginalMessage;
		}
	}
	public void CloseCommand(object? a) {
		this.RaiseCloseWindowEvent();
		Environment.Exit(-1);
	}
}
