/*
 * Appends an error message to a shared builder when a value is null or empty, adding a line break
 * first if the builder already holds text, so two failed checks give "A", a newline, then "B".
 */
using System.Text;

namespace ArchiverS.Controller.Helper.Dialog
{
    internal class ItemEditDialogControllerHelper
    {
        /// <summary>
        /// 入力値確認（空）
        /// </summary>
        /// <param name="itemValue">入力値</param>
        /// <param name="errorMsg">エラー文</param>
        /// <param name="result">結果</param>
        public static void CheckEmptyItem(string itemValue, string errorMsg, StringBuilder result)
        {
            if (string.IsNullOrEmpty(itemValue) == true)
            {
                if (result.Length > 0)
                {
                    result.AppendLine();
                }

                result.Append(errorMsg);
            }
        }
    }
}
