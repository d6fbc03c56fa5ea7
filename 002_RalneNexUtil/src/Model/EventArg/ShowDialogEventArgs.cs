using System.Windows;
using RalneNex.View.Trigger.Dialog;

namespace RalneNex.Model.EventArg;

/// <summary>
/// ダイアログ表示イベントの引数です。ビューが表示した結果を、待機しているコントローラーへ返します。
/// </summary>
public class ShowDialogEventArgs : EventArgs
{
    private readonly TaskCompletionSource<bool> _result = new();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="dialog">表示するダイアログ</param>
    public ShowDialogEventArgs(IDialog dialog)
    {
        Dialog = dialog;
    }

    /// <summary>
    /// 表示するダイアログ
    /// </summary>
    public IDialog Dialog { get; }

    /// <summary>
    /// ダイアログの結果。SetResultで完了します。
    /// </summary>
    public Task<bool> Result => _result.Task;

    /// <summary>
    /// 指定したウィンドウの上にダイアログを表示し、結果を返します。
    /// </summary>
    /// <param name="form">親ウィンドウ</param>
    public async Task ShowDialog(Window form)
    {
        try
        {
            SetResult(await Dialog.ShowDialog(form));
        }
        catch (Exception e)
        {
            _result.TrySetException(e);
        }
    }

    /// <summary>
    /// ダイアログの結果を返します。
    /// </summary>
    /// <param name="result">ダイアログの結果</param>
    public void SetResult(bool result)
    {
        _result.TrySetResult(result);
    }
}
