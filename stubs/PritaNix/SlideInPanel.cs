// Working replacement for the maker's PritaNix controls library, which can't be had here:
// a panel that lays its children over each other and shows only the child whose Name equals
// SelectedName.
using System;
using System.Windows;
using System.Windows.Controls;

namespace PritaNix.Controls.Panels
{
    public class SlideInPanel : Panel
    {
        public static readonly DependencyProperty SelectedNameProperty = DependencyProperty.Register(
            nameof(SelectedName), typeof(string), typeof(SlideInPanel),
            new FrameworkPropertyMetadata(null, (d, e) => ((SlideInPanel)d).ShowSelected()));

        public string SelectedName
        {
            get => (string)GetValue(SelectedNameProperty);
            set => SetValue(SelectedNameProperty, value);
        }

        private void ShowSelected()
        {
            foreach (UIElement child in InternalChildren)
                child.Visibility = (child as FrameworkElement)?.Name == SelectedName ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            ShowSelected();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var size = new Size();
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(availableSize);
                size = new Size(Math.Max(size.Width, child.DesiredSize.Width), Math.Max(size.Height, child.DesiredSize.Height));
            }
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
