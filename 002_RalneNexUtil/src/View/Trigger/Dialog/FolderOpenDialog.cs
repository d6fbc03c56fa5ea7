/*
 * Wraps the WPF folder picker behind IDialog. The constructor keeps the title and start folder.
 * ShowDialog shows the picker modally over the given window and records the chosen path.
 * GetSelectItems then returns that path as a one-item list, so it should be called only after
 * ShowDialog.
 */
using System.Windows;
using Microsoft.Win32;

namespace RalneNex.View.Trigger.Dialog;

/// <summary>
/// フォルダ選択ダイアログです。選択項目は選択されたフォルダのパスです。
/// </summary>
public class FolderOpenDialog : IDialog
{
    private readonly string _title;
    private readonly string? _folder;
    private string? _selected;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="folder">初期フォルダ</param>
    public FolderOpenDialog(string title, string? folder)
    {
        _title = title;
        _folder = folder;
    }

    /// <summary>
    /// 選択されたフォルダのパスを1件だけ持つリストを取得します。
    /// </summary>
    public List<T> GetSelectItems<T>()
    {
        // The path is boxed to object and then cast to T, so T must be string or a type a string
        // casts to, such as object; any other T throws InvalidCastException.
        return new List<T> { (T)(object)_selected! };
    }

    /// <summary>
    /// 指定したウィンドウの上にフォルダ選択ダイアログを表示します。フォルダが選ばれたらtrueです。
    /// </summary>
    public Task<bool> ShowDialog(Window form)
    {
        OpenFolderDialog dialog = new()
        {
            Title = _title,
            InitialDirectory = _folder,
        };
        // OpenFolderDialog.ShowDialog returns bool?, and comparing with true turns both null and
        // false into false.
        bool result = dialog.ShowDialog(form) == true;
        _selected = dialog.FolderName;
        return Task.FromResult(result);
    }
}
