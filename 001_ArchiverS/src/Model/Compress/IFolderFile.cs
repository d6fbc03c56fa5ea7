using System;

namespace ArchiverS.Model.Compress
{
    /// <summary>
    /// フォルダファイルインタフェース
    /// </summary>
    internal interface IFolderFile
    {
        /// <summary>
        /// アイテム名
        /// </summary>
        string Name { get; }

        /// <summary>
        /// フルパス
        /// </summary>
        string FullName { get; set; }

        /// <summary>
        /// 更新日付
        /// </summary>
        DateTime UpdateDate { get; set; }

        /// <summary>
        /// フォルダか？
        /// </summary>
        bool IsFolder { get; set; }
    }
}
