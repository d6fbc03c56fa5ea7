/*
 * Drives the dialog that adds one archive/extract path pair to the shared MainData collection or
 * edits an existing one. On load, a non-null Selected row is copied into the dialog's own fields,
 * so edits stay off the row until OK succeeds. The two browse commands show a .zip save dialog and
 * a folder dialog, each starting from the current path. OK checks for empty paths and for
 * case-insensitive duplicates against MainData. It then either writes back into Selected or
 * appends a new DataModel and closes; otherwise it leaves the newline-joined messages in SaveCheck
 * and keeps the dialog open.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;

using RalneNex.View.Trigger.Dialog;

using ArchiverS.Model;
using ArchiverS.Model.Main;
using ArchiverS.ViewModel.Dialog;
using ArchiverS.Controller.Helper.Dialog;

namespace ArchiverS.Controller.Dialog
{
    internal class ItemEditDialogController : RalneNex.Controller.AbstractController<ItemEditDialogViewModel>
    {
        /// <summary>
        /// A null Selected means add mode, and the dialog fields keep their defaults.
        /// </summary>
        public void LoadedCommand(object a)
        {
            if (this.ViewModel.Selected != null)
            {
                this.ViewModel.ArchivePath = this.ViewModel.Selected.ArchivePath;
                this.ViewModel.ExtractPath = this.ViewModel.Selected.ExtractPath;

                this.ViewModel.StartExtract = this.ViewModel.Selected.StartExtract;
                this.ViewModel.EndCompress = this.ViewModel.Selected.EndCompress;
                this.ViewModel.EndDelete = this.ViewModel.Selected.EndDelete;
            }
        }

        public async Task SelectArchivePathCommand(object a)
        {
            // Until an archive path exists the dialog starts at the MyComputer special folder.
            // Otherwise it starts in the directory of the current path, so C:\data\a.zip opens in
            // C:\data.
            string targetFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyComputer);

            if (string.IsNullOrEmpty(this.ViewModel.ArchivePath) == false)
            {
                targetFolder = Path.GetDirectoryName(this.ViewModel.ArchivePath);
            }

            string dialogTitle = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.ItemEditDialogControllerDialogTItle);
            string fileType = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.ItemEditDialogControllerDialogFileType);

            FileSaveDialog dialog = new FileSaveDialog(dialogTitle, fileType, new string[] { ".zip" }, targetFolder);

            // Only a true result updates the path, and then the first selected item is taken.
            // Cancelling leaves ArchivePath as it was.
            if (await this.RaiseShowDaialogEvent(dialog) == true)
            {
                List<string> selectedItem = dialog.GetSelectItems<string>();

                this.ViewModel.ArchivePath = selectedItem[0];
            }
        }

        public async Task SelectExtractPathCommand(object a)
        {
            string targetFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyComputer);

            if (string.IsNullOrEmpty(this.ViewModel.ExtractPath) == false)
            {
                // Unlike the archive browse, the folder dialog starts in the current extract
                // folder itself rather than in its parent.
                targetFolder = this.ViewModel.ExtractPath;
            }

            string dialogTitle = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.ItemEditDialogControllerDialogFolderOpenTitle);

            FolderOpenDialog dialog = new FolderOpenDialog(dialogTitle, targetFolder);

            if (await this.RaiseShowDaialogEvent(dialog) == true)
            {
                List<string> selectedItem = dialog.GetSelectItems<string>();

                this.ViewModel.ExtractPath = selectedItem[0];
            }
        }

        public void OkCommand(object a)
        {
            // Without MainData nothing is validated or saved, and the dialog stays open.
            if (this.ViewModel.MainData != null)
            {
                // Null inputs become empty strings, so the emptiness check reports them and the
                // ToUpper comparisons below have a value to work on.
                string archivePath = string.Empty;
                string extractPath = string.Empty;

                if (this.ViewModel.ArchivePath != null)
                {
                    archivePath = this.ViewModel.ArchivePath;
                }

                if (this.ViewModel.ExtractPath != null)
                {
                    extractPath = this.ViewModel.ExtractPath;
                }

                // These queries are deferred and only run at the Any calls below. Matching
                // compares upper-cased strings, so C:\A.zip and c:\a.zip count as the same path,
                // while paths are not otherwise normalised.
                IEnumerable<DataModel> targetArchview = this.ViewModel.MainData.Where(row => { return row.ArchivePath.ToUpper().Equals(archivePath.ToUpper()); });
                IEnumerable<DataModel> targetExtractview = this.ViewModel.MainData.Where(row => { return row.ExtractPath.ToUpper().Equals(extractPath.ToUpper()); });

                this.ViewModel.SaveCheck = string.Empty;

                StringBuilder result = new StringBuilder();

                string archEmpMsg = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.ItemEditDialogControllerDialogArchivePathEmpty);
                string extEmpMsg = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.ItemEditDialogControllerDialogExtractPathEmpty);

                // Empty checks come before duplicate checks, each on its own line. For example, an
                // empty archive path with a duplicate extract path gives the archive-empty
                // message, a newline, then the extract-duplicate message.
                ItemEditDialogControllerHelper.CheckEmptyItem(archivePath, archEmpMsg, result);
                ItemEditDialogControllerHelper.CheckEmptyItem(extractPath, extEmpMsg, result);


                string archDupMsg = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.ItemEditDialogControllerDialogArchivePathDuplicate);
                string extDupMsg = RalneNex.Util.XmlMessageUtil.GetMessageAsAid(AppResource.ItemEditDialogControllerDialogExtractPathDuplicate);

                if (this.ViewModel.Selected != null)
                {
                    // In edit mode, matches equal to the row's own original path are ignored, so
                    // keeping a path unchanged is allowed. Changing D:\x.zip to D:\y.zip fails
                    // only if another row already holds D:\y.zip.
                    if (targetArchview.Where(row => !row.ArchivePath.ToUpper().Equals(this.ViewModel.Selected.ArchivePath.ToUpper())).Any())
                    {
                        if (result.Length > 0)
                        {
                            result.AppendLine();
                        }

                        result.Append(archDupMsg);
                    }

                    if (targetExtractview.Where(row => !row.ExtractPath.ToUpper().Equals(this.ViewModel.Selected.ExtractPath.ToUpper())).Any())
                    {
                        if (result.Length > 0)
                        {
                            result.AppendLine();
                        }

                        result.Append(extDupMsg);
                    }

                    if (result.Length > 0)
                    {
                        this.ViewModel.SaveCheck = result.ToString();
                    }
                    else
                    {
                        // Values reach Selected only after every check passes, so a failed OK or a
                        // Cancel leaves the edited row untouched.
                        this.ViewModel.Selected.ArchivePath = archivePath;
                        this.ViewModel.Selected.ExtractPath = extractPath;

                        this.ViewModel.Selected.StartExtract = this.ViewModel.StartExtract;
                        this.ViewModel.Selected.EndCompress = this.ViewModel.EndCompress;
                        this.ViewModel.Selected.EndDelete = this.ViewModel.EndDelete;

                        this.ViewModel.SaveCheck = string.Empty;

                        this.ViewModel.IsDialogClosed = true;
                    }
                }
                else
                {
                    // In add mode any existing row with the same path counts as a duplicate.
                    if (targetArchview.Any())
                    {
                        if (result.Length > 0)
                        {
                            result.AppendLine();
                        }

                        result.Append(archDupMsg);
                    }

                    if (targetExtractview.Any())
                    {
                        if (result.Length > 0)
                        {
                            result.AppendLine();
                        }

                        result.Append(extDupMsg);
                    }

                    if (result.Length > 0)
                    {
                        this.ViewModel.SaveCheck = result.ToString();
                    }
                    else
                    {
                        DataModel addItem = new DataModel
                        {
                            ArchivePath = archivePath,
                            ExtractPath = extractPath,

                            StartExtract = this.ViewModel.StartExtract,
                            EndCompress = this.ViewModel.EndCompress,
                            EndDelete = this.ViewModel.EndDelete,
                        };

                        // The new row is appended to the caller's MainData collection itself, so
                        // the change is visible wherever that collection is used.
                        this.ViewModel.MainData.Add(addItem);

                        this.ViewModel.SaveCheck = string.Empty;

                        this.ViewModel.IsDialogClosed = true;
                    }
                }
            }
        }

        public void CancelCommand(object a)
        {
            // Closes without touching Selected or MainData.
            this.ViewModel.IsDialogClosed = true;
        }
    }
}
