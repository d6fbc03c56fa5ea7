/*
 * Reads AutoEndTasks under the current user's Control Panel\Desktop key and returns true only when
 * its value is the string "1". A missing key or value gives false, and so does any non-Windows
 * system.
 */
using Microsoft.Win32;

namespace ArchiverS.Util
{
    /// <summary>
    /// Windowsの設定の確認
    /// </summary>
    static class RegistryCheck
    {
        /// <summary>
        /// Windowsが終了時にプログラムの終了を待たない設定（AutoEndTasks）ならtrueを返します。
        /// このとき終了時の圧縮を守るシャットダウンの停止が効かないため、圧縮は行いません。
        /// </summary>
        /// <returns>NGの設定ならtrue、レジストリが無い場合はfalse</returns>
        public static bool CheckNgRegistry()
        {
            if (!OperatingSystem.IsWindows())
            {
                return false;
            }

            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop");
            return "1".Equals(key?.GetValue("AutoEndTasks"));
        }
    }
}
