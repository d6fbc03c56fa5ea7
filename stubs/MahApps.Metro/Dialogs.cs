// Stand-in for the MahApps.Metro package, which is not served here: only the members that ArchiverS
// uses, over plain WPF windows and message boxes. See README.md (Stand-ins).
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace MahApps.Metro.Controls.Dialogs;

public enum MetroDialogColorScheme { Theme, Accented, Inverted }

public enum MessageDialogStyle { Affirmative, AffirmativeAndNegative }

public enum MessageDialogResult { Negative, Affirmative }

/// <summary>
/// How a dialog is shown; the colour scheme and animations are not used here.
/// </summary>
public class MetroDialogSettings
{
    public bool AnimateShow { get; set; } = true;
    public bool AnimateHide { get; set; } = true;
    public string AffirmativeButtonText { get; set; } = "OK";
    public string NegativeButtonText { get; set; } = "Cancel";
    public MetroDialogColorScheme ColorScheme { get; set; } = MetroDialogColorScheme.Theme;
}

/// <summary>
/// Content shown as a dialog over a window.
/// </summary>
public class CustomDialog : ContentControl
{
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        "Title", typeof(string), typeof(CustomDialog));

    public string? Title
    {
        get => (string?)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
}

/// <summary>
/// Shows dialogs over a window.
/// </summary>
public static class DialogManager
{
    /// <summary>
    /// A message box over the window; its button texts are the system's.
    /// </summary>
    public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings? settings = null)
    {
        MessageBoxResult result = MessageBox.Show(window, message, title,
            style == MessageDialogStyle.Affirmative ? MessageBoxButton.OK : MessageBoxButton.YesNo);
        return Task.FromResult(result == MessageBoxResult.OK || result == MessageBoxResult.Yes
            ? MessageDialogResult.Affirmative : MessageDialogResult.Negative);
    }

    /// <summary>
    /// Hosts the dialog in a window owned by the given one, which takes no input until it closes.
    /// </summary>
    public static Task ShowMetroDialogAsync(this MetroWindow window, CustomDialog dialog, MetroDialogSettings? settings = null)
    {
        var host = new Window
        {
            Owner = window,
            Title = dialog.Title,
            Content = dialog,
            SizeToContent = SizeToContent.WidthAndHeight,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
        };
        window.IsEnabled = false;
        host.Closed += (s, e) => window.IsEnabled = true;
        host.Show();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Closes the window that hosts the dialog.
    /// </summary>
    public static Task HideMetroDialogAsync(this MetroWindow window, CustomDialog dialog, MetroDialogSettings? settings = null)
    {
        if (Window.GetWindow(dialog) is { } host && host != window)
        {
            host.Content = null;
            host.Close();
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Shows a small progress window owned by the given one, which takes no input until it closes.
    /// </summary>
    public static Task<ProgressDialogController> ShowProgressAsync(this MetroWindow window, string title, string message, bool isCancelable = false, MetroDialogSettings? settings = null)
    {
        return Task.FromResult(new ProgressDialogController(window, title, message, isCancelable));
    }
}

/// <summary>
/// Controls a progress window; every member may be called from any thread. The window closes
/// only through CloseAsync.
/// </summary>
public class ProgressDialogController
{
    private readonly Window _window;
    private readonly TextBlock _message = new() { Margin = new Thickness(0, 0, 0, 8) };
    private readonly ProgressBar _bar = new() { Height = 16, Width = 360 };
    private readonly Button _cancel = new() { Content = "Cancel", Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };

    private bool _closable;

    public event EventHandler? Closed;

    public bool IsCanceled { get; private set; }

    internal ProgressDialogController(Window owner, string title, string message, bool isCancelable)
    {
        _message.Text = message;
        _cancel.Visibility = isCancelable ? Visibility.Visible : Visibility.Collapsed;
        _cancel.Click += (s, e) => IsCanceled = true;
        var panel = new StackPanel { Margin = new Thickness(16) };
        panel.Children.Add(_message);
        panel.Children.Add(_bar);
        panel.Children.Add(_cancel);
        _window = new Window
        {
            Owner = owner,
            Title = title,
            Content = panel,
            SizeToContent = SizeToContent.WidthAndHeight,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ResizeMode = ResizeMode.NoResize,
        };
        _window.Closing += (s, e) => e.Cancel = !_closable;
        owner.IsEnabled = false;
        _window.Closed += (s, e) =>
        {
            owner.IsEnabled = true;
            Closed?.Invoke(this, EventArgs.Empty);
        };
        _window.Show();
    }

    public double Minimum
    {
        set => _bar.Dispatcher.Invoke(() => _bar.Minimum = value);
    }

    public double Maximum
    {
        set => _bar.Dispatcher.Invoke(() => _bar.Maximum = value);
    }

    public void SetIndeterminate() => _bar.Dispatcher.Invoke(() => _bar.IsIndeterminate = true);

    public void SetProgress(double value) => _bar.Dispatcher.Invoke(() =>
    {
        _bar.IsIndeterminate = false;
        _bar.Value = value;
    });

    public void SetMessage(string message) => _message.Dispatcher.Invoke(() => _message.Text = message);

    public void SetCancelable(bool value) => _cancel.Dispatcher.Invoke(() => _cancel.Visibility = value ? Visibility.Visible : Visibility.Collapsed);

    public Task CloseAsync()
    {
        _window.Dispatcher.Invoke(() =>
        {
            _closable = true;
            _window.Close();
        });
        return Task.CompletedTask;
    }
}
