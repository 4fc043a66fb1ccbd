/*
 * Lets a list of RowDefinition objects be attached to any element. When the value changes on a
 * Grid, the grid's rows are replaced with the list's items in list order. On an element that is
 * not a Grid, the value is stored but no rows change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace OscilloScope.View.Behaviors
{
    public class GridAttachedBehaviors
    {
        public static readonly System.Windows.DependencyProperty RowDefinitionsProperty = System.Windows.DependencyProperty.RegisterAttached(
            "RowDefinitions",
            typeof(List<RowDefinition>),
            typeof(GridAttachedBehaviors), new PropertyMetadata(null, CallRowDefinitions));

        static public List<RowDefinition> GetRowDefinitions(DependencyObject target)
            => (List<RowDefinition>)target.GetValue(RowDefinitionsProperty);

        static public void SetRowDefinitions(DependencyObject target, List<RowDefinition> value)
            => target.SetValue(RowDefinitionsProperty, value);

        static void CallRowDefinitions(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var grid = sender as Grid;
            if (grid is null)
                return;

            // A value that is not a List<RowDefinition> becomes null here, so it is handled the
            // same as a null list.
            var list = e.NewValue as List<RowDefinition>;
            // Clearing first makes the grid's rows mirror only the newest list, instead of adding
            // to the rows from an earlier value.
            grid.RowDefinitions.Clear();
            // A cleared or null list leaves the grid with no rows.
            if (list == null)
                return;

            foreach (var item in list)
            {
                grid.RowDefinitions.Add(item);
            }
        }
    }
}
