/*
 * Keeps a WPF text box and a LorsarixFormattedText model in step, with toolbar controls for font
 * family, size, bold, italic, alignment, colour and underline. The toolbar handlers write each
 * change to both the model (when one is set) and textBox1. Assigning a model, or a change the
 * model reports (it raises PropertyChanged only for FontSize and Underline), goes through
 * UpdateFromFormattedText. That method copies every model value into textBox1 and then calls
 * UpdateSelection, which sets the toolbar states. The property callback moves the PropertyChanged
 * subscription from the old model to the new one, so only the current model drives the control.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using WatermarkCreator.Model;
using System.ComponentModel;
using Xceed.Wpf.Toolkit;
using Util;
using MeldeFen.Misc;

namespace MeldeFen
{
  /// <summary>
  /// A UserControl to create a multi-line text block with text formatted. In effect a small
  /// richtext editor with a simple toolbar.
  /// </summary>
  public partial class FormattedTextBox : UserControl
  {
    /// <summary>
    /// Defaults to null; every assignment goes through OnFormattedTextPropertyChanged, which also
    /// runs for the initial model set in the constructor.
    /// </summary>
    public static readonly DependencyProperty FormattedTextProperty =
        DependencyProperty.Register("FormattedText",
        typeof(LorsarixFormattedText), typeof(FormattedTextBox),
        new UIPropertyMetadata(null, OnFormattedTextPropertyChanged));

    /// <summary>
    /// Replacing this object rewrites the text box and moves the PropertyChanged handler to the
    /// new object.
    /// </summary>
    public LorsarixFormattedText FormattedText
    {
      get { return (LorsarixFormattedText)GetValue(FormattedTextProperty); }
      set { SetValue(FormattedTextProperty, value); }
    }

    /// <summary>
    /// The change callback forwards the menu to the inner textBox1, so the menu appears over the
    /// text area rather than only on the user control.
    /// </summary>
    public static readonly DependencyProperty ContextMenuProperty =
      DependencyProperty.Register("ContextMenu",
      typeof(System.Windows.Controls.ContextMenu), typeof(FormattedTextBox),
      new UIPropertyMetadata(null, OnContextMenuPropertyChanged));

    public ContextMenu ContextMenu
    {
      get { return (ContextMenu)GetValue(ContextMenuProperty); }
      set { SetValue(ContextMenuProperty, value); }
    }

    /// <summary>
    /// Gets a list of font sizes for bindings, etc
    /// </summary>
    public static double[] FontSizes
    {
      get
      {
          // A new array is built on each get, so no caller can alter the list another caller sees.
          // UpdateSelectedFontSize matches textBox1.FontSize against these values, so a typed size
          // such as 13 matches no item.
          return new double[]{8,9,10,11,12,14,18,24,30,36,48,60,72,96};
      }
    }


    public FormattedTextBox()
    {
      InitializeComponent();
      // populate available font names; we can sort in XAML
      this._cmbFontFamilies.ItemsSource = FontUtils.Families.OrderBy(fontFamily => fontFamily.Source);
      // Assigning here fires OnFormattedTextPropertyChanged, which copies these values into
      // textBox1 and then attaches the PropertyChanged handler.
      FormattedText = new LorsarixFormattedText()
      {
        Text = "",
        FontFamily = "Arial",
        FontSize = 18,
        FontWeight = FontWeights.Normal,
        FontStyle = FontStyles.Normal,
        Alignment = TextAlignment.Left,
        ForegroundColor = Colors.Black,
        Underline = true
      };
      UpdateSelection();

    }

    private void FormattedText_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Runs only when the model changes FontSize or Underline, and then re-reads the whole model
      // rather than just the changed property.
      UpdateFromFormattedText(this.FormattedText);
    }


    private void ToolBar_Loaded(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Most of these read from textBox1, but UpdateSelectedColor and UpdateUnderline read from
    /// FormattedText. UpdateTextAlignment also writes back into the model.
    /// </summary>
    public void UpdateSelection()
    {
      UpdateSelectedFontFamily();
      UpdateSelectedFontSize();
      UpdateSelectedFontWeight();
      UpdateSelectedFontStyle();
      UpdateTextAlignment();
      UpdateSelectedColor();
      UpdateUnderline();
    }

    /// <summary>
    /// Update UI to show match currently selected text's style.
    /// </summary>
    private void UpdateSelectedFontStyle()
    {
      // Only exact Italic checks the button, so Oblique text shows as unchecked.
      this.toggleButtonItalic.IsChecked = (this.textBox1.FontStyle == FontStyles.Italic);
    }

    /// <summary>
    /// Update UI to show match the currently selected text's font.
    /// </summary>
    private void UpdateSelectedFontFamily()
    {
      // update the font size and family dropdowns
      var currentFontFamily = this.textBox1.FontFamily;
      if (currentFontFamily != null)
      {
        this._cmbFontFamilies.SelectedItem = currentFontFamily;
      }
      // make sure a font size is selected if the value is "legal"
      this.comboBoxFontSizes.ItemsSource = FontSizes;
    }

    private void UpdateSelectedFontSize()
    {
      // Compares the boxed double against the array items, so 18 selects the 18 entry while 18.5
      // selects nothing.
      this.comboBoxFontSizes.SelectedItem = this.textBox1.FontSize;
    }

    private void UpdateSelectedFontWeight()
    {
      this._btnBold.IsChecked = (this.textBox1.FontWeight == FontWeights.Bold);
    }

    /// <summary>
    /// Update UI to show currently selected alignment.
    /// </summary>
    private void UpdateTextAlignment()
    {
      // Besides setting the three buttons so exactly one is checked, this stores the alignment in
      // the model. Justify has no button, so it is shown and stored as Left.
      switch (this.textBox1.TextAlignment)
      {
        case TextAlignment.Center:
          if (this.FormattedText != null)
            this.FormattedText.Alignment = TextAlignment.Center;
          this.toggleButtonAlignLeft.IsChecked = false;
          this.toggleButtonAlignCenter.IsChecked = true;
          this.toggleButtonAlignRight.IsChecked = false;
          break;
        case TextAlignment.Justify:
          if (this.FormattedText != null)
            this.FormattedText.Alignment = TextAlignment.Left;
          this.toggleButtonAlignLeft.IsChecked = true;
          this.toggleButtonAlignCenter.IsChecked = false;
          this.toggleButtonAlignRight.IsChecked = false;
          break;
        case TextAlignment.Left:
          if (this.FormattedText != null)
            this.FormattedText.Alignment = TextAlignment.Left;
          this.toggleButtonAlignLeft.IsChecked = true;
          this.toggleButtonAlignCenter.IsChecked = false;
          this.toggleButtonAlignRight.IsChecked = false;
          break;
        case TextAlignment.Right:
          if (this.FormattedText != null)
            this.FormattedText.Alignment = TextAlignment.Right;
          this.toggleButtonAlignLeft.IsChecked = false;
          this.toggleButtonAlignCenter.IsChecked = false;
          this.toggleButtonAlignRight.IsChecked = true;
          break;

      }
    }

    /// <summary>
    /// Change the Rich Text to match latest formatting.
    /// </summary>
    private static void OnFormattedTextPropertyChanged(DependencyObject source,
          DependencyPropertyChangedEventArgs e)
    {
      var fe = source as FormattedTextBox;
      if (fe != null)
      {
        var oldFormat = (LorsarixFormattedText)e.OldValue;
        // The handler is detached from the old model before the new one is attached, so a replaced
        // model can no longer rewrite this control.
        if (oldFormat != null)
          oldFormat.PropertyChanged -= fe.FormattedText_PropertyChanged;
        var newFormat = (LorsarixFormattedText)e.NewValue;
        fe.UpdateFromFormattedText(newFormat);
        if (newFormat != null)
          newFormat.PropertyChanged += fe.FormattedText_PropertyChanged;
      }
    }

    private void UpdateFromFormattedText(LorsarixFormattedText newFormat)
    {
      // A null model leaves the text box showing whatever it had.
      if (newFormat == null)
        return;

      this.textBox1.Text = newFormat.Text;
      // A null or empty family name falls back to Arial, because FontFamily needs a name.
      if (string.IsNullOrEmpty(newFormat.FontFamily))
      {
        this.textBox1.FontFamily = new FontFamily("Arial");
      }
      else
      {
        this.textBox1.FontFamily = new FontFamily(newFormat.FontFamily);
      }
      this.textBox1.FontSize = newFormat.FontSize;
      this.textBox1.FontWeight = newFormat.FontWeight;
      this.textBox1.FontStyle = newFormat.FontStyle;
      this.textBox1.TextAlignment = newFormat.Alignment;
      this.textBox1.Foreground = new SolidColorBrush(newFormat.ForegroundColor);
      this.textBox1.TextDecorations = newFormat.Underline ? TextDecorations.Underline : null;
      // Runs last so the toolbar reflects the values just copied. Its UpdateUnderline step applies
      // the decorations from the model once more.
      UpdateSelection();
    }


    private static void OnContextMenuPropertyChanged(DependencyObject source,
              DependencyPropertyChangedEventArgs e)
    {
      var fe = source as FormattedTextBox;
      if (fe != null)
      {
        fe.textBox1.ContextMenu = (System.Windows.Controls.ContextMenu)e.NewValue;
      }
    }

    private void FontFamily_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Only a FontFamily item is applied; other items, or a selection that only removes an item,
      // are ignored.
      if (e.AddedItems.Count > 0 && e.AddedItems[0] is System.Windows.Media.FontFamily)
      {
        var fontFamily = e.AddedItems[0] as System.Windows.Media.FontFamily;
        if (this.FormattedText != null)
        {
          // The model keeps the family as a string, which UpdateFromFormattedText later turns back
          // into a FontFamily.
          this.FormattedText.FontFamily = fontFamily.ToString();
        }
        this.textBox1.FontFamily = fontFamily;
      }
    }

    private void FontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (e.AddedItems.Count > 0)
      {
        // The cast assumes the items are doubles, as supplied by the FontSizes array.
        var fontSize = (double)e.AddedItems[0];

        if (this.FormattedText != null)
        {
          // A different size raises the model's PropertyChanged, which resyncs all of textBox1
          // from the model through FormattedText_PropertyChanged.
          this.FormattedText.FontSize = fontSize;
        }
        this.textBox1.FontSize = fontSize;
      }
    }

    private void _btnBold_Click(object sender, RoutedEventArgs e)
    {
      // Toggles on the text box's current weight, not the button state, so any other weight (for
      // example SemiBold) becomes Bold.
      if (this.textBox1.FontWeight == FontWeights.Bold)
      {
        if (FormattedText != null)
        {
          FormattedText.FontWeight = FontWeights.Normal;
        }
        this.textBox1.FontWeight = FontWeights.Normal;
        this._btnBold.IsChecked = false;
      }
      else
      {
        if (FormattedText != null)
        {
          FormattedText.FontWeight = FontWeights.Bold;
        }
        this.textBox1.FontWeight = FontWeights.Bold;
        this._btnBold.IsChecked = true;
      }
    }

    private void toggleButtonItalic_Click(object sender, RoutedEventArgs e)
    {
      // Any style other than Normal, including Oblique, switches back to Normal.
      if (this.textBox1.FontStyle == FontStyles.Normal)
      {
        if (FormattedText != null)
        {
          FormattedText.FontStyle = FontStyles.Italic;
        }
        this.textBox1.FontStyle = FontStyles.Italic;
        this.toggleButtonItalic.IsChecked = true;
      }
      else
      {
        if (FormattedText != null)
        {
          FormattedText.FontStyle = FontStyles.Normal;
        }
        this.textBox1.FontStyle = FontStyles.Normal;
        this.toggleButtonItalic.IsChecked = false;
      }
    }

    private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
    {
      // The model's Text setter raises no notification, so this copy does not loop back into
      // UpdateFromFormattedText.
      if (FormattedText != null)
        this.FormattedText.Text = this.textBox1.Text;
    }

    private void toggleButtonAlignLeft_Click(object sender, RoutedEventArgs e)
    {
      // UpdateTextAlignment then stores the alignment in the model and sets the three buttons to
      // match.
      this.textBox1.TextAlignment = TextAlignment.Left;
      UpdateTextAlignment();
    }

    private void toggleButtonAlignCenter_Click(object sender, RoutedEventArgs e)
    {
      this.textBox1.TextAlignment = TextAlignment.Center;
      UpdateTextAlignment();
    }

    private void toggleButtonAlignRight_Click(object sender, RoutedEventArgs e)
    {
      this.textBox1.TextAlignment = TextAlignment.Right;
      UpdateTextAlignment();
    }

    private void ColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
    {
      // update the rich text box foreground
      if (this.FormattedText != null)
        this.FormattedText.ForegroundColor = e.NewValue;

      // apply to the selection
      this.textBox1.Foreground = new SolidColorBrush(this.colorPicker.SelectedColor);

      // update drop down to show latest color when updating from the context menu
      if (sender != this.colorPicker)
      {
        // The picker is refreshed from the model only when the change came from elsewhere, such as
        // the context menu.
        UpdateSelectedColor();
      }
    }

    private void UpdateSelectedColor()
    {
      if (this.FormattedText != null)
        this.colorPicker.SelectedColor = this.FormattedText.ForegroundColor;
    }

    private void UpdateUnderline()
    {
      // Without a model the decorations and the button keep their current state.
      if (FormattedText == null)
        return;
      if (FormattedText.Underline)
      {
        textBox1.TextDecorations = TextDecorations.Underline;
        toggleButtonUnderline.IsChecked = true;
      }
      else
      {
        textBox1.TextDecorations = null;
        toggleButtonUnderline.IsChecked = false;
      }
    }

    private void _cmbFontFamilies_TextInput(object sender, TextCompositionEventArgs e)
    {
    }

    private void comboBoxFontSizes_TextChanged(object sender, TextChangedEventArgs e)
    {
      string txt = comboBoxFontSizes.Text;
      // Three cases follow. Text with a leading space is trimmed and assigned back. A positive
      // number is applied, clamped to MaxFontSize, so 50000 becomes 35791. Other non-empty text,
      // including 0 or -5, reverts to the current size. Empty text is left alone.
      double parseSize = 0; // test against upper defined bounds to not exceed

      if (!string.IsNullOrEmpty(txt) && txt.StartsWith(" "))
      {
        // when checking found no_op for space after, because probably ends in popping to 1 char sent to check
        // this will verify in the event that [space] gets inserted at start, will remove but still parse as well
        comboBoxFontSizes.Text = txt.Trim();
      }
      else if (double.TryParse(txt, out parseSize) && parseSize > 0)
      {
        // The model is given the same clamped size as the text box, so the two agree.
        if (this.FormattedText != null)
        {
          // Sizes above MaxFontSize are clamped to it, e.g. 50000.
          if (parseSize <= Definitions.MaxFontSize) this.FormattedText.FontSize = parseSize;
          else FormattedText.FontSize = Definitions.MaxFontSize;
        }
        // If the text box rejects the size, it is set to MaxFontSize instead.
        try
        {
          if (parseSize <= Definitions.MaxFontSize) this.textBox1.FontSize = parseSize;
          else this.textBox1.FontSize = Definitions.MaxFontSize;
        }
        catch (Exception ex)
        {
          // min/max levels apparently also capped by screen resolution
          this.textBox1.FontSize = Definitions.MaxFontSize;
        }
      }
      else if (!string.IsNullOrEmpty(txt))
      {
        // Restores the model and the box text from textBox1. For example, "abc" typed over 18
        // turns back into "18".
        if (this.FormattedText != null)
        {
          this.FormattedText.FontSize = this.textBox1.FontSize;
        }
        this.comboBoxFontSizes.Text = this.textBox1.FontSize.ToString();
      }
    }

    private void toggleButtonUnderline_Click(object sender, RoutedEventArgs e)
    {
      // A three-state button can report null; the click is then ignored and nothing changes.
      if (!toggleButtonUnderline.IsChecked.HasValue)
      {
        return;
      }
      else if (toggleButtonUnderline.IsChecked.Value)
      {
        textBox1.TextDecorations = TextDecorations.Underline;
        if (FormattedText != null)
          FormattedText.Underline = true;
      }
      else
      {
        textBox1.TextDecorations = null;
        if (FormattedText != null)
          FormattedText.Underline = false;
      }
    }

    public void InsertString(string stringToInsert)
    {
      // The string goes into the text box at the caret. The text box's TextChanged handler then
      // copies the new text into the model.
      MeldeFen.Util.ControlHelper.InsertStringIntoTextBox(textBox1, stringToInsert);
    }


  }
}
