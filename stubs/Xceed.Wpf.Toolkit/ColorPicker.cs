// Stand-in for the Extended WPF Toolkit's ColorPicker, which cannot be had here (no registry serves
// the package). It holds only what MeldeFen uses: a list of the named colours, SelectedColor and
// SelectedColorChanged.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// A drop-down of the named colours of <see cref="Colors"/>, each shown as a swatch of its colour.
  /// </summary>
  public class ColorPicker : ComboBox
  {
    public static readonly DependencyProperty SelectedColorProperty =
      DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
      new PropertyMetadata(OnSelectedColorPropertyChanged));

    public static readonly RoutedEvent SelectedColorChangedEvent =
      EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble,
      typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

    /// <summary>
    /// The list holds only the properties of Colors; the toolkit's picker also offers standard and
    /// recent colours and an advanced mode.
    /// </summary>
    public ColorPicker()
    {
      ItemsSource = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static)
        .Select(property => new SolidColorBrush((Color)property.GetValue(null, null))).ToList();
      var swatch = new FrameworkElementFactory(typeof(Rectangle));
      swatch.SetValue(WidthProperty, 24.0);
      swatch.SetValue(HeightProperty, 14.0);
      swatch.SetBinding(Shape.FillProperty, new Binding());
      ItemTemplate = new DataTemplate { VisualTree = swatch };
    }

    public Color SelectedColor
    {
      get { return (Color)GetValue(SelectedColorProperty); }
      set { SetValue(SelectedColorProperty, value); }
    }

    public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
    {
      add { AddHandler(SelectedColorChangedEvent, value); }
      remove { RemoveHandler(SelectedColorChangedEvent, value); }
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
      base.OnSelectionChanged(e);
      var brush = SelectedItem as SolidColorBrush;
      if (brush != null)
        SelectedColor = brush.Color;
    }

    private static void OnSelectedColorPropertyChanged(DependencyObject source,
      DependencyPropertyChangedEventArgs e)
    {
      var picker = (ColorPicker)source;
      var newColor = (Color)e.NewValue;
      var shown = picker.SelectedItem as SolidColorBrush;
      if (shown == null || shown.Color != newColor)
        picker.SelectedItem = picker.Items.Cast<SolidColorBrush>().FirstOrDefault(brush => brush.Color == newColor);
      picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, newColor,
        SelectedColorChangedEvent));
    }
  }
}
