// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package, which is not served here: only the members
// that ArchiverS and RalneNexUtil use. See README.md (Stand-ins).
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors;

/// <summary>
/// An action that a trigger runs.
/// </summary>
public abstract class TriggerAction : Animatable
{
    internal DependencyObject? Associated { get; private set; }

    internal void Attach(DependencyObject obj) => Associated = obj;

    internal void CallInvoke(object? parameter) => Invoke(parameter!);

    protected abstract void Invoke(object parameter);

    protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType())!;
}

/// <summary>
/// An action bound to an element of type T.
/// </summary>
public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
{
    protected T AssociatedObject => (T)Associated!;
}

/// <summary>
/// Runs a command, with CommandParameter, or the event's arguments when PassEventArgsToCommand is set.
/// </summary>
public sealed class InvokeCommandAction : TriggerAction<DependencyObject>
{
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
        "Command", typeof(ICommand), typeof(InvokeCommandAction));

    public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
        "CommandParameter", typeof(object), typeof(InvokeCommandAction));

    public ICommand? Command
    {
        get => (ICommand?)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object? CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public bool PassEventArgsToCommand { get; set; }

    protected override void Invoke(object parameter)
    {
        object? value = PassEventArgsToCommand ? parameter : CommandParameter;
        if (Command != null && Command.CanExecute(value))
        {
            Command.Execute(value);
        }
    }
}
