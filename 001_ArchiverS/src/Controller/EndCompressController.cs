/*
 * Runs the final multi-archive compression once the window has rendered, mirroring progress into
 * the view model and into the shutdown-block message, then closes the window. Nothing happens when
 * the saved MainData is null.
 */
using ArchiverS.Model;
using ArchiverS.Model.EventArg;
using ArchiverS.Util;
using ArchiverS.ViewModel;
using RalneNex.Controller;
using RalneNex.Util;
using System.Threading.Tasks;

namespace ArchiverS.Controller;
internal class EndCompressController : AbstractController<EndCompressViewModel> {
	public async Task ContentRenderedCommand(object? a) {
		var datas = SettingUtil<SettingModel>.GetInstance().Setting.MainData;
		if (datas != null) {
			MultiCompressUtil compressUtil = new MultiCompressUtil(datas);
			using ShutdownBlockUtil block = new ShutdownBlockUtil(this.ViewModel.WindowInstance);
			block.SetMessage(XmlMessageUtil.GetMessageAsAid(AppResource.EndCompressProgress));
			// Last shown percent; events at or below it are dropped, so progress never moves
			// backward and repeated values cause no redraw.
			double beforeValue = 0;
			bool localHasError = false;
			compressUtil.CompressProcess += (object? s, ArchiveProcessEventArgs args) => {
				// Error events carry Percent 0, so the error is noted before the percent check.
				if (args.HasError) {
					localHasError = true;
				}
				if (args.Percent > beforeValue) {
					this.ViewModel.ProgressValue = args.Percent;
					string format = AppResource.EndCompressProgressPercent;
					// Once any error has been seen, every later update uses the error format.
					if (localHasError) {
						format = AppResource.EndCompressProgressHasError;
					}
					block.SetMessage(XmlMessageUtil.GetMessageAsAid(format, args.Percent.ToString()));
					beforeValue = args.Percent;
				}

			};
			await compressUtil.MultiCompress(true);

			this.RaiseCloseWindowEvent();
			block.Release();
		}
	}
}
