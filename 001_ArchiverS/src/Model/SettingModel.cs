using System.Collections.ObjectModel;

namespace ArchiverS.Model;

/// <summary>
/// 設定ファイルに保存する設定
/// </summary>
public class SettingModel
{
    /// <summary>
    /// アーカイブとフォルダのリスト
    /// </summary>
    public ObservableCollection<Main.DataModel> MainData { get; set; } = new();

    /// <summary>
    /// メイン画面のガイドを開いているか（未保存はnull）
    /// </summary>
    public bool? IsMainGuideOpen { get; set; }

    /// <summary>
    /// ログ画面のガイドを開いているか（未保存はnull）
    /// </summary>
    public bool? IsLogGuideOpen { get; set; }

    /// <summary>
    /// 言語ファイルのパス
    /// </summary>
    public string? Language { get; set; }

    /// <summary>
    /// 起動時解凍のキャンセル可能時間（秒）
    /// </summary>
    public int? CancelTimeValue { get; set; }
}
