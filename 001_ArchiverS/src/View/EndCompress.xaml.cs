using System.Windows;
using ArchiverS.ViewModel;
using MahApps.Metro.Controls;

namespace ArchiverS.View;

public partial class EndCompress : MetroWindow
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public EndCompress() => InitializeComponent();
}
