/*
 * Thread helpers that store and return the SynchronizationContext of whichever thread calls
 * SetMainThread, turn on multicore JIT profiling in a per-product folder, poll a list of threads
 * until none is alive, and raise the calling thread's priority.
 */
using System.IO;
using System.Runtime;
using System.Threading;

namespace RalneNex.Util;
/// <summary>
/// スレッド処理関連のユーティリティクラス。
/// </summary>
public static class ThreadUtil
{
    static SynchronizationContext? _sync;
    /// <summary>
    /// メインスレッドの同期クラスをセットする。
    /// </summary>
    public static void SetMainThread()
    {
        // Must be called on the UI thread; on a thread with no context this stores null.
        _sync = SynchronizationContext.Current;
    }

    /// <summary>
    /// メインスレッドの同期クラスを取得する。
    /// </summary>
    public static SynchronizationContext? GetMainThread()
    {
        return _sync;
    }

    /// <summary>
    /// マルチコアJITを有効化をします。
    /// 本メソッドを使用するには、App.xaml.csのMainメソッドに使うための記述が必要です。
    /// </summary>
    public static void EnableMulticoreJit(string CompanyName, string ProductName)
    {
        string folderpath = Environment.GetFolderPath(
            Environment.SpecialFolder.LocalApplicationData);

        string jit_profile_folder = Path.Combine(folderpath, CompanyName, ProductName, "JitProfile");

        if (!Directory.Exists(jit_profile_folder))
        {
            Directory.CreateDirectory(jit_profile_folder);
        }
        // The root folder must already exist when StartProfile runs, which is why it is created
        // first; the profile data is kept there under the name profile.
        ProfileOptimization.SetProfileRoot(jit_profile_folder);
        ProfileOptimization.StartProfile("profile");
    }

    /// <summary>
    /// スレッドを全て待機します。
    /// 内部は別スレッドで待機を行っているため、「Async Await」予約後に呼びすように動作します。
    /// </summary>
    /// <param name="threads"></param>
    public static async Task WaitThreadCompletion(List<Thread> threads)
    {
        // Polling runs on a pool thread so the awaiting caller is not blocked.
        await Task.Run(() =>
        {
            // スレッドが多い場合は、Foreachを回す時間がかかるのでFor文を使う。
           
            bool isAllFinished = false;
            do
            {
                isAllFinished = true;
                // Each thread costs one 50 ms sleep per pass, so a pass over 10 threads takes
                // about 500 ms; an empty list ends after one pass with no sleep.
                for (int i = 0; i <= threads.Count - 1; i++)
                {
                    // ここでディレイをしないと、ダメ。無くすと重い。
                    Thread.Sleep(50); // アプリケーションへの負荷を避けるため。
                    if (threads[i].IsAlive)
                    {
                        isAllFinished = false;
                    }
                }
            } while (!isAllFinished);// すべてのスレッドがfalseになるまで繰り返す。

            return;
        });
    }

    /// <summary>
    /// このスレッドを優先度を上げて実行する。
    /// </summary>
    public static void GetHighPriority()
    {
        // Changes only the thread that calls this, and it stays raised until changed again.
        Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
    }
}
