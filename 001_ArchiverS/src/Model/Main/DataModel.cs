/*
 * One list row that pairs an archive with its extraction folder and holds the start-up extract,
 * end compress and end delete flags. Each setter raises PropertyChanged so bound views refresh.
 * The extract and compress utilities find rows by ArchivePath. StartExtractStatus is marked
 * XmlIgnore, so XmlSerializer skips it and the value lives only for the current run.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace ArchiverS.Model.Main;

/// <summary>
/// リストの1行：アーカイブと、その解凍先フォルダ
/// </summary>
public class DataModel : INotifyPropertyChanged
{
    private string _archivePath = string.Empty;
    private string _extractPath = string.Empty;
    private bool _startExtract;
    private bool _endCompress;
    private bool _endDelete;
    /// <summary>
    /// Null until a start-up extraction result is set for this row in this run.
    /// </summary>
    private ExtractStatusModel.Status? _startExtractStatus;

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// アーカイブのパス
    /// </summary>
    public string ArchivePath { get => _archivePath; set => Set(ref _archivePath, value); }

    /// <summary>
    /// 解凍先フォルダのパス
    /// </summary>
    public string ExtractPath { get => _extractPath; set => Set(ref _extractPath, value); }

    /// <summary>
    /// 起動時に解凍する
    /// </summary>
    public bool StartExtract { get => _startExtract; set => Set(ref _startExtract, value); }

    /// <summary>
    /// 終了時に圧縮する
    /// </summary>
    public bool EndCompress { get => _endCompress; set => Set(ref _endCompress, value); }

    /// <summary>
    /// 終了時の圧縮後にフォルダを削除する
    /// </summary>
    public bool EndDelete { get => _endDelete; set => Set(ref _endDelete, value); }

    /// <summary>
    /// 今回の起動での解凍結果（設定ファイルには保存しない）
    /// </summary>
    [XmlIgnore]
    public ExtractStatusModel.Status? StartExtractStatus { get => _startExtractStatus; set => Set(ref _startExtractStatus, value); }

    /// <summary>
    /// Raises PropertyChanged on every assignment, whether or not the value changed, using the
    /// calling property's name.
    /// </summary>
    private void Set<T>(ref T field, T value, [CallerMemberName] string name = "")
    {
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
