/*
 * Loads the available languages and the stored settings into the settings dialog, and writes them
 * back on OK. The language choices are the values of the dictionary returned by XmlMessageUtil.
 * The stored language and cancel time are copied into the view model only when present. OK writes
 * both into the shared SettingModel and calls SaveSetting before closing, while Cancel closes
 * without touching the settings.
 */
using System.Collections.Generic;

using RalneNex.Model;
using RalneNex.Util;

using ArchiverS.Model;
using ArchiverS.ViewModel.Dialog;

namespace ArchiverS.Controller.Dialog
{
    internal class SettingDialogController : RalneNex.Controller.AbstractController<SettingDialogViewModel>
    {
        public void LoadedCommand(object a)
        {
            Dictionary<string, LanguageFileModel> languages = XmlMessageUtil.GetLanguages();

            this.ViewModel.Languages = new List<LanguageFileModel>(languages.Values);

            SettingModel model = RalneNex.Util.SettingUtil<SettingModel>.GetInstance().Setting;

            if (model != null)
            {
                if (model.Language != null)
                {
                    this.ViewModel.SelectedLanguage = model.Language;
                }

                // A cancel time with no value leaves the view model's default in place.
                if (model.CancelTimeValue .HasValue == true)
                {
                    this.ViewModel.CancelTimeValue = model.CancelTimeValue.Value;
                }
            }
        }

        public void OkCommand(object a)
        {

            SettingModel model = RalneNex.Util.SettingUtil<SettingModel>.GetInstance().Setting;

            model.Language = this.ViewModel.SelectedLanguage;
            model.CancelTimeValue =  this.ViewModel.CancelTimeValue;

            RalneNex.Util.SettingUtil<SettingModel>.GetInstance().SaveSetting();

            this.ViewModel.IsDialogClosed = true;
        }

        public void CancelCommand(object a)
        {
            this.ViewModel.IsDialogClosed = true;
        }
    }
}
