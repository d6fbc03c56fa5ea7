using ArchiverS.Model;
using RalneNex.Model.AttributeModel;
using RalneNex.ViewModel;
using System.Collections.Generic;

namespace ArchiverS.ViewModel.Dialog
{
    class AboutDialogViewModel : AbstractViewModel
    {
        /// <summary>
        /// Declared with new, so through this type it hides the inherited member of the same name.
        /// </summary>
        public new System.Windows.Input.ICommand LoadedCommand { get; set; }
        public System.Windows.Input.ICommand GoDeveloperWebCommand { get; set; }
        public System.Windows.Input.ICommand CloseCommand { get; set; }
        public System.Windows.Input.ICommand ViewLicenseTextCommand { get; set; }
        public System.Windows.Input.ICommand BackTabCommand { get; set; }

        /// <summary>
        /// 終了したか
        /// </summary>
        public bool IsDialogClosed { get; set; } = false;

        /// <summary>
        /// The getter uses ! only to silence the nullable warning; a read before any set still
        /// returns whatever the store holds.
        /// </summary>
        [DependencyProperty]
        public string SoftWareCopyRight { get => GetPropertyValue<string>()!; set => SetPropertyValue(value); }
        [DependencyProperty]
        public string SoftWareVersion { get => GetPropertyValue<string>()!; set => SetPropertyValue(value); }

        [DependencyProperty]
        public List<LicenseModel> Licenses { get => GetPropertyValue<List<LicenseModel>>(); set => SetPropertyValue(value); }

        [DependencyProperty]
        public int TabIndex { get => GetPropertyValue<int>(); set => SetPropertyValue(value); }

        /// <summary>
        /// ライセンスリストのテキスト
        /// </summary>
        [DependencyProperty]
        public string LicenseText { get => GetPropertyValue<string>()!; set => SetPropertyValue(value); }
    }
}
