/*
 * Asks a yes/no question in a MetroWindow message box and returns true only when the user picks
 * Yes. The title, both button texts and the color scheme follow the message level. The strings are
 * looked up through XmlMessageUtil.
 */
using RalneNex.Util;
using RalneNex.View.Trigger.Dialog;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace ArchiverS.View.Trigger;

internal class MetroYesNoDialog : IDialog
{
    /// <summary>
    /// Question uses the accented scheme and the question title; any other level falls back to Info
    /// with the theme scheme.
    /// </summary>
    public enum Level { Info, Question }
    private readonly string _text;
    private readonly Level _msgLevel;
    public MetroYesNoDialog(string Text, Level MessageLevel)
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
        // form must be a MetroWindow, or the cast throws.
        var metro = (MetroWindow)form;
        string title;
        MetroDialogColorScheme scheme;
        switch (_msgLevel)
        {
            case Level.Question:
                scheme = MetroDialogColorScheme.Accented;
                title = XmlMessageUtil.GetMessageAsAid(AppResource.DialogQuestion);
                break;
            default:
                scheme = MetroDialogColorScheme.Theme;
                title = XmlMessageUtil.GetMessageAsAid(AppResource.DialogInfo);
                break;
        }
        MetroDialogSettings setting = new()
        {
            AffirmativeButtonText = XmlMessageUtil.GetMessageAsAid(AppResource.DialogYesNoButtonYes),
            NegativeButtonText = XmlMessageUtil.GetMessageAsAid(AppResource.DialogYesNoButtonNo),
            ColorScheme = scheme,
        };
        var result = await DialogManager.ShowMessageAsync(metro, title, this._text, MessageDialogStyle.AffirmativeAndNegative, setting);
        // Any result other than Affirmative, including the No button, yields false.
        if (result == MessageDialogResult.Affirmative)
            return true;
        else
            return false;
    }
}
