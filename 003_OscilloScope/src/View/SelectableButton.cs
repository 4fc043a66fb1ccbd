/*
 * Button with a bindable IsSelected flag, false by default, and its own default style key, so a
 * template can show a selected look while the control still behaves as a plain button.
 */
using System.Windows;
using System.Windows.Controls;

namespace OscilloScope.View
{
    /// <summary>
    /// 独自のスタイルテンプレートが必要なラジオボタン
    /// </summary>
    public class SelectableButton : Button
    {
        #region DependencyProperty

        public static readonly DependencyProperty IsSelectedProperty;

        static SelectableButton()
        {
            IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(SelectableButton),
               new UIPropertyMetadata(false));


            // Without this override, the control would take Button's style instead of one keyed to
            // SelectableButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectableButton),
                new FrameworkPropertyMetadata(typeof(SelectableButton)));
        }
        #endregion

        public SelectableButton() : base()
        {
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
    }
}
