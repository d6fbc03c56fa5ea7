/*
 * ICommand whose work is an async delegate. Execute starts that work without waiting, as WPF
 * bindings call it. ExecuteAsync returns the Task, so callers such as tests can await completion.
 * CanExecute uses the optional predicate and treats a missing one as always executable. Handlers
 * added to CanExecuteChanged are also hooked to CommandManager.RequerySuggested, so WPF re-queries
 * them.
 */
using System.Windows.Input;

namespace RalneNex.ViewModel;

/// <summary>
/// コントローラーのメソッドを実行するコマンドです。
/// </summary>
public class ControllerCommand : ICommand
{
    private readonly Func<object?, Task> _execute;
    private readonly Func<object?, bool>? _canExecute;
    private EventHandler? _canExecuteChanged;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="execute">実行する処理</param>
    /// <param name="canExecute">実行可否の判定。nullは常に実行可能</param>
    public ControllerCommand(Func<object?, Task> execute, Func<object?, bool>? canExecute)
    {
        _execute = execute;
        _canExecute = canExecute;
    }

    /// <summary>
    /// 実行可否が変わった。WPFの再確認（CommandManager.RequerySuggested）でも発生します。
    /// </summary>
    public event EventHandler? CanExecuteChanged
    {
        add
        {
            _canExecuteChanged += value;
            // Subscribing here lets WPF's own requery passes refresh button states without this
            // class raising anything.
            CommandManager.RequerySuggested += value;
        }
        remove
        {
            _canExecuteChanged -= value;
            CommandManager.RequerySuggested -= value;
        }
    }

    /// <summary>
    /// 実行可能かを判定します。
    /// </summary>
    public bool CanExecute(object? parameter)
    {
        return _canExecute == null || _canExecute(parameter);
    }

    /// <summary>
    /// 処理を実行します。完了は待機しません。
    /// </summary>
    public async void Execute(object? parameter)
    {
        // Being async void, an exception from the task is rethrown on the caller's synchronization
        // context rather than returned to the caller.
        await ExecuteAsync(parameter);
    }

    /// <summary>
    /// 処理を実行し、完了まで待機します。
    /// </summary>
    public Task ExecuteAsync(object? parameter)
    {
        return _execute(parameter);
    }
}
