/*
 * Blocks Windows session end while work runs. SetMessage registers a reason text for the window
 * and hooks its message loop so WM_QUERYENDSESSION is refused. Release or Dispose removes the hook
 * and the reason. When the constructor gets anything other than a Window, both methods do nothing.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace RalneNex.Util;

/// <summary>
/// Windowsのセッション終了（シャットダウン、ログオフ）を止め、その理由をウィンドウに表示します。
/// </summary>
public sealed class ShutdownBlockUtil : IDisposable
{
    const int WM_QUERYENDSESSION = 0x0011;

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    static extern bool ShutdownBlockReasonCreate(IntPtr hWnd, string reason);

    [DllImport("user32.dll")]
    static extern bool ShutdownBlockReasonDestroy(IntPtr hWnd);

    private readonly Window? _window;
    private HwndSource? _source;
    private IntPtr _handle;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="window">理由を表示するウィンドウ</param>
    public ShutdownBlockUtil(object? window)
    {
        _window = window as Window;
    }

    /// <summary>
    /// セッション終了を止め、文を理由として表示します。
    /// </summary>
    /// <param name="text">理由</param>
    public void SetMessage(string text)
    {
        if (_window == null)
        {
            return;
        }

        // Runs synchronously on the window's dispatcher thread, so callers on worker threads can
        // use it. The window needs to have been shown so its handle exists. The hook is added only
        // once, but each call registers the reason again.
        _window.Dispatcher.Invoke(() =>
        {
            _handle = new WindowInteropHelper(_window).Handle;
            ShutdownBlockReasonCreate(_handle, text);
            if (_source == null)
            {
                _source = HwndSource.FromHwnd(_handle);
                _source.AddHook(Hook);
            }
        });
    }

    /// <summary>
    /// セッション終了の停止を解除します。
    /// </summary>
    public void Release()
    {
        if (_window == null || _source == null)
        {
            return;
        }

        _window.Dispatcher.Invoke(() =>
        {
            // ウィンドウが閉じた後は、フックも一緒に破棄されている。
            if (!_source.IsDisposed)
            {
                _source.RemoveHook(Hook);
            }
            ShutdownBlockReasonDestroy(_handle);
            // Clearing _source makes a second Release do nothing and lets a later SetMessage add
            // the hook again.
            _source = null;
        });
    }

    /// <summary>
    /// セッション終了の停止を解除します（Releaseと同じ）。
    /// </summary>
    public void Dispose()
    {
        Release();
    }

    static IntPtr Hook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        if (msg == WM_QUERYENDSESSION)
        {
            // FALSE を返してセッション終了を拒否する。
            handled = true;
        }
        return IntPtr.Zero;
    }
}
