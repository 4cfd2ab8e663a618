using System;
using System.Windows;
using System.Windows.Media;

namespace Evvevo.POS.WPF.Shared.Helpers
{
    /// <summary>
    /// Finds elements in the visual tree, such as the field an extension names for focus.
    /// </summary>
    public static class ElementFinder
    {
        /// <summary>
        /// Depth-first search below root for an element with the given name whose type is
        /// elementType (or derives from it); null when there is none. A null elementType accepts
        /// any type.
        /// </summary>
        public static DependencyObject FindChildDynamicallyByName(DependencyObject root, string name, Type elementType)
        {
            if (root == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (child is FrameworkElement element && element.Name == name && (elementType == null || elementType.IsInstanceOfType(child)))
                {
                    return child;
                }
                DependencyObject found = FindChildDynamicallyByName(child, name, elementType);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
