/*
 * Code-behind of the calibration window; it only loads its XAML content.
 */
using System.Windows;

namespace OscilloScope.View
{
    /// <summary>
    /// 校正ダイアログ
    /// </summary>
    public partial class CalibrationDialog : Window
    {
        public CalibrationDialog()
        {
            InitializeComponent();
        }
    }
}
