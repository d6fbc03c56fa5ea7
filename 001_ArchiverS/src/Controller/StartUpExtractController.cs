/*
 * Extracts every saved row at startup without user input. It reads MainData from settings, runs a
 * multi-extract over it while mirroring progress into the view model, and then closes the window
 * whether or not there was data.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ArchiverS.Model;
using ArchiverS.Model.EventArg;
using ArchiverS.Model.Main;
using RalneNex.Controller;
using RalneNex.Util;


namespace ArchiverS.Controller
{
    class StartUpExtractController : AbstractController<ViewModel.StartUpExtractViewModel>
    {
        /// <summary>
        /// ContentRenderedCommand
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public async Task ContentRenderedCommand(object a)
        {
            ObservableCollection<DataModel> originalModel = RalneNex.Util.SettingUtil<SettingModel>.GetInstance().Setting.MainData;

            if(originalModel != null)
            {
                Util.MultiExtractUtil multiExtractUtil = new Util.MultiExtractUtil(originalModel);

                double beforeValue = 0;
                
                multiExtractUtil.ExtractProcess += (s,args) =>
                {
                    // Pushes progress to the view only on a change; any change, up or down,
                    // updates ProgressValue.
                    if(args.Percent != beforeValue)
                    {
                        base.ViewModel.ProgressValue = args.Percent;

                        beforeValue = args.Percent;
                    }
                };
                
                await multiExtractUtil.MultiExtract();
            }

            base.RaiseCloseWindowEvent();
        }
    }
}
