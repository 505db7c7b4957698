/*
 * A reusable WPF element that keeps two values in step, so that a change to either one is copied
 * to the other. Source and Target both bind two-way by default and update on every property
 * change. OnPropertyChanged copies the new value across to the other property.
 */
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Bindings {
  public class ExtendedBinding : FrameworkElement {
    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(object), typeof(ExtendedBinding), new FrameworkPropertyMetadata {
      BindsTwoWayByDefault = true,
      DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
    });
    public static readonly DependencyProperty TargetProperty = DependencyProperty.Register("Target", typeof(object), typeof(ExtendedBinding), new FrameworkPropertyMetadata {
      BindsTwoWayByDefault = true,
      DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
    });

    public object Source {
      get { return GetValue(SourceProperty); }
      set { SetValue(SourceProperty, value); }
    }

    public object Target {
      get { return GetValue(TargetProperty); }
      set { SetValue(TargetProperty, value); }
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
      base.OnPropertyChanged(e);

      if (e.Property.Name == SourceProperty.Name) {
        // The != here compares object references. After one copy the two properties hold the same
        // reference, so the second property's change notification finds them equal and stops
        // instead of copying back again.
        if (Source != Target) Target = Source;
      } else if (e.Property.Name == TargetProperty.Name) {
        if (Source != Target) Source = Target;
      }
    }
  }
}
