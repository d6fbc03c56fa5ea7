using RalneNex.View.Trigger.Dialog;
using RalneNex.ViewModel;

namespace RalneNex.Controller;

/// <summary>
/// コントローラーの基底クラスです。ビューモデルが生成時に生成し、ViewModelにセットします。
/// </summary>
/// <typeparam name="TViewModel">対象のビューモデル</typeparam>
public abstract class AbstractController<TViewModel> where TViewModel : AbstractViewModel
{
    /// <summary>
    /// 対象のビューモデル
    /// </summary>
    public TViewModel ViewModel { get; set; } = null!;

    /// <summary>
    /// ビューにダイアログを表示させ、その結果を返します。
    /// </summary>
    /// <param name="dialog">表示するダイアログ</param>
    protected Task<bool> RaiseShowDaialogEvent(IDialog dialog)
    {
        return this.ViewModel.RaiseShowDialog(dialog);
    }

    /// <summary>
    /// ビューにウィンドウを閉じさせます。
    /// </summary>
    protected void RaiseCloseWindowEvent()
    {
        this.ViewModel.RaiseCloseWindow();
    }

    /// <summary>
    /// 指定した型のウィンドウを表示させ、閉じられるまで待機します。
    /// </summary>
    /// <param name="windowType">表示するウィンドウの型</param>
    protected void RaiseShowWindowEvent(Type windowType)
    {
        this.ViewModel.RaiseShowWindow(windowType);
    }
}
