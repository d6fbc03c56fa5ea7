/*
 * Maps a numeric log code to its severity level and the AppResource message it displays.
 */
namespace ArchiverS.Model;

/// <summary>
/// ログコードの重要度とメッセージ
/// </summary>
public class LogOutputConvModel
{
    public enum MessageLevel { Info, Warn, Error }

    public int Code { get; set; }
    public MessageLevel Level { get; set; }

    /// <summary>
    /// メッセージ（AppResourceの文）
    /// </summary>
    public string MessageId { get; set; } = string.Empty;
}
