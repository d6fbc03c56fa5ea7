namespace ArchiverS.Model.EventArg;

/// <summary>
/// 解凍・圧縮の進捗イベントの引数
/// </summary>
public class ArchiveProcessEventArgs : EventArgs
{
    /// <summary>
    /// 処理中のアーカイブ（一括処理の終了はnull）
    /// </summary>
    public string? ArchivePath { get; set; }

    /// <summary>
    /// 処理中のファイル
    /// </summary>
    public string? CurrentPath { get; set; }

    /// <summary>
    /// 進捗率（0～100）
    /// </summary>
    public int Percent { get; set; }

    /// <summary>
    /// 今なら中断しても途中のファイルが残らない
    /// </summary>
    public bool CanCancel { get; set; }

    /// <summary>
    /// 受け取った側がtrueにすると中断する（CanCancelの間のみ）
    /// </summary>
    public bool Cancel { get; set; }

    public bool IsFinish { get; set; }

    /// <summary>
    /// アーカイブが他のプログラムで使用中で待機している
    /// </summary>
    public bool IsWait { get; set; }

    /// <summary>
    /// 残りの待機回数
    /// </summary>
    public int WaitCount { get; set; }

    public bool HasError { get; set; }
}
