/*
 * Defines attached properties that hold DataTemplates for visual states. VisualStateGroupTemplate
 * only stores a template. When VisualStateFromTemplate is set, it instantiates the template and
 * moves the template's visual state groups onto the target element, replacing the element's own
 * groups.
 */
using System.Collections;
using System.Windows;

namespace AlbeLix.Helper
{
    public class VisualStateExtensions : DependencyObject
    {
        public static readonly DependencyProperty VisualStateGroupTemplateProperty =
            DependencyProperty.RegisterAttached(
                "VisualStateGroupTemplate",
                typeof(DataTemplate),
                typeof(VisualStateExtensions),
                new PropertyMetadata(null));

        public static void SetVisualStateGroupTemplate(UIElement element, DataTemplate value)
        {
            element.SetValue(VisualStateGroupTemplateProperty, value);
        }

        public static DataTemplate GetVisualStateGroupTemplate(UIElement element)
        {
            return (DataTemplate)element.GetValue(VisualStateGroupTemplateProperty);
        }

        // Obsolete, but kept for backwards compatibility
        [System.Obsolete("Use attached property `VisualStateGroupTemplate` instead.")]
        public static DataTemplate GetOverWidth(UIElement element)
        {
            // Reads the same attached value as GetVisualStateGroupTemplate.
            return (DataTemplate)element.GetValue(VisualStateGroupTemplateProperty);
        }

        public static readonly DependencyProperty VisualStateFromTemplateProperty =
            DependencyProperty.RegisterAttached(
                "VisualStateFromTemplate",
                typeof(DataTemplate),
                typeof(VisualStateExtensions),
                new PropertyMetadata(null, VisualStateFromTemplateChanged));

        public static void SetVisualStateFromTemplate(UIElement element, DataTemplate value)
        {
            element.SetValue(VisualStateFromTemplateProperty, value);
        }

        public static DataTemplate GetVisualStateFromTemplate(UIElement element)
        {
            return (DataTemplate)element.GetValue(VisualStateFromTemplateProperty);
        }

        /// <summary>
        /// Runs on each change of VisualStateFromTemplate and handles only FrameworkElements. A
        /// null template or null content returns early, which keeps the current groups and skips
        /// UpdateLayout. The template root is cast to FrameworkElement, so a root of another type
        /// throws.
        /// </summary>
        private static void VisualStateFromTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;

            if (element != null)
            {
                IList groups = VisualStateManager.GetVisualStateGroups(element);

                if (groups != null)
                {
                    DataTemplate newTemplate = (DataTemplate)e.NewValue;
                    var content = (FrameworkElement)newTemplate?.LoadContent();
                    if (content == null)
                        return;

                    IList newGroups = VisualStateManager.GetVisualStateGroups(content);
                    // Existing groups are cleared only when the template supplies at least one
                    // group, so a template without groups leaves the element's states untouched.
                    if (newGroups != null && newGroups.Count > 0)
                    {
                        groups.Clear();

                        foreach (var newGroup in newGroups)
                        {
                            groups.Add(newGroup);
                        }
                    }
                }
                // Forces a layout pass so the element reflects any replaced groups. It also runs
                // when the element has no group collection.
                element.UpdateLayout();
            }
        }
    }
}
