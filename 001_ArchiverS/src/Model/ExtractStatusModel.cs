/*
 * Holds one archive's live state during start-up extraction and reports each property change to
 * bound views through PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ArchiverS.Model;

/// <summary>
/// 起動時解凍での、アーカイブ1つの状態
/// </summary>
public class ExtractStatusModel : INotifyPropertyChanged
{
    /// <summary>
    /// 解凍の状態
    /// </summary>
    public enum Status { Run, Sleep, Complete, OrverrideComplete, Alrt, Cancel }

    private string? _fileName;
    private Status _extractStatus;
    private double _progressValue;
    private bool _isWait;
    private int _waitCount;

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// アーカイブのパス
    /// </summary>
    public string? FileName { get => _fileName; set => Set(ref _fileName, value); }

    /// <summary>
    /// Starts as Run, the enum's first value, until a caller sets it.
    /// </summary>
    public Status ExtractStatus { get => _extractStatus; set => Set(ref _extractStatus, value); }

    public double ProgressValue { get => _progressValue; set => Set(ref _progressValue, value); }

    /// <summary>
    /// 他のプログラムが使用中で待機している
    /// </summary>
    public bool IsWait { get => _isWait; set => Set(ref _isWait, value); }

    /// <summary>
    /// 残りの待機回数
    /// </summary>
    public int WaitCount { get => _waitCount; set => Set(ref _waitCount, value); }

    /// <summary>
    /// Stores the value and raises PropertyChanged with the calling property's name, even when the
    /// new value equals the old one. The name comes from CallerMemberName, so call this only from a
    /// property setter.
    /// </summary>
    private void Set<T>(ref T field, T value, [CallerMemberName] string name = "")
    {
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
