using System.Windows;
using MahApps.Metro.Controls;
using ArchiverS.ViewModel;

namespace ArchiverS.View;

/// <summary>
/// エラー通知のビュー定義
/// </summary>
public partial class ErrorNotify : MetroWindow
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ErrorNotify()
    {
        // Builds the window from its XAML; this constructor sets no view model or other state.
        InitializeComponent();
    }
}
