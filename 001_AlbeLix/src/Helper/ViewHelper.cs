using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace AlbeLix.Helper
{
    /// <summary>
    /// Provide methods for supporting the creation and managing UI application behaviours.
    /// </summary>
    public static class ViewHelper
    {
        /// <summary>
        /// Tries to find a <see cref="FrameworkElement"/> by its name.
        /// </summary>
        /// <param name="name">A string of letters representing the name or prefix of a <see cref="FrameworkElement"/>.</param>
        /// <param name="startObject">A <see cref="DependencyObject"/> representing the beginning of a visual tree.</param>
        /// <returns>The <see cref="FrameworkElement"/> or null.</returns>
        public static FrameworkElement FindFrameworkElementByName(string name, DependencyObject startObject)
        {
            // Walks upward only, through visual parents, starting with startObject itself;
            // children are never searched.
            while (startObject != null)
            {
                if (startObject is FrameworkElement tmp)
                {
                    if (tmp.Name == name)
                    {
                        return tmp;
                    }
                }
                startObject = VisualTreeHelper.GetParent(startObject);
            }

            return null;

        }

        /// <summary>
        /// Returns a list of <see cref="FrameworkElement"/> with its children from a parent <see cref="FrameworkElement"/>.
        /// </summary>
        /// <param name="parent">An instance of <see cref="FrameworkElement"/> that representing the parent of the tree.</param>
        /// <returns>A list of the parent and its children as <see cref="FrameworkElement"/>.</returns>
        public static List<FrameworkElement> GetAllUiElements(FrameworkElement parent)
        {
            List<FrameworkElement> allUiElements = new List<FrameworkElement>();

            if (parent == null)
            {
                return allUiElements;
            }

            // Add current UI element to list
            allUiElements.Add(parent);

            // Process recursively all child UI elements
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                // Logical children that are not FrameworkElements, such as strings or content
                // objects, become null and add an empty list.
                allUiElements.AddRange(GetAllUiElements(child as FrameworkElement));
            }

            return allUiElements;
        }

        /// <summary>
        /// Returns a list of public <see cref="DependencyProperty"/> from a <see cref="DependencyObject"/> instance that it should have.
        /// </summary>
        /// <param name="dependencyObject">An instance of <see cref="DependencyObject"/> that its <see cref="DependencyProperty"></see> fields should be returned.</param>
        /// <returns>List of available <see cref="DependencyProperty"/></returns>
        public static List<DependencyProperty> GetDependencyProperties(DependencyObject dependencyObject)
        {
            // Reads public static DependencyProperty fields of the runtime type and its base
            // types; attached properties declared on other classes are not found.
            return dependencyObject.GetType()
                .GetFields(System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.Public |
                           System.Reflection.BindingFlags.Static)
                .Where(f => f.FieldType == typeof(DependencyProperty))
                .Select(info => info.GetValue(dependencyObject))
                .OfType<DependencyProperty>()
                .ToList();
        }

        /// <summary>
        /// Provide a method that will ensure a process that should run on GUI/dispatcher thread will be executed on that thread.
        /// </summary>
        /// <param name="action">Action/Method that should called on GUI/dispatcher thread.</param>
        public static void ExecuteOnGuiThread(Action action)
        {
            // Checking if Application instance is running
            if (Application.Current == null)
            {
                // Without an Application, as in tests or a host without WPF, the action runs
                // synchronously on the caller's thread.
                action.Invoke();
                return;
            }

            // Prüfen ob wir bereits im UI Thread sind
            if (Application.Current.Dispatcher.CheckAccess())
            {
                action.Invoke();
            }
            else // wenn nicht, starte Action im UI Thread.
            {
                // BeginInvoke returns right away, so the caller cannot tell when the action ran
                // and never sees its exceptions.
                Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Provide a method that will ensure a process that should run on GUI/dispatcher thread will be executed on that thread and could be awaited.
        /// </summary>
        /// <param name="action">Action/Method that should called on GUI/dispatcher thread.</param>
        public static async System.Threading.Tasks.Task AwaitExecuteOnGuiThread(Action action)
        {
            // Checking if Application instance is running
            if (Application.Current == null)
            {
                // Without an Application the action runs inline and the returned task is already
                // complete.
                action.Invoke();
                return;
            }

            // Start action on GUI thread.
            System.Threading.Tasks.Task task = Application.Current.Dispatcher.BeginInvoke(action).Task;

            // Awaiting the dispatcher task surfaces exceptions thrown by the action to the caller.
            await task;
        }

        /// <summary>
        /// Provide a method that will try to evaluate a language string resource.
        /// </summary>
        /// <param name="resource">Language string resource as key.</param>
        /// <returns>If found language string resource or null.</returns>
        public static string GetLanguageResourceString(string resource)
        {
            if (Application.Current == null)
            {
                return null;
            }

            // The cast throws InvalidCastException if the resource exists but is not a string.
            return (string)Application.Current.TryFindResource(resource);
        }

        /// <summary>
        /// Provide a manually method that will invoke to update the <see cref="CommandManager"/>.
        /// </summary>
        public static void InvalidateCommands()
        {
            // Manually invalidate all commands. See also https://stackoverflow.com/a/31232342
            ExecuteOnGuiThread(CommandManager.InvalidateRequerySuggested);
        }

        #region FindChild Methods

        /// <summary>
        /// Tries to find a child inside <see cref="DependencyObject"/> as tree.
        /// </summary>
        /// <param name="parent">A <see cref="DependencyObject"/> as the root of the tree.</param>
        /// <param name="childName">A string that represents a child name.</param>
        /// <typeparam name="T">The type of the object that should found.</typeparam>
        /// <returns>The object instance of child.</returns>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            // Confirm parent and childName are valid.
            if (parent == null) return null;

            // Depth-first search over visual children; the first match in child order wins.
            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                // If the child is not of the request child type child
                if (!(child is T childType))
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null)
                    {
                        break;
                    }
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // If the child's name is set for search
                    if (child is FrameworkElement frameworkElement && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = childType;
                        break;
                    }

                    // A child of the requested type with another name is searched further down.
                    foundChild = FindChild<T>(child, childName);
                    if (foundChild != null) break;
                }
                else
                {
                    // child element found.
                    foundChild = childType;
                    break;
                }
            }

            // Returns null for a null parent, a leaf, or no match. An empty childName matches the
            // first element of type T.
            return foundChild;
        }

        /// <summary>
        /// Tries to a visual parent of the current object as tree.
        /// </summary>
        /// <param name="child">A <see cref="DependencyObject"/> as the child of the tree.</param>
        /// <typeparam name="T">The type of the object that should found.</typeparam>
        /// <returns>The object instance of child.</returns>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            // get parent item
            DependencyObject childObject = VisualTreeHelper.GetParent(child);

            // we've reached the end of the tree
            if (childObject == null) return null;

            // check if the parent matches the type we're looking for
            if (childObject is T parent)
            {
                return parent;
            }

            // The search starts at the parent, so the child itself is never returned even if it is
            // of type T.
            return FindVisualParent<T>(childObject);
        }

        /// <summary>
        /// Find a <see cref="DependencyObject"/> in the visual tree of the UI to invalidate.
        /// </summary>
        /// <typeparam name="T">The type of the object that should found.</typeparam>
        /// <param name="depObj">The <see cref="DependencyObject"/> to find.</param>
        /// <returns>Found child <see cref="DependencyObject"/> or null.</returns>
        public static T FindChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            // Depth-first: each child's whole subtree is searched before its next sibling.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                T childItem = child as T ?? FindChild<T>(child);

                if (childItem != null) return childItem;
            }

            return null;
        }

        #endregion
    }
}
