/*
 * Carries the editable fields of one list entry for the item edit dialog: the archive and extract
 * paths, the start-extract, end-compress and end-delete flags, and a save-check string. Commands
 * for picking the two paths and for OK and Cancel are slots that are filled from outside. MainData
 * and Selected hand the dialog the whole registered list and the row chosen in it, and
 * ParentWindow gives the owner window. All three start null and are plain properties that do not
 * go through SetPropertyValue.
 */
using ArchiverS.Util;
using RalneNex.Model.AttributeModel;
using RalneNex.ViewModel;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Windows;

namespace ArchiverS.ViewModel.Dialog
{
    class ItemEditDialogViewModel : AbstractViewModel
    {
        public new System.Windows.Input.ICommand LoadedCommand { get; set; }
        public System.Windows.Input.ICommand SelectArchivePathCommand { get; set; }
        public System.Windows.Input.ICommand SelectExtractPathCommand { get; set; }
        public System.Windows.Input.ICommand OkCommand { get; set; }
        public System.Windows.Input.ICommand CancelCommand { get; set; }

        public bool IsDialogClosed { get; set; } = false;
        /// <summary>
        /// Both paths are nullable and can be read before anything has been chosen.
        /// </summary>
        [DependencyProperty]
        public string? ArchivePath { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [DependencyProperty]
        public string? ExtractPath { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        [DependencyProperty]
        public bool StartExtract { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [DependencyProperty]
        public bool EndCompress { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [DependencyProperty]
        public bool EndDelete { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }

        /// <summary>
        /// 保存チェック
        /// </summary>
        [DependencyProperty]
        public string? SaveCheck { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
       
        /// <summary>
        /// 対象となる親ウィンドウ
        /// </summary>
        internal Window? ParentWindow { get; set; } = null;

        /// <summary>
        /// リストに登録されている内容
        /// </summary>
        public ObservableCollection<Model.Main.DataModel>? MainData { get; set; } = null;
        /// <summary>
        /// リスト上で選択されているアイテム
        /// </summary>
        public Model.Main.DataModel? Selected { get; set; } = null;
    }
}
