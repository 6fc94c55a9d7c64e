using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TalleNia.Windows.Controls
{
    /// <summary>
    /// provides a ScrollViewer with the attached property ScrollGroup
    /// so that all ScrollViewers, which have the same value for their
    /// ScrollGroup attached property will synchronize their scroll 
    /// positions.
    /// </summary>
    public class ScrollSynchronizer : DependencyObject
    {
        /// <summary>
        /// A null or empty group name means "not synchronized"; the change callback registers and
        /// unregisters, and a viewer also leaves its group while unloaded.
        /// </summary>
        public static readonly DependencyProperty ScrollGroupProperty = DependencyProperty.RegisterAttached(
                "ScrollGroup",
                typeof(string),
                typeof(ScrollSynchronizer), new PropertyMetadata(ScrollGroupChanged));

        /// <summary>
        /// Sets the ScrollGroup
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="scrollGroup"></param>
        public static void SetScrollGroup(DependencyObject obj, string scrollGroup)
        {
            obj.SetValue(ScrollGroupProperty, scrollGroup);
        }

        /// <summary>
        /// Returns the value of the ScrollGroup
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetScrollGroup(DependencyObject obj)
        {
            return (string)obj.GetValue(ScrollGroupProperty);
        }

        // store the ScrollViewers and their ScrollGroup in a dictionary
        // key: ScrollViewer
        // value: ScrollGroup
        private static Dictionary<ScrollViewer, string> scrollViewers = new Dictionary<ScrollViewer, string>();

        // store the current vertical and horizontal offset of ScrollViewers in two dictionaries
        // key: ScrollGroup
        // value: current vertical or horizontal offset
        private static Dictionary<string, double> horizontalOffsetDictionary = new Dictionary<string, double>();
        /// <summary>
        /// Group offsets are never removed, so a group name used again starts at its last stored
        /// offset. The static map keeps each registered ScrollViewer referenced until its group is
        /// cleared or changed, or until it is unloaded.
        /// </summary>
        private static Dictionary<string, double> verticalOffsetDictionary = new Dictionary<string, double>();

        /// <summary>
        /// Event Handler if the ScrollGroup attached property has been changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ScrollGroupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // only ScrollViewer objects have a ScrollGroup
            var scrollViewer = d as ScrollViewer;
            // Other element types may carry the value but are never synchronized.
            if (scrollViewer != null)
            {
                // if there was a previous ScrollGroup, remove the scrollViewer from the dictionary
                if (!String.IsNullOrEmpty(e.OldValue as string))
                {
                    // The handler is detached before removal because SynchronizeScrollViewers
                    // indexes scrollViewers and would throw for an unregistered viewer.
                    if (scrollViewers.ContainsKey(scrollViewer))
                    {
                        scrollViewer.ScrollChanged -= ScrollChanged;
                        scrollViewers.Remove(scrollViewer);
                    }
                    scrollViewer.Loaded -= ScrollViewerLoaded;
                    scrollViewer.Unloaded -= ScrollViewerUnloaded;
                }

                // the new ScrollGroup ist not null, so:
                if (!String.IsNullOrEmpty(e.NewValue as string))
                {
                    // if the value of the ScrollGroup is not in the dictionary,
                    // add it and set the initial offset value, otherwise set 
                    // the current offset value into the added scrollViewer
                    string scrollGroup = e.NewValue as string;
                    // The first viewer to join a group defines its stored offset, and later
                    // joiners are moved to it. For example, if A joins at 0 and B joins at 50, B
                    // is scrolled to 0.
                    if (horizontalOffsetDictionary.Keys.Contains(scrollGroup))
                        scrollViewer.ScrollToHorizontalOffset(horizontalOffsetDictionary[scrollGroup]);
                    else
                        horizontalOffsetDictionary.Add(scrollGroup, scrollViewer.HorizontalOffset);

                    if (verticalOffsetDictionary.Keys.Contains(scrollGroup))
                        scrollViewer.ScrollToVerticalOffset(verticalOffsetDictionary[scrollGroup]);
                    else
                        verticalOffsetDictionary.Add(scrollGroup, scrollViewer.VerticalOffset);

                    // add the scroll viewer to the dictionary
                    scrollViewers.Add(scrollViewer, scrollGroup);
                    // Only subscribe after the viewer is in the map, since the handler relies on
                    // that entry.
                    scrollViewer.ScrollChanged += ScrollChanged;
                    scrollViewer.Loaded += ScrollViewerLoaded;
                    scrollViewer.Unloaded += ScrollViewerUnloaded;
                }
            }
        }

        private static void ScrollViewerUnloaded(object sender, RoutedEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            if (scrollViewers.ContainsKey(scrollViewer))
            {
                scrollViewer.ScrollChanged -= ScrollChanged;
                scrollViewers.Remove(scrollViewer);
            }
        }

        private static void ScrollViewerLoaded(object sender, RoutedEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            string scrollGroup = GetScrollGroup(scrollViewer);
            if (!String.IsNullOrEmpty(scrollGroup) && !scrollViewers.ContainsKey(scrollViewer))
            {
                if (horizontalOffsetDictionary.ContainsKey(scrollGroup))
                    scrollViewer.ScrollToHorizontalOffset(horizontalOffsetDictionary[scrollGroup]);
                if (verticalOffsetDictionary.ContainsKey(scrollGroup))
                    scrollViewer.ScrollToVerticalOffset(verticalOffsetDictionary[scrollGroup]);
                scrollViewers.Add(scrollViewer, scrollGroup);
                scrollViewer.ScrollChanged += ScrollChanged;
            }
        }

        /// <summary>
        /// Event Handler for ScrollChanged
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ScrollChanged(object d, ScrollChangedEventArgs e)
        {
            // thera should only be a scroll change if a value has changed
            if (e.VerticalChange != 0 || e.HorizontalChange != 0)
            {
                // get the relevant scrollViewer and synchronize it
                var scrollViewer = d as ScrollViewer;
                // Scrolls applied to followers raise their own ScrollChanged and come back here.
                // The offset comparisons below end that chain once every viewer matches.
                SynchronizeScrollViewers(scrollViewer);
            }
        }

        /// <summary>
        /// Synchronize the ScrollViewer
        /// </summary>
        /// <param name="changedScrollViewer"></param>
        private static void SynchronizeScrollViewers(ScrollViewer changedScrollViewer)
        {
            // get the group name of the changedScrollViewer
            var scrollGroup = scrollViewers[changedScrollViewer];

            // set the new scroll offset for that group in the dictionaries
            verticalOffsetDictionary[scrollGroup] = changedScrollViewer.VerticalOffset;
            // If A scrolls to vertical 120, the group's stored offset becomes 120, and every other
            // viewer in the group is moved to 120.
            horizontalOffsetDictionary[scrollGroup] = changedScrollViewer.HorizontalOffset;

            // set the scroll offset of all ScrollViewers, which belong to the current ScrollGroup
            // except the one that has the event
            foreach (var scrollViewer in scrollViewers
                .Where(s => s.Value == scrollGroup && s.Key != changedScrollViewer))
            {
                // only if the visible area is different
                if (scrollViewer.Key.VerticalOffset != changedScrollViewer.VerticalOffset)
                    scrollViewer.Key.ScrollToVerticalOffset(changedScrollViewer.VerticalOffset);
                // Skipping viewers already at the offset avoids redundant scroll calls, and their
                // events, while the group settles.
                if (scrollViewer.Key.HorizontalOffset != changedScrollViewer.HorizontalOffset)
                    scrollViewer.Key.ScrollToHorizontalOffset(changedScrollViewer.HorizontalOffset);
            }
        }
    }
}
