/*
 * Trigger action that takes the ShowDialogEventArgs a view model raised and has it show its dialog
 * over the window the action is attached to.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;
using RalneNex.Model.EventArg;

namespace RalneNex.View.Trigger;

/// <summary>
/// ビューモデルのダイアログ表示要求を、このウィンドウの上に表示します。
/// </summary>
public class ShowDialogAction : TriggerAction<Window>
{
    /// <summary>
    /// 要求のダイアログをこのウィンドウの上に表示します。
    /// </summary>
    protected override async void Invoke(object parameter)
    {
        await ((ShowDialogEventArgs)parameter).ShowDialog(this.AssociatedObject);
    }
}
