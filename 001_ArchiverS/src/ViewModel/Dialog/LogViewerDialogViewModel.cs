/*
 * Bindable state for the log viewer dialog: the observable log collection on show, an error-only
 * toggle and the expander state. It also has command slots for loading, toggling, saving and
 * closing.
 */
using ArchiverS.Model;
using RalneNex.Model.AttributeModel;
using RalneNex.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace ArchiverS.ViewModel.Dialog
{
    class LogViewerDialogViewModel : AbstractViewModel
    {
        public new System.Windows.Input.ICommand LoadedCommand { get; set; }
        public System.Windows.Input.ICommand ChangeIsErrorLogCommand { get; set; }
        public System.Windows.Input.ICommand SaveLogCommand { get; set; }
        public System.Windows.Input.ICommand CloseCommand { get; set; }

        public bool IsDialogClosed { get; set; } = false;


        [DependencyProperty]
        public ObservableCollection<LogOutputModel>? Logs { get => GetPropertyValue<ObservableCollection<LogOutputModel>>(); set => SetPropertyValue(value); }
        [DependencyProperty]
        public bool IsErrorLog { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        [DependencyProperty]
        public bool IsExpsnderOpen { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
 

        internal Window? ParentWindow { get; set; } = null;

        /// <summary>
        /// A plain list kept beside Logs; it starts null and does not go through the property
        /// store.
        /// </summary>
        public List<LogOutputModel>? Readeds { get; set; } = null;
    }
}
