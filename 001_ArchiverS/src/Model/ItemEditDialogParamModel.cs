using System.Collections.ObjectModel;

namespace ArchiverS.Model;

/// <summary>
/// 項目編集ダイアログに渡すデータ
/// </summary>
public class ItemEditDialogParamModel
{
    /// <summary>
    /// リストの内容
    /// </summary>
    public ObservableCollection<Main.DataModel>? MainData { get; set; }

    /// <summary>
    /// 編集する行（追加はnull）
    /// </summary>
    public Main.DataModel? Selected { get; set; }
}
