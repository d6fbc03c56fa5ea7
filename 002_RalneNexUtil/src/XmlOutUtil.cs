using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace RalneNex.Util;

/// <summary>
/// XMLの出力ユーティリティです。
/// </summary>
public static class XmlOutUtil
{
    /// <summary>
    /// 値をXMLにシリアライズして、UTF-8のファイルに書き込みます。
    /// </summary>
    /// <param name="path">書き込み先</param>
    /// <param name="value">書き込む値</param>
    public static void WriteXml<T>(string path, T value)
    {
        using StreamWriter writer = new(path, false, new UTF8Encoding(false));
        new XmlSerializer(typeof(T)).Serialize(writer, value);
    }
}
