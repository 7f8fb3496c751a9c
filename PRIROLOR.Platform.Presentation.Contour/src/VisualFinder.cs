using System.Windows;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    // Helper for finding child or parents visual objects.
    public static class VisualFinder
    {
        // Method for finding first visual parent of the specified DependencyObject type.
        public static T FindFirstVisualParentOfType<T>(this DependencyObject child)
            where T: DependencyObject
        {
            // The element itself counts as a match, so a T passed in is returned unchanged.
            if (child is T)
                return child as T;
            // Only a FrameworkElement carries Parent and TemplatedParent; any other element ends
            // the search with null, even when it has a visual parent.
            FrameworkElement fe = child as FrameworkElement;
            if (fe == null)
                return null;
            
            // Try using the templace parent if exist
            DependencyObject parent = fe.Parent;
            // The logical parent is tried before the templated parent, and the visual tree is used
            // only when both are missing.
            if (parent == null)
                parent = fe.TemplatedParent;
            // Finally try using the visual parent
            if (parent == null)
                parent = VisualTreeHelper.GetParent(child);
            return FindFirstVisualParentOfType<T>(parent);
        }

        // Method for finding first visual child of the specified DependencyObject type.
        public static T FindFirstVisualChildOfType<T>(this DependencyObject parent)
            where T: DependencyObject
        {
            if (parent == null)
                return null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            if (childrenCount == 0)
                return null;

            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child != null)
                {
                    if (child is T)
                        return child as T;
                    else
                    {
                        // Depth-first: a match deep inside an earlier child wins over a direct
                        // match in a later sibling.
                        DependencyObject foundChild = FindFirstVisualChildOfType<T>(child) as DependencyObject;
                        if (foundChild != null)
                            return foundChild as T;
                    }
                }
            }
            return null;
        }
    }
}
