/*
 * Hosts the main window: both constructors end in the one that sets DataContext (null from the
 * parameterless one) and the application title before InitializeComponent loads the XAML, and the
 * window size is exposed as constants.
 */
using AppFramework.Wpf.Application;
using System.Windows;

namespace OscilloScope.View
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        public const double WINDOW_WIDTH = 1920;
        public const double WINDOW_HEIGHT = 1080;

        public MainWindow()
            :this(null)
        {
            
        }

        public MainWindow(object dataContext)
        {
            this.DataContext = dataContext;
            Title = ApplicationBase.AppTitle;
            Loaded += (sender, e) => {
            };
            InitializeComponent();
        }
    }
}
