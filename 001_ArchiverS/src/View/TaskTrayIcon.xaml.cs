namespace ArchiverS.View {
    
    /// <summary>
    /// TaskTrayIcon
    /// </summary>
    public partial class TaskTrayIcon : System.Windows.Window {
        
        /// <summary>
        /// Builds the window from TaskTrayIcon.xaml: the tray icon and its menu; the window itself stays invisible.
        /// </summary>
        public TaskTrayIcon() {
            InitializeComponent();
        }
    }
}
