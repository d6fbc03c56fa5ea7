/*
 * Base view model that, when built, uses reflection to find the class in its own assembly whose
 * direct base is AbstractController of this view model's type. It creates that controller and
 * hands it this view model through its ViewModel property. It then fills each writable ICommand
 * property named like a controller method with a ControllerCommand that calls that method.
 * Property values are kept in one dictionary keyed by name, and only properties marked
 * [DependencyProperty] raise PropertyChanged. The internal Raise methods turn dialog, window and
 * close requests into events that the view's triggers handle.
 */
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using RalneNex.Controller;
using RalneNex.Model.AttributeModel;
using RalneNex.Model.EventArg;
using RalneNex.Util;
using RalneNex.View.Trigger.Dialog;

namespace RalneNex.ViewModel;

/// <summary>
/// ビューモデルの基底クラスです。
/// 生成時にコントローラー（AbstractController&lt;このビューモデル&gt;の派生クラス）を生成し、
/// コントローラーの公開メソッドと同名のコマンドプロパティに、そのメソッドを実行するコマンドをセットします。
/// </summary>
public abstract class AbstractViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Backing store for the properties, keyed by the caller's member name; a name that was never
    /// set reads as default(T).
    /// </summary>
    private readonly Dictionary<string, object?> _values = new();

    /// <summary>
    /// [DependencyProperty]のプロパティが変更された
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// ダイアログの表示要求
    /// </summary>
    public event EventHandler<ShowDialogEventArgs>? ShowDialogEvent;

    /// <summary>
    /// ウィンドウのクローズ要求
    /// </summary>
    public event EventHandler? CloseWindowEvent;

    /// <summary>
    /// 指定した型のウィンドウの表示要求
    /// </summary>
    public event EventHandler<Type>? ShowWindowEvent;

    /// <summary>
    /// ロードコマンド。パラメータのウィンドウをWindowInstanceに保持します。
    /// </summary>
    public ICommand? LoadedCommand { get; set; }

    /// <summary>
    /// LoadedCommandで渡されたウィンドウ
    /// </summary>
    public object? WindowInstance { get; private set; }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    protected AbstractViewModel()
    {
        this.LoadedCommand = new ControllerCommand(a =>
        {
            this.WindowInstance = a;
            return Task.CompletedTask;
        }, null);

        // For a derived MainWindowViewModel this builds AbstractController<MainWindowViewModel>.
        // Because it is compared with BaseType, only a direct subclass of that closed type
        // matches.
        Type controllerBase = typeof(AbstractController<>).MakeGenericType(this.GetType());
        Type[] types;
        try
        {
            types = this.GetType().Assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            // ビューなど読み込めない型があっても、読み込めた型から探す。
            types = e.Types.OfType<Type>().ToArray();
        }

        // The first matching type is used. When none matches, the view model keeps only
        // LoadedCommand and its other command properties stay as they were.
        Type? controllerType = types.FirstOrDefault(t => controllerBase.Equals(t.BaseType));
        if (controllerType == null)
        {
            return;
        }

        object controller = Activator.CreateInstance(controllerType)!;
        ReflectionUtil.SetProperty(controller, "ViewModel", this);

        foreach (PropertyInfo property in this.GetType().GetProperties())
        {
            // The command property and the controller method are paired by exact name.
            // Type.GetMethod by name alone throws AmbiguousMatchException if the controller has
            // overloads of that name.
            MethodInfo? method = controllerType.GetMethod(property.Name);
            if (method == null || !property.CanWrite || property.PropertyType != typeof(ICommand))
            {
                continue;
            }

            // An optional method named after the command plus "CanExecute" becomes the predicate;
            // for example, Save pairs with SaveCanExecute.
            MethodInfo? canExecute = controllerType.GetMethod(property.Name + "CanExecute");
            // Each controller method gets the command parameter as its single argument. A result
            // that is not a Task, such as the null from a void method, becomes a completed task.
            // DoNotWrapExceptions lets the controller's own exception surface instead of
            // TargetInvocationException.
            property.SetValue(this, new ControllerCommand(
                a => method.Invoke(controller, BindingFlags.DoNotWrapExceptions, null, new[] { a }, null) as Task ?? Task.CompletedTask,
                canExecute == null ? null : a => (bool)canExecute.Invoke(controller, BindingFlags.DoNotWrapExceptions, null, new[] { a }, null)!));
        }
    }

    /// <summary>
    /// 呼び出し元のプロパティ名で保持している値を取得します。
    /// </summary>
    protected T? GetPropertyValue<T>([CallerMemberName] string name = "")
    {
        return this._values.TryGetValue(name, out object? value) ? (T?)value : default;
    }

    /// <summary>
    /// 呼び出し元のプロパティ名で値を保持します。[DependencyProperty]のプロパティは変更を通知します。
    /// </summary>
    protected void SetPropertyValue<T>(T value, [CallerMemberName] string name = "")
    {
        this._values[name] = value;
        // A name with no public property, or a property without the attribute, is stored silently
        // without notifying the view.
        if (this.GetType().GetProperty(name)?.GetCustomAttribute<DependencyPropertyAttribute>() != null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// コマンドの実行可否の再確認を促します。
    /// </summary>
    public void CommandExecuteCheck()
    {
        ReflectionUtil.CallCanExecuteEvent(this);
    }

    internal async Task<bool> RaiseShowDialog(IDialog dialog)
    {
        ShowDialogEventArgs args = new(dialog);
        // The returned bool is whatever the view-side handler puts into args.Result.
        this.ShowDialogEvent?.Invoke(this, args);
        return await args.Result;
    }

    internal void RaiseCloseWindow()
    {
        this.CloseWindowEvent?.Invoke(this, EventArgs.Empty);
    }

    internal void RaiseShowWindow(Type windowType)
    {
        this.ShowWindowEvent?.Invoke(this, windowType);
    }
}
