using System.Windows;
using ArchiverS.ViewModel;
using MahApps.Metro.Controls;

namespace ArchiverS.View;

public partial class StartUpExtract : MetroWindow
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public StartUpExtract() => InitializeComponent();

}
