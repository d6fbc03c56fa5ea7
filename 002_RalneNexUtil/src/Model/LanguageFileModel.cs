namespace RalneNex.Model;

/// <summary>
/// 言語ファイルの情報です。
/// </summary>
public class LanguageFileModel
{
    /// <summary>
    /// 表示する言語名
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// 言語ファイルのパス
    /// </summary>
    public string? FilePath { get; set; }
}
