using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace RalneNex.View.Trigger;

/// <summary>
/// ビューモデルのウィンドウ表示要求で、指定された型のウィンドウをモーダルで表示します。閉じられるまで戻りません。
/// </summary>
public class ShowWindowAction : TriggerAction<Window>
{
    /// <summary>
    /// 指定された型のウィンドウを作成し、モーダルで表示します。
    /// </summary>
    protected override void Invoke(object parameter)
    {
        ((Window)Activator.CreateInstance((Type)parameter)!).ShowDialog();
    }
}
