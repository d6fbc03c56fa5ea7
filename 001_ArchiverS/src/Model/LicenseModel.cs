/*
 * Read-only record of one bundled software's name, authors, license name and full license text,
 * all fixed by the constructor.
 */
namespace ArchiverS.Model;

/// <summary>
/// 使用しているソフトウェアのライセンス
/// </summary>
public class LicenseModel
{
    public LicenseModel(string name, string authors, string license, string text)
    {
        Name = name;
        Authors = authors;
        License = license;
        Text = text;
    }

    public string Name { get; }
    public string Authors { get; }
    public string License { get; }
    public string Text { get; }
}
