/*
 * Limits a TextBox to numeric input, but only when EnableNumericMode is true at the moment the
 * behavior attaches. Each keystroke is checked so the text stays parseable as a decimal. The whole
 * text is selected when the box gets focus, and that text is saved. When focus leaves, text that
 * is not a float is replaced by the saved copy before the binding source is updated. OnAttached
 * and OnDetaching add and remove the handlers and the two key bindings. IME is switched off.
 */
namespace OscilloScope.View.Behaviors
{
    using Microsoft.Xaml.Behaviors;
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class TextBoxInputBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Only OnAttached reads this value, so changing it after the behavior is attached neither
        /// installs nor removes the numeric handling.
        /// </summary>
        public static readonly DependencyProperty EnableNumericModeProperty
            = DependencyProperty.Register("EnableNumericMode", typeof(bool),
               typeof(TextBoxInputBehavior), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Set each time focus arrives, and written back on focus loss if the text then fails to
        /// parse.
        /// </summary>
        string _backupString;
        const NumberStyles validNumberStyles = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
        public TextBoxInputBehavior()
        {
            InputMode = TextBoxInputMode.None;
            EnableNumericMode = false;
        }

        public TextBoxInputMode InputMode { get; set; }

        public bool EnableNumericMode
        {
            get => (bool)GetValue(EnableNumericModeProperty);
            set => SetValue(EnableNumericModeProperty, value);
        }

        protected override void OnAttached()
        {
            // When numeric mode is off, none of the handlers, key bindings or IME settings are
            // applied, and base.OnAttached is not called.
            if (!EnableNumericMode)
                return;

            base.OnAttached();
            AssociatedObject.Initialized += FrameworkElement_Initialized;
            AssociatedObject.DataContextChanged += FrameworkElement_DataContextChanged;
            AssociatedObject.PreviewLostKeyboardFocus += TextBox_PreviewLostKeyboardFocus;
            AssociatedObject.PreviewGotKeyboardFocus += TextBox_PreviewGotKeyboardFocus;
            AssociatedObject.PreviewTextInput += AssociatedObject_PreviewTextInput;
            // Binding these gestures to NotACommand means Ctrl+A and Ctrl+Shift+F run no command
            // in this box.
            AssociatedObject.InputBindings.Add(new KeyBinding(ApplicationCommands.NotACommand, Key.A, ModifierKeys.Control));
            AssociatedObject.InputBindings.Add(new KeyBinding(ApplicationCommands.NotACommand, Key.F, ModifierKeys.Control | ModifierKeys.Shift));
            // With IME off and no conversion, typed characters reach PreviewTextInput directly
            // instead of through IME composition.
            InputMethod.SetPreferredImeState(AssociatedObject, InputMethodState.Off);
            InputMethod.SetPreferredImeConversionMode(AssociatedObject, ImeConversionModeValues.NoConversion);
        }

        private void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // This checks the text as it would look after the keystroke, with the typed text
            // inserted at the caret. For example, "12" with the caret at 1 plus "." gives "1.2",
            // which is accepted, while "1a2" is rejected. A trailing 0 lets a lone sign or decimal
            // point through as the start of a number.
            if (!decimal.TryParse(AssociatedObject.Text.Insert(AssociatedObject.CaretIndex, e.Text) + "0", out _))
            {
                // Marking the event handled drops the typed text, so the box keeps its previous
                // contents.
                e.Handled = true;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Initialized -= FrameworkElement_Initialized;
            AssociatedObject.DataContextChanged -= FrameworkElement_DataContextChanged;
            AssociatedObject.PreviewLostKeyboardFocus -= TextBox_PreviewLostKeyboardFocus;
            AssociatedObject.PreviewGotKeyboardFocus -= TextBox_PreviewGotKeyboardFocus;
            // ToList takes a snapshot so the loop can remove items from the collection it is
            // reading. Every NotACommand key binding on the box is removed, not only the two added
            // in OnAttached.
            foreach (var binding in AssociatedObject.InputBindings.OfType<KeyBinding>().Where(b => b.Command == ApplicationCommands.NotACommand).ToList())
                AssociatedObject.InputBindings.Remove(binding);

            AssociatedObject.PreviewTextInput -= AssociatedObject_PreviewTextInput;
        }

        private void FrameworkElement_Initialized(object sender, EventArgs e)
        {
            AssociatedObject.ContextMenu = null;
        }

        private void FrameworkElement_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void TextBox_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // SelectAll is queued on the dispatcher so it runs after the focus change has been
            // processed, rather than inside it.
            AssociatedObject.Dispatcher.BeginInvoke(new Action(() => AssociatedObject.SelectAll()));
            _backupString = ((TextBox)sender).Text;
        }

        private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var tb = (TextBox)sender;
            // The keystroke check uses decimal with an appended 0, but this check uses float on
            // the raw text. For example, "-" passes as "-0" while typing but fails here, so the
            // saved text is restored. An empty box is restored the same way.
            if (!float.TryParse(tb.Text, out _))
            {
                tb.Text = _backupString;
            }

            // The source is updated on every focus loss, whether or not the text was restored. The
            // ?. skips the update when Text has no binding.
            tb.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }
    }
}
