// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package, which is not served here: only the members
// that ArchiverS and RalneNexUtil use. See README.md (Stand-ins).
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors;

/// <summary>
/// Holds the triggers attached to an element.
/// </summary>
public static class Interaction
{
    // Not registered as "Triggers": XAML would then read the property's unset value instead of calling
    // GetTriggers, and find no collection to add to.
    private static readonly DependencyProperty AttachedTriggersProperty = DependencyProperty.RegisterAttached(
        "AttachedTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

    /// <summary>
    /// The element's triggers, created on first use; XAML adds to it through property element syntax.
    /// </summary>
    public static TriggerCollection GetTriggers(DependencyObject obj)
    {
        if (obj.GetValue(AttachedTriggersProperty) is not TriggerCollection triggers)
        {
            triggers = new TriggerCollection(obj);
            // Stored as a dependency property value, so the element becomes the collection's
            // inheritance context and bindings inside it resolve against its DataContext.
            obj.SetValue(AttachedTriggersProperty, triggers);
        }
        return triggers;
    }
}

/// <summary>
/// The triggers of one element; each added trigger is attached to that element.
/// </summary>
public class TriggerCollection : FreezableCollection<TriggerBase>
{
    private readonly DependencyObject? _owner;

    public TriggerCollection()
    {
    }

    internal TriggerCollection(DependencyObject owner)
    {
        _owner = owner;
        ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
        {
            foreach (TriggerBase trigger in e.NewItems ?? Array.Empty<TriggerBase>())
            {
                trigger.Attach(_owner);
            }
        };
    }

    protected override Freezable CreateInstanceCore() => new TriggerCollection();
}

/// <summary>
/// Base of the triggers: runs its actions when it fires.
/// </summary>
[ContentProperty("Actions")]
public abstract class TriggerBase : Animatable
{
    private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly(
        "Actions", typeof(FreezableCollection<TriggerAction>), typeof(TriggerBase), new PropertyMetadata(null));

    protected TriggerBase()
    {
        SetValue(ActionsPropertyKey, new FreezableCollection<TriggerAction>());
    }

    public FreezableCollection<TriggerAction> Actions => (FreezableCollection<TriggerAction>)GetValue(ActionsPropertyKey.DependencyProperty);

    protected DependencyObject? AssociatedObject { get; private set; }

    internal virtual void Attach(DependencyObject obj)
    {
        AssociatedObject = obj;
        foreach (TriggerAction action in Actions)
        {
            action.Attach(obj);
        }
    }

    /// <summary>
    /// Invokes every action with the given parameter.
    /// </summary>
    protected void InvokeActions(object? parameter)
    {
        foreach (TriggerAction action in Actions)
        {
            action.CallInvoke(parameter);
        }
    }

    protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType())!;
}

/// <summary>
/// Fires when the event EventName of SourceObject (the element itself when SourceObject is not set)
/// is raised; the event's arguments are the actions' parameter.
/// </summary>
public class EventTrigger : TriggerBase
{
    public static readonly DependencyProperty SourceObjectProperty = DependencyProperty.Register(
        "SourceObject", typeof(object), typeof(EventTrigger), new PropertyMetadata(null, (d, e) => ((EventTrigger)d).Hook(e.OldValue, e.NewValue)));

    private static readonly MethodInfo OnEventMethod = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic)!;

    private Delegate? _handler;

    public string? EventName { get; set; }

    public object? SourceObject
    {
        get => GetValue(SourceObjectProperty);
        set => SetValue(SourceObjectProperty, value);
    }

    internal override void Attach(DependencyObject obj)
    {
        base.Attach(obj);
        Hook(null, ReadLocalValue(SourceObjectProperty) == DependencyProperty.UnsetValue ? obj : SourceObject);
    }

    private void Hook(object? oldSource, object? newSource)
    {
        if (oldSource?.GetType().GetEvent(EventName ?? string.Empty) is { } oldEvent && _handler != null)
        {
            oldEvent.RemoveEventHandler(oldSource, _handler);
            _handler = null;
        }
        if (AssociatedObject != null && newSource?.GetType().GetEvent(EventName ?? string.Empty) is { } newEvent)
        {
            _handler = Delegate.CreateDelegate(newEvent.EventHandlerType!, this, OnEventMethod);
            newEvent.AddEventHandler(newSource, _handler);
        }
    }

    private void OnEvent(object? sender, object? e) => InvokeActions(e);
}
