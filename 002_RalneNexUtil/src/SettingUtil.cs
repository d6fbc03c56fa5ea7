/*
 * Keeps one settings object of type T1 for each closed generic type, loaded from or saved as UTF-8
 * XML at Company\Product\Setting\data.xml under the local application data folder. InitialSetting
 * has to run before the first GetInstance. That call creates the folder, reads the file if it
 * exists or else builds a default T1, and records which case happened. SaveSetting later writes
 * the same object back to that path.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace RalneNex.Util;
/// <summary>
/// XMLを使ったセッティング管理クラスです。
/// 読み込むXMLのデータによって例外を生成する可能性があります。
/// </summary>
/// <typeparam name="T1">XMLデータとして読み込む、またはシリアライズする、データ。</typeparam>
public class SettingUtil<T1>
{
    const string SETTING_FOLDER = "Setting";
    const string SETTING_FILE = "data.xml";

    /// <summary>
    /// Static, so every instance for the same T1 shares this one object, and the instance property
    /// Setting only returns it.
    /// </summary>
    static T1? _data;
    public T1? Setting
    {
        get
        {
            return _data;
        }
    }

    static string? _dataPath;
    static string? CompanyName { get; set; }
    static string? ProductName { get; set; }

    static SettingUtil<T1>? _setting;

    static bool _isInitialdata = false;

    /// <summary>
    /// 初期化されたデータであればtrue。
    /// </summary>
    public static bool IsInitialData
    {
        get { return _isInitialdata; }
    }

    /// <summary>
    /// 会社名、プロダクト名を入力して、設定を初期化する。
    /// </summary>
    public static void InitialSetting(string Company, string Product)
    {
        CompanyName = Company;
        ProductName = Product;
    }

    /// <summary>
    /// SettingUtilクラスのインスタンス（シングルトン）を取得する。
    /// </summary>
    public static SettingUtil<T1>? GetInstance()
    {
        // Loading happens only on the first call; names set later by InitialSetting don't move an
        // existing instance.
        if (_setting == null)
        {
            _setting = new SettingUtil<T1>();

            string? set_folder = GetSettingFolder();
            if (set_folder != null)
            {
                if (!Directory.Exists(set_folder))
                {
                    Directory.CreateDirectory(set_folder);
                }

                _dataPath = Path.Combine(set_folder, SETTING_FILE);

                if (File.Exists(_dataPath))
                {
                    _data = ReadSetting(_dataPath);

                    _isInitialdata = false;
                }
                else
                {
                    // Activator.CreateInstance<T1> requires T1 to have a public parameterless
                    // constructor.
                    _data = Activator.CreateInstance<T1>();

                    _isInitialdata = true;
                }
            }
            else
            {
                // Without both names no path is built, so _dataPath stays null and only the
                // in-memory default exists.
                _data = Activator.CreateInstance<T1>();

                _isInitialdata = true;
            }
        }

        return _setting;
    }

    /// <summary>
    /// 設定の保存の実行する。
    /// 設定ファイル（XMLファイル）はローカルアプリケーションデータフォルダーに保存される。
    /// </summary>
    public void SaveSetting()
    {
        WriteSetting(_dataPath!, _data!);
    }

    static string? GetSettingFolder()
    {

        string folderpath = Environment.GetFolderPath(
            Environment.SpecialFolder.LocalApplicationData);

        if (CompanyName != null && ProductName != null)
        {
            return Path.Combine(folderpath, CompanyName, ProductName, SETTING_FOLDER);
        }

        return null;
    }

    /// <summary>
    /// 指定したパスを読み込み、XML形式で読み込む。
    /// </summary>
    static T1? ReadSetting(string xmlPath)
    {

        // Reads UTF-8 without a BOM, the same encoding WriteSetting produces; XML that doesn't fit
        // T1 makes Deserialize throw InvalidOperationException.
        using (StreamReader reader = new StreamReader(xmlPath, new UTF8Encoding(false)))
        {
            XmlSerializer serializer = new(typeof(T1));
            return (T1?)serializer.Deserialize(reader);
        }
    }

    /// <summary>
    /// 指定したパスに、XMLにシリアライズしたデータを保存する。
    /// </summary>
    static void WriteSetting(string xmlPath, T1 value)
    {
        // append is false, so each save replaces the whole file.
        using (StreamWriter writer = new StreamWriter(
            xmlPath, false, new UTF8Encoding(false)))
        {
            XmlSerializer serializer = new(typeof(T1));
            serializer.Serialize(writer, value);
        }
    }
}
