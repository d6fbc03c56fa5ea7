using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;

using ArchiverS.ViewModel.Dialog;

namespace ArchiverS.Controller.Dialog
{
    internal class AboutDialogController : RalneNex.Controller.AbstractController<AboutDialogViewModel>
    {
        public void LoadedCommand(object a)
        {
            Assembly assembly = Assembly.GetEntryAssembly();

            if (assembly != null)
            {
                // The version information is read from the assembly file on disk at its Location.
                // Each field is copied only when it is non-null, so a missing resource field
                // leaves the earlier view-model value in place.
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(assembly.Location);

                if (info.LegalCopyright != null)
                {
                    this.ViewModel.SoftWareCopyRight = info.LegalCopyright;
                }

                if (info.ProductVersion != null)
                {
                    this.ViewModel.SoftWareVersion = info.ProductVersion;
                }
            }

            // A new list is assigned on every load rather than added to, so loading again never
            // duplicates entries. Each entry carries a name, authors, license kind and the full
            // text from resources, in the order shown.
            this.ViewModel.Licenses = new List<ArchiverS.Model.LicenseModel>()
            {
                new ArchiverS.Model.LicenseModel("7z", "Oleg Smirnov", "GNU LGPL", AppResource.License_7_Zip),
                new ArchiverS.Model.LicenseModel("Hardcodet.NotifyIcon.Wpf", "Peter Becker, Rene Vogel, Tom Weber", "The Code Project Open License (CPOL) 1.02", AppResource.License_Hardcodet_NotifyIcon_Wpf),
                new ArchiverS.Model.LicenseModel("MahApps.Metro", "Tom Weber, Daniel Fuchs, Brian Miller, Mark Taylor, Luke Harris, Sam Clarke", "MIT license", AppResource.License_MahApps_Metro),
                new ArchiverS.Model.LicenseModel("MahApps.Metro.IconPacks", "Tom Weber", "MIT license", AppResource.License_MahApps_Metro_IconPacks),
                new ArchiverS.Model.LicenseModel("MarkupExtensionsForEvents", "user_xy", "MIT license", AppResource.License_MarkupExtensionsForEvents),
                new ArchiverS.Model.LicenseModel("Microsoft.EntityFrameworkCore.Sqlite", "Microsoft", "MIT license", AppResource.License_Microsoft_EntityFrameworkCore_Sqlite),
                new ArchiverS.Model.LicenseModel("Microsoft.Xaml.Behaviors.Wpf", "Microsoft", "MIT license", AppResource.License_Microsoft_Xaml_Behaviors_Wpf),
                new ArchiverS.Model.LicenseModel("Microsoft-WindowsAPICodePack-Shell", "Microsoft", "Custom License", AppResource.License_Microsoft_WindowsAPICodePack_Shell),
                new ArchiverS.Model.LicenseModel("Squid-Box.SevenZipSharp.Lite", "Erik Lund", "LGPL-3.0-only", AppResource.License_Squid_Box_SevenZipSharp_Lite)
            };

        }

        public void GoDeveloperWebCommand(object a)
        {
            // UseShellExecute is set explicitly so the shell opens the address with its default
            // handler. On .NET Core and later it defaults to false, and Process.Start would then
            // try to run the address as an executable.
            Process.Start(new ProcessStartInfo
            {
                FileName = @"http://www.vendor.example",
                UseShellExecute = true,
            });
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        /// <param name="a"></param>
        public void CloseCommand(object a)
        {
            this.ViewModel.IsDialogClosed = true;
        }

        /// <summary>
        /// ライセンス文のタブに、選択したライセンスの文を表示する
        /// </summary>
        /// <param name="a">表示するライセンス（LicenseModel）</param>
        public void ViewLicenseTextCommand(object a)
        {
            // The command parameter must be a LicenseModel. Any other type fails the cast, and
            // null fails when .Text is read.
            this.ViewModel.LicenseText = ((ArchiverS.Model.LicenseModel)a).Text;

            // Index 1 is the licence text tab.
            this.ViewModel.TabIndex = 1;
        }

        /// <summary>
        /// ソフトウェア情報タブ移動
        /// </summary>
        /// <param name="a"></param>
        public void BackTabCommand(object a)
        {
            // This is the counterpart of the tab switch in ViewLicenseTextCommand. The license
            // text itself is left in the view model.
            this.ViewModel.TabIndex = 0;
        }


    }
}
