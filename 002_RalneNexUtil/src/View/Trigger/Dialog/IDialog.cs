using System.Windows;

namespace RalneNex.View.Trigger.Dialog;

/// <summary>
/// コントローラーがビューに表示させるダイアログです。
/// </summary>
public interface IDialog
{
    /// <summary>
    /// ダイアログで選択された項目を取得します。
    /// </summary>
    List<T> GetSelectItems<T>();

    /// <summary>
    /// 指定したウィンドウの上にダイアログを表示します。
    /// </summary>
    /// <param name="form">親ウィンドウ</param>
    /// <returns>ダイアログの結果</returns>
    Task<bool> ShowDialog(Window form);
}
