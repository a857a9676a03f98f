/*
 * Adds attached properties that make clicks on GridView column headers sort a ListView. A click
 * bubbling up to the list reaches GridViewColumnHeaderClickedHandler, which reads the column's
 * PropertyName and either passes it to the list's Command or, with no command and AutoSort on,
 * sorts the list's item view itself. ApplySort toggles the direction on repeated clicks of one
 * column, puts an arrow header template on the sorted column and remembers that header in a
 * private attached property so the next sort can clear its arrow. The Command and AutoSort
 * callbacks each leave the click handler alone while the other is in effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Diagnostics;

namespace MIVONEX.RT.API.Activity.Helper
{
    #region "GridViewSort"
    internal class GridViewSort
    {
        #region Command (Attached Dependency Property)

        /// <summary>
        /// Setting a command attaches the header-click handler on the first non-null value and
        /// removes it when cleared; replacing one command with another leaves the handler as it is.
        /// </summary>
        internal static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(GridViewSort),
            new UIPropertyMetadata(null, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e)
            {
                ItemsControl listView = o as ItemsControl;
                if (listView != null)
                {
                    if (!GetAutoSort(listView)) // Don't change click handler if AutoSort enabled
                    {
                        if (e.OldValue != null && e.NewValue == null)
                        {
                            // RemoveHandler matches delegates by equality of method and target, so
                            // a fresh delegate for the same static method removes the one added
                            // earlier.
                            listView.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
                        }
                        if (e.OldValue == null && e.NewValue != null)
                        {
                            listView.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
                        }
                    }
                }
            }
        ));

        internal static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        internal static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        #endregion // Command

        #region AutoSort (Attached Dependency Property)

        /// <summary>
        /// AutoSort only acts on ListView elements, while Command accepts any ItemsControl; the
        /// handler is added on a false-to-true change and removed on true-to-false.
        /// </summary>
        internal static readonly DependencyProperty AutoSortProperty = 
            DependencyProperty.RegisterAttached("AutoSort", typeof(bool), typeof(GridViewSort),
            new UIPropertyMetadata(false, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) 
            {
                ListView listView = o as ListView;
                if (listView != null)
                {
                    if (GetCommand(listView) == null) // Don't change click handler if a command is set
                    {
                        bool oldValue = (bool)e.OldValue;
                        bool newValue = (bool)e.NewValue;
                        if (oldValue && !newValue)
                        {
                            listView.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
                        }
                        if (!oldValue && newValue)
                        {
                            listView.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
                        }
                    }
                }
            }
        ));

        internal static bool GetAutoSort(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoSortProperty);
        }

        internal static void SetAutoSort(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoSortProperty, value);
        }
        #endregion // AutoSort

        #region PropertyName (Attached Dependency Property)

        /// <summary>
        /// Set on each GridViewColumn to name the item property to sort by; columns without it
        /// ignore header clicks.
        /// </summary>
        internal static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.RegisterAttached("PropertyName", typeof(string), typeof(GridViewSort), new UIPropertyMetadata(null));

        internal static string GetPropertyName(DependencyObject obj)
        {
            return (string)obj.GetValue(PropertyNameProperty);
        }

        internal static void SetPropertyName(DependencyObject obj, string value)
        {
            obj.SetValue(PropertyNameProperty, value);
        }
        #endregion // PropertyName
        
        #region SortedColumnHeader (Private Attached Dependency Property)
        /// <summary>
        /// Remembers, per ListView, which header currently carries the arrow template so ApplySort
        /// can clear it before the next sort.
        /// </summary>
        static readonly DependencyProperty SortedColumnHeaderProperty =
            DependencyProperty.RegisterAttached("SortedColumnHeader", typeof(GridViewColumnHeader), typeof(GridViewSort), new UIPropertyMetadata(null));

        static GridViewColumnHeader GetSortedColumnHeader(DependencyObject obj)
        {
            return (GridViewColumnHeader)obj.GetValue(SortedColumnHeaderProperty);
        }

        static void SetSortedColumnHeader(DependencyObject obj, GridViewColumnHeader value)
        {
            obj.SetValue(SortedColumnHeaderProperty, value);
        }
        #endregion // SortedColumnHeader
        
        /// <summary>
        /// Every button click inside the list bubbles here, but only clicks whose original source
        /// is a column header with a column are handled; the rest fall through.
        /// </summary>
        private static void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null && headerClicked.Column != null)
            {
                String propertyName = GetPropertyName(headerClicked.Column);
                if (!String.IsNullOrEmpty(propertyName))
                {
                    ListView listView = GetAncestor<ListView>(headerClicked);
                    if (listView != null)
                    {
                        ICommand command = GetCommand(listView);
                        
                        // A command takes precedence over AutoSort and receives the property name
                        // as its parameter; the list itself is not re-sorted in that case.
                        if (command != null)
                        {
                            if (command.CanExecute(propertyName))
                            {
                                command.Execute(propertyName);
                            }
                        }
                        else if (GetAutoSort(listView))
                        {
                            ApplySort(listView.Items, propertyName, listView, headerClicked);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks VisualTreeHelper parents from reference upward and returns the first one of type
        /// T, or null at the root; reference itself is never tested.
        /// </summary>
        internal static T GetAncestor<T>(DependencyObject reference)
            where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(reference);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            if (parent != null)
                return (T)parent;
            else
                return null;
        }

        /// <summary>
        /// Worked case: the first click on a column sorts ascending; a second click on it finds an
        /// ascending sort on the same property and flips to descending; clicking another column
        /// then starts again at ascending.
        /// </summary>
        internal static void ApplySort(ICollectionView view, string propertyName, ListView listView, GridViewColumnHeader sortedColumnHeader)
        {
            var _direction = ListSortDirection.Ascending;

            // Only the first sort description is inspected and all of them are cleared, so the
            // view ends with at most one sort.
            if (view.SortDescriptions.Count > 0)
            {
                SortDescription currentSort = view.SortDescriptions[0];
                if (currentSort.PropertyName == propertyName)
                {
                    if (currentSort.Direction == ListSortDirection.Ascending)
                        _direction = ListSortDirection.Descending;
                    else
                        _direction = ListSortDirection.Ascending;
                }
                view.SortDescriptions.Clear();
                
                // The arrow is cleared by setting the old column's HeaderTemplate to null, which
                // also drops any template that column had before sorting.
                GridViewColumnHeader currentSortedColumnHeader = GetSortedColumnHeader(listView);
                if (currentSortedColumnHeader != null)
                {
                    currentSortedColumnHeader.Column.HeaderTemplate = null;
                }
            }

            // An empty property name clears the sort and the arrow without adding a new sort.
            if (!string.IsNullOrEmpty(propertyName))
            {
                ResourceDictionary resourceDictionary = new ResourceDictionary();
                // The arrow templates come from a XAML resource dictionary packed into this
                // assembly, loaded anew on every sort.
                resourceDictionary.Source = new Uri("pack://application:,,,/MIVONEX.RT.API;component/Activity/Helper/GridViewSort.xaml", UriKind.RelativeOrAbsolute);

                view.SortDescriptions.Add(new SortDescription(propertyName, _direction));

                if (_direction == ListSortDirection.Ascending)
                {
                    DataTemplate template = resourceDictionary["HeaderTemplateArrowUp"] as DataTemplate;
                    sortedColumnHeader.Column.HeaderTemplate = template;
                }
                else
                {
                    DataTemplate template = resourceDictionary["HeaderTemplateArrowDown"] as DataTemplate;
                    sortedColumnHeader.Column.HeaderTemplate = template;
                }

                // Recorded only after a sort is applied, so an empty name leaves the old header
                // reference in place.
                SetSortedColumnHeader(listView, sortedColumnHeader);
            }
        }

    }
    #endregion
}
