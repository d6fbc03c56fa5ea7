/*
 * Wraps the WPF SaveFileDialog as an IDialog. ShowDialog builds a filter from the extensions,
 * shows the dialog modally over the given window and keeps the chosen path for GetSelectItems.
 */
using System.Windows;
using Microsoft.Win32;

namespace RalneNex.View.Trigger.Dialog;

/// <summary>
/// ファイル保存ダイアログです。選択項目は選択されたファイルのパスです。
/// </summary>
public class FileSaveDialog : IDialog
{
    private readonly string _title;
    private readonly string _fileType;
    private readonly string[] _extensions;
    private readonly string? _folder;
    private string? _selected;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="fileType">ファイルの種類の表示名</param>
    /// <param name="extensions">拡張子（例：".zip"）</param>
    /// <param name="folder">初期フォルダ</param>
    public FileSaveDialog(string title, string fileType, string[] extensions, string? folder)
    {
        _title = title;
        _fileType = fileType;
        _extensions = extensions;
        _folder = folder;
    }

    /// <summary>
    /// 選択されたファイルのパスを1件だけ持つリストを取得します。
    /// </summary>
    public List<T> GetSelectItems<T>()
    {
        // T must be string, because the cast through object throws InvalidCastException otherwise.
        return new List<T> { (T)(object)_selected! };
    }

    /// <summary>
    /// 指定したウィンドウの上にファイル保存ダイアログを表示します。保存が選ばれたらtrueです。
    /// </summary>
    public Task<bool> ShowDialog(Window form)
    {
        // Example: extensions .zip and .7z with file type Archive give the filter
        // Archive|*.zip;*.7z.
        string patterns = string.Join(";", _extensions.Select(e => "*" + e));
        SaveFileDialog dialog = new()
        {
            Title = _title,
            Filter = _fileType + "|" + patterns,
            InitialDirectory = _folder,
        };
        // A null result counts as false, and the path below is stored either way.
        bool result = dialog.ShowDialog(form) == true;
        _selected = dialog.FileName;
        return Task.FromResult(result);
    }
}
