/*
 * Keeps a table from original texts to translations, read from an XML language file, and uses it
 * to translate messages and fill in their placeholders. GetLanguages lists every .xml file in the
 * Language folder beside the executable, sorted and keyed by path, with each file's Name
 * attribute. Until LoadLanguage reads a file, and after it is given null or a missing path,
 * messages pass through untranslated.
 */
using System.IO;
using System.Xml.Linq;
using RalneNex.Model;

namespace RalneNex.Util;

/// <summary>
/// 言語ファイル（XML）を使ったメッセージのユーティリティです。
/// 言語ファイルは実行ファイルと同じ場所の「Language」フォルダに置きます。
/// &lt;Language Name="表示名"&gt;&lt;Message&gt;&lt;Text&gt;元の文&lt;/Text&gt;&lt;Translation&gt;訳文&lt;/Translation&gt;&lt;/Message&gt;…&lt;/Language&gt;
/// </summary>
public static class XmlMessageUtil
{
    const string LANGUAGE_FOLDER = "Language";

    static Dictionary<string, string> _translations = new();

    /// <summary>
    /// 言語ファイルを読み込みます。nullまたは存在しないファイルでは、元の文のままになります。
    /// </summary>
    /// <param name="path">言語ファイルのパス</param>
    public static void LoadLanguage(string? path)
    {
        // Building a new dictionary and swapping the reference at the end means readers see the
        // old table or the new one, never a half-filled one. If XDocument.Load throws, the
        // previous table stays.
        Dictionary<string, string> translations = new();
        if (path != null && File.Exists(path))
        {
            foreach (XElement message in XDocument.Load(path).Root!.Elements("Message"))
            {
                // A Text that appears twice keeps the Translation from its last Message.
                translations[(string)message.Element("Text")!] = (string)message.Element("Translation")!;
            }
        }
        _translations = translations;
    }

    /// <summary>
    /// 文を読み込んだ言語に翻訳し、{0}、{1}…を引数で埋めます（nullの引数は空文字）。
    /// </summary>
    /// <param name="text">元の文</param>
    /// <param name="args">埋める値</param>
    public static string GetMessageAsAid(string text, params string?[] args)
    {
        // Texts without an entry fall back to themselves, so an untranslated message still gets
        // its placeholders filled.
        string message = _translations.TryGetValue(text, out string? translation) ? translation : text;
        for (int i = 0; i < args.Length; i++)
        {
            // Placeholders are replaced one index at a time. For example, "Copy {0} to {1}" with
            // ("a", null) becomes "Copy a to ".
            message = message.Replace("{" + i + "}", args[i] ?? string.Empty);
        }
        return message;
    }

    /// <summary>
    /// 言語ファイルの一覧をパスをキーにして取得します。
    /// </summary>
    public static Dictionary<string, LanguageFileModel> GetLanguages()
    {
        Dictionary<string, LanguageFileModel> languages = new();
        string folder = Path.Combine(AppContext.BaseDirectory, LANGUAGE_FOLDER);
        if (Directory.Exists(folder))
        {
            foreach (string path in Directory.GetFiles(folder, "*.xml").OrderBy(p => p))
            {
                languages[path] = new LanguageFileModel
                {
                    Name = (string?)XDocument.Load(path).Root!.Attribute("Name"),
                    FilePath = path,
                };
            }
        }
        return languages;
    }
}
