/*
 * Shows a one-button message box in a MetroWindow and completes once the user dismisses it. The
 * title, the OK button text and the color scheme follow a message level. The title and button
 * strings come from XmlMessageUtil resource lookups.
 */
using RalneNex.Util;
using RalneNex.View.Trigger.Dialog;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace ArchiverS.View.Trigger
{
    internal class MetroOkDialog : IDialog
    {
        /// <summary>
        /// Caution selects the inverted color scheme and the caution title; every other level is
        /// handled as Info.
        /// </summary>
        public enum Level { Info, Caution }
        private readonly string _text;
        private readonly Level _msgLevel;
        public MetroOkDialog(string Text, Level MessageLevel)
        {
            this._text = Text;
            this._msgLevel = MessageLevel;
        }
        public List<T> GetSelectItems<T>()
        {
            throw new NotSupportedException();
        }

        public async Task<bool> ShowDialog(Window form)
        {
            // form must be a MetroWindow, otherwise the cast throws.
            var metro = (MetroWindow)form;
            string title;
            MetroDialogColorScheme scheme;
            switch (_msgLevel)
            {
                case Level.Caution:
                    scheme = MetroDialogColorScheme.Inverted;
                    title = XmlMessageUtil.GetMessageAsAid(AppResource.DialogCaution);
                    break;
                default:
                    scheme = MetroDialogColorScheme.Theme;
                    title = XmlMessageUtil.GetMessageAsAid(AppResource.DialogInfo);
                    break;
            }
            MetroDialogSettings setting = new()
            {
                AffirmativeButtonText = XmlMessageUtil.GetMessageAsAid(AppResource.DialogOkButton),
                ColorScheme = scheme,
            };
            // The Affirmative style shows only the OK button, so the result is ignored and true is
            // always returned.
            await DialogManager.ShowMessageAsync(metro, title, this._text, MessageDialogStyle.Affirmative, setting);
            return true;
        }
    }
}
