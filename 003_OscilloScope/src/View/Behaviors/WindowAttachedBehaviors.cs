/*
 * Attaches an ICommand to a Window and executes it with a null parameter when the window closes,
 * but only if CanExecute(null) returns true. Setting the property subscribes the window's Closed
 * event. The handler reads the property when the window actually closes, so the command assigned
 * last is the one that runs.
 */
namespace OscilloScope.View.Behaviors
{
    using System.Windows;
    using System.Windows.Input;

    public class WindowAttachedBehaviors
    {
        public static readonly DependencyProperty ClosedCommandProperty = DependencyProperty.RegisterAttached(
            "ClosedCommand",
            typeof(ICommand),
            typeof(WindowAttachedBehaviors),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnClosedCommandPropertyChanged)));

        public static ICommand GetClosedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ClosedCommandProperty);
        }

        public static void SetClosedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ClosedCommandProperty, value);
        }

        private static void OnClosedCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window completeOperationWindow = d as Window;
            ICommand command = (ICommand)e.NewValue;

            WindowAttachedBehaviors.SetClosedCommand(completeOperationWindow, command);

            // Removing the handler before adding it keeps it subscribed only once, however many
            // times the command is set.
            completeOperationWindow.Closed -= new System.EventHandler(Control_Closed);
            completeOperationWindow.Closed += new System.EventHandler(Control_Closed);
        }

        private static void Control_Closed(object sender, System.EventArgs e)
        {
            // A null command, or one whose CanExecute(null) is false, is skipped, and closing
            // continues unaffected.
            ICommand command = GetClosedCommand(sender as Window);
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
