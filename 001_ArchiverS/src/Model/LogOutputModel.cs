/*
 * One log entry as shown: its ID, severity, write time and message text.
 */
namespace ArchiverS.Model;

/// <summary>
/// 表示するログ
/// </summary>
public class LogOutputModel
{
    public string? ID { get; set; }
    public LogOutputConvModel.MessageLevel Level { get; set; }
    public DateTime WriteDate { get; set; }
    public string? Message { get; set; }
}
