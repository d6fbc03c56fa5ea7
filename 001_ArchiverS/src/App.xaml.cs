/*
 * Starts the app in a fixed order: the executing assembly's company and product names initialize
 * the settings store, which must happen before GetInstance reads the loaded SettingModel. Then the
 * database is set up and the saved language is loaded. An exception left unhandled on the UI
 * thread is shown in a modal ErrorNotify window and ends the process. Finally the tray window
 * becomes MainWindow.
 */
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using ArchiverS.Model;
using ArchiverS.Util;
using ArchiverS.View;
using ArchiverS.ViewModel;
using RalneNex.Util;

namespace ArchiverS;

/// <summary>
/// アプリケーションの開始
/// </summary>
public partial class App : Application
{
    /// <summary>
    /// 設定、データベース、言語を準備し、タスクトレイのウィンドウを表示する。それが閉じるとアプリケーションが終了する。
    /// </summary>
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        // DataBaseUtilと同じく、このアセンブリの会社名と製品名を使う
        FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        SettingUtil<SettingModel>.InitialSetting(info.CompanyName!, info.ProductName!);

        // 設定フォルダを作成してから、データベースを配置する
        SettingModel setting = SettingUtil<SettingModel>.GetInstance()!.Setting!;
        DataBaseUtil.SetupDataBase();
        XmlMessageUtil.LoadLanguage(setting.Language);

        // UIスレッドのエラーはエラー通知に表示する（閉じるとアプリケーションが終了する）
        this.DispatcherUnhandledException += (s, args) =>
        {
            // Marking the exception handled keeps WPF from ending the app at once, so the error
            // window can show before Environment.Exit runs.
            args.Handled = true;
            ErrorNotify window = new ErrorNotify();
            ((ErrorNotifyViewModel)window.DataContext).OriginalMessage = args.Exception.ToString();
            window.ShowDialog();
            // どの閉じ方でも、ErrorNotifyController.CloseCommandと同じ終了コードで終了する
            Environment.Exit(-1);
        };

        this.MainWindow = new TaskTrayIcon();
        this.MainWindow.Show();
    }
}
