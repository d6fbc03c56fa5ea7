namespace ArchiverS.View {
    
    /// <summary>
    /// TaskTrayIcon
    /// </summary>
    public partial class TaskTrayIcon : System.Windows.Window {
        
        /// <summary>
        /// Builds the window from TaskTrayIcon.xaml; it defines no controls.
        /// </summary>
        public TaskTrayIcon() {
            InitializeComponent();
        }
    }
}
