/*
 * Trigger action that closes the Window it is attached to whenever its trigger fires.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace RalneNex.View.Trigger;

/// <summary>
/// ビューモデルのクローズ要求で、このウィンドウを閉じます。
/// </summary>
public class CloseWindowAction : TriggerAction<Window>
{
    /// <summary>
    /// このウィンドウを閉じます。
    /// </summary>
    protected override void Invoke(object parameter)
    {
        this.AssociatedObject.Close();
    }
}
