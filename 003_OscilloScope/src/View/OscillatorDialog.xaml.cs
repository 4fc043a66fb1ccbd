/*
 * Code-behind of the oscillator dialog window. The constructor only attaches an empty Loaded
 * handler and builds the XAML-defined content.
 */
using System.Windows;

namespace OscilloScope.View
{
    /// <summary>
    /// オシレーターダイアログ
    /// </summary>
    public partial class OscillatorDialog : Window
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OscillatorDialog()
        {
            this.Loaded += (sender, e) =>
            {
            };

            InitializeComponent();
        }
    }
}
