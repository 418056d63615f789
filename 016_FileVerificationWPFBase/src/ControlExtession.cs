using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FileVerification.WPFBase
{
    /// <summary>
    /// Small helpers on WPF controls.
    /// </summary>
    public static class ControlExtession
    {
        /// <summary>
        /// Lets command run handler on element.
        /// </summary>
        public static void BindCommand(UIElement element, ICommand command, ExecutedRoutedEventHandler handler)
        {
            // The binding is added to the element, so the handler runs when the command is routed
            // to that element or to one of its descendants.
            element.CommandBindings.Add(new CommandBinding(command, handler));
        }

        /// <summary>
        /// Selects, and brings into view, the tree item that shows item; false when no item shows it.
        /// </summary>
        public static bool SelectObject(this ItemsControl tree, object item)
        {
            var container = FindContainer(tree, item);
            if (container != null)
            {
                container.IsSelected = true;
                container.BringIntoView();
            }
            return container != null;
        }

        private static TreeViewItem FindContainer(ItemsControl parent, object item)
        {
            if (parent == null)
            {
                return null;
            }

            // ContainerFromItem only searches this level's own items, so nested items are reached
            // through the recursion below.
            if (parent.ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem found)
            {
                return found;
            }

            foreach (var child in parent.Items)
            {
                // Children whose containers have not been generated return null here and are
                // skipped, along with everything beneath them.
                if (parent.ItemContainerGenerator.ContainerFromItem(child) is TreeViewItem childItem)
                {
                    // A child's item containers exist only once it is expanded and laid out. It is
                    // opened, and UpdateLayout forces them to generate, before searching it.
                    var expanded = childItem.IsExpanded;
                    childItem.IsExpanded = true;
                    childItem.UpdateLayout();
                    found = FindContainer(childItem, item);
                    if (found != null)
                    {
                        return found;
                    }

                    // The earlier state is restored only on a miss. The path to a found item stays
                    // expanded so that the item can be seen.
                    childItem.IsExpanded = expanded;
                }
            }

            return null;
        }
    }
}
