/*
 * Places the Logs.db database in the per-user local application data folder, under a subfolder
 * built from the executing assembly's company and product names. GetFilePath derives that target
 * path from the assembly's file version info. SetupDataBase copies the Logs.db that sits next to
 * the assembly into the target path, creating the folder first, but only when no file is there
 * yet. Later runs find the file and leave it unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace ArchiverS.Util
{
    /// <summary>
    /// データベースを操作するユーティリティ
    /// </summary>
    static public class DataBaseUtil
    {
        //データベースファイル
        private const string DB_FILE = "Logs.db";

        /// <summary>
        /// バージョン情報を返す
        /// </summary>
        /// <returns>失敗時はnullを返す</returns>
        private static FileVersionInfo? GetVersionInfo()
        {
            var assembly = Assembly.GetExecutingAssembly();
            if (assembly != null)
            {
                var location = assembly.Location;

                // The version info is read from the assembly file on disk, so CompanyName and
                // ProductName come from its version resource.
                return FileVersionInfo.GetVersionInfo(location);
            }
            return null;
        }

        /// <summary>
        /// 現在のデータベースファイルのファイルパス
        /// </summary>
        /// <returns>nullは取得失敗</returns>
        public static string? GetFilePath()
        {
            var info = GetVersionInfo();
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            // For example, a LocalApplicationData folder plus company "Company" and product
            // "Product" gives LocalApplicationData\Company\Product\Logs.db; if either name is
            // missing the result is null.
            return info != null && info.CompanyName != null && info.ProductName != null ? Path.Combine(new string[] { folder, info.CompanyName, info.ProductName, DB_FILE }) : null;
        }

        /// <summary>
        /// 適切なデータベースのファイルパスに配置する
        /// </summary>
        public static void SetupDataBase()
        {
            var path = GetFilePath();

            // File.Exists returns false for a null path, so a null result still enters this
            // branch, and the null check below then skips the copy.
            if (!File.Exists(path))
            {
                var thisFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // On a first run the per-user folder does not exist yet, so it is made first.
                if(thisFolder != null && path != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                    // File.Copy is called without overwrite, which is safe to use because this
                    // point is only reached when the target is absent.
                    File.Copy(Path.Combine(thisFolder, DB_FILE), path);
                }
            }
        }
    }//End Class
}
