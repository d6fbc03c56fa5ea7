using System.Windows;
using ArchiverS.ViewModel;
using MahApps.Metro.Controls;

namespace ArchiverS.View;

public partial class StartUpExtractV2 : MetroWindow
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public StartUpExtractV2() => InitializeComponent();
}
