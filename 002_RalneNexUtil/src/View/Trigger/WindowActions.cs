using System.Windows;
using Microsoft.Xaml.Behaviors;
using RalneNex.Model.EventArg;

namespace RalneNex.View.Trigger;

/// <summary>
/// ビューモデルのダイアログ表示要求を、このウィンドウの上に表示します。
/// </summary>
public class ShowDialogAction : TriggerAction<Window>
{
    protected override async void Invoke(object parameter)
    {
        await ((ShowDialogEventArgs)parameter).ShowDialog(this.AssociatedObject);
    }
}

/// <summary>
/// ビューモデルのクローズ要求で、このウィンドウを閉じます。
/// </summary>
public class CloseWindowAction : TriggerAction<Window>
{
    protected override void Invoke(object parameter)
    {
        this.AssociatedObject.Close();
    }
}

/// <summary>
/// ビューモデルのウィンドウ表示要求で、指定された型のウィンドウをモーダルで表示します。閉じられるまで戻りません。
/// </summary>
public class ShowWindowAction : TriggerAction<Window>
{
    protected override void Invoke(object parameter)
    {
        ((Window)Activator.CreateInstance((Type)parameter)!).ShowDialog();
    }
}
