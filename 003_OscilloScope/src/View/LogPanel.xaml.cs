using System.Windows.Controls;

namespace OscilloScope.View
{
    /// <summary>
    /// ログUI
    /// </summary>
    public partial class LogPanel : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LogPanel()
        {
            // Builds the control from its XAML, including the list view service behavior.
            InitializeComponent();
        }
    }
}
