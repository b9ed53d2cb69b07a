/*
 * Each test builds a fresh FormattedTextBox on its own STA thread through OnSta and finds the
 * inner parts by name with FindName. It then drives them as a user would: setting text, setting
 * selections, toggling buttons through Click and typing font sizes through TypeFontSize.
 * Afterwards it checks both the model held in FormattedText and the inner TextBox named textBox1.
 * Exceptions thrown on the worker thread are carried back to the test thread, so assertion
 * failures reach xUnit. FontUtilsLists is the only test that does not use OnSta.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using MeldeFen.Misc;
using Util;
using WatermarkCreator.Model;
using Xceed.Wpf.Toolkit;
using Xunit;

namespace MeldeFen.Tests
{
  /// <summary>
  /// Drives FormattedTextBox as a host program and a user would. WPF controls need an STA thread,
  /// so every test runs its body on one.
  /// </summary>
  public class FormattedTextBoxTests
  {
    /// <summary>
    /// The box is created inside the thread because a WPF object can only be used on the thread
    /// that made it. Join blocks until the body ends, so the test does not finish early.
    /// </summary>
    private static void OnSta(Action<FormattedTextBox, TextBox> body)
    {
      Exception failure = null;
      var thread = new Thread(() =>
      {
        try
        {
          var box = new FormattedTextBox();
          body(box, (TextBox)box.FindName("textBox1"));
        }
        catch (Exception ex)
        {
          // Without this catch, an unhandled exception on a worker thread would end the process
          // instead of failing one test. The value is read only after Join, which makes the write
          // visible.
          failure = ex;
        }
      });
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
      thread.Join();
      if (failure != null)
        throw new Exception("failed on the STA thread", failure);
    }

    /// <summary>
    /// Raising ClickEvent directly does not run ToggleButton's own toggle, so IsChecked is flipped
    /// by hand first. The click handler under test then sees the new state. A null IsChecked stays
    /// null, because !null is null.
    /// </summary>
    private static void Click(FormattedTextBox box, string name)
    {
      var button = (ToggleButton)box.FindName(name);
      button.IsChecked = !button.IsChecked;
      button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
    }

    /// <summary>
    /// Setting Text alone gives no TextChanged here, so the event is raised on the combo box itself
    /// to reach the handler that parses typed sizes.
    /// </summary>
    private static void TypeFontSize(ComboBox sizes, string typed)
    {
      sizes.Text = typed;
      sizes.RaiseEvent(new TextChangedEventArgs(TextBoxBase.TextChangedEvent, UndoAction.None));
    }

    private static bool? IsChecked(FormattedTextBox box, string name)
    {
      return ((ToggleButton)box.FindName(name)).IsChecked;
    }

    private static Color TextColor(TextBox text)
    {
      return ((SolidColorBrush)text.Foreground).Color;
    }

    [Fact]
    public void ShowsDefaultThenLoadedFormat()
    {
      OnSta((box, text) =>
      {
        var sizes = (ComboBox)box.FindName("comboBoxFontSizes");
        Assert.Equal(FormattedTextBox.FontSizes, sizes.Items.Cast<double>());
        // Before any format is loaded, the text box shows Arial at size 18 with underline.
        Assert.Equal("Arial", text.FontFamily.Source);
        Assert.Equal(18, text.FontSize);
        Assert.Equal(TextDecorations.Underline, text.TextDecorations);

        box.FormattedText = new LorsarixFormattedText()
        {
          Text = "Watermark",
          FontFamily = "Times New Roman",
          FontSize = 24,
          FontWeight = FontWeights.Bold,
          FontStyle = FontStyles.Italic,
          Alignment = TextAlignment.Center,
          ForegroundColor = Colors.Red,
          Underline = false
        };

        Assert.Equal("Watermark", text.Text);
        Assert.Equal("Times New Roman", text.FontFamily.Source);
        Assert.Equal(24, text.FontSize);
        Assert.Equal(FontWeights.Bold, text.FontWeight);
        Assert.Equal(FontStyles.Italic, text.FontStyle);
        Assert.Equal(TextAlignment.Center, text.TextAlignment);
        Assert.Equal(Colors.Red, TextColor(text));
        // Underline false clears TextDecorations to null rather than to an empty collection.
        Assert.Null(text.TextDecorations);
        // The toggle buttons follow the loaded format as well, not just the text.
        Assert.True(IsChecked(box, "_btnBold"));
        Assert.True(IsChecked(box, "toggleButtonItalic"));
        Assert.True(IsChecked(box, "toggleButtonAlignCenter"));
        Assert.False(IsChecked(box, "toggleButtonUnderline"));
      });
    }

    [Fact]
    public void TypingWritesModelText()
    {
      OnSta((box, text) =>
      {
        text.Text = "typed";
        Assert.Equal("typed", box.FormattedText.Text);
      });
    }

    [Fact]
    public void PickedFontFamilyReachesModelAndText()
    {
      OnSta((box, text) =>
      {
        var families = (ComboBox)box.FindName("_cmbFontFamilies");
        // Any family other than Arial, the default, is taken so that the selection really changes.
        var picked = families.Items.Cast<FontFamily>().First(family => family.Source != "Arial");
        families.SelectedItem = picked;
        Assert.Equal(picked.Source, box.FormattedText.FontFamily);
        // The text box gets the very FontFamily instance from the list, while the model keeps only
        // its Source name.
        Assert.Same(picked, text.FontFamily);
      });
    }

    [Fact]
    public void FontSizeIsPickedTypedClampedOrReverted()
    {
      OnSta((box, text) =>
      {
        var sizes = (ComboBox)box.FindName("comboBoxFontSizes");
        // The items are doubles, so the selection must be 36.0; a boxed int 36 is not equal to any
        // of them.
        sizes.SelectedItem = 36.0;
        Assert.Equal(36, box.FormattedText.FontSize);
        Assert.Equal(36, text.FontSize);

        // 50000 is clamped to Definitions.MaxFontSize in both the model and the text box rather
        // than being rejected.
        TypeFontSize(sizes, "50000");
        Assert.Equal(Definitions.MaxFontSize, box.FormattedText.FontSize);
        Assert.Equal(Definitions.MaxFontSize, text.FontSize);

        // Text that does not parse is replaced by the current size as a string, and the model
        // keeps its earlier size.
        TypeFontSize(sizes, "abc");
        Assert.Equal(text.FontSize.ToString(), sizes.Text);
        Assert.Equal(Definitions.MaxFontSize, box.FormattedText.FontSize);
      });
    }

    [Fact]
    public void BoldItalicUnderlineToggle()
    {
      OnSta((box, text) =>
      {
        // The weight starts out normal, so the first click makes the text bold and the second
        // click makes it normal again.
        Click(box, "_btnBold");
        Assert.Equal(FontWeights.Bold, box.FormattedText.FontWeight);
        Assert.Equal(FontWeights.Bold, text.FontWeight);
        Click(box, "_btnBold");
        Assert.Equal(FontWeights.Normal, box.FormattedText.FontWeight);
        Assert.Equal(FontWeights.Normal, text.FontWeight);

        Click(box, "toggleButtonItalic");
        Assert.Equal(FontStyles.Italic, box.FormattedText.FontStyle);
        Assert.Equal(FontStyles.Italic, text.FontStyle);
        Click(box, "toggleButtonItalic");
        Assert.Equal(FontStyles.Normal, box.FormattedText.FontStyle);
        Assert.Equal(FontStyles.Normal, text.FontStyle);

        // Underline starts on by default, so here the first click turns it off.
        Click(box, "toggleButtonUnderline");
        Assert.False(box.FormattedText.Underline);
        Assert.Null(text.TextDecorations);
        Click(box, "toggleButtonUnderline");
        Assert.True(box.FormattedText.Underline);
        Assert.Equal(TextDecorations.Underline, text.TextDecorations);
      });
    }

    [Fact]
    public void AlignmentChecksOnlyItsButton()
    {
      OnSta((box, text) =>
      {
        // Each click leaves only its own alignment button checked, so Right gives false, false,
        // true in left, centre, right order.
        Click(box, "toggleButtonAlignRight");
        Assert.Equal(TextAlignment.Right, text.TextAlignment);
        Assert.Equal(TextAlignment.Right, box.FormattedText.Alignment);
        Assert.Equal(new bool?[] { false, false, true }, AlignmentButtons(box));

        Click(box, "toggleButtonAlignLeft");
        Assert.Equal(TextAlignment.Left, text.TextAlignment);
        Assert.Equal(TextAlignment.Left, box.FormattedText.Alignment);
        Assert.Equal(new bool?[] { true, false, false }, AlignmentButtons(box));
      });
    }

    private static bool?[] AlignmentButtons(FormattedTextBox box)
    {
      return new[] { "toggleButtonAlignLeft", "toggleButtonAlignCenter", "toggleButtonAlignRight" }
        .Select(name => IsChecked(box, name)).ToArray();
    }

    [Fact]
    public void PickedColourStaysAfterOtherChanges()
    {
      // A later size change must not reset the foreground to another colour.
      OnSta((box, text) =>
      {
        ((ColorPicker)box.FindName("colorPicker")).SelectedColor = Colors.Blue;
        Assert.Equal(Colors.Blue, box.FormattedText.ForegroundColor);
        Assert.Equal(Colors.Blue, TextColor(text));

        ((ComboBox)box.FindName("comboBoxFontSizes")).SelectedItem = 36.0;
        Assert.Equal(Colors.Blue, TextColor(text));
      });
    }

    [Fact]
    public void ModelChangesShowInTextBoxOnce()
    {
      OnSta((box, text) =>
      {
        int raised = 0;
        box.FormattedText.PropertyChanged += (sender, e) => raised++;
        // Both values differ from the defaults of 18 and underline on, so each of these two
        // assignments raises PropertyChanged once.
        box.FormattedText.FontSize = 30;
        box.FormattedText.Underline = false;
        Assert.Equal(30, text.FontSize);
        Assert.Null(text.TextDecorations);

        // Assigning the same values again raises nothing, so the count stays at 2.
        box.FormattedText.FontSize = 30;
        box.FormattedText.Underline = false;
        Assert.Equal(2, raised);
      });
    }

    [Fact]
    public void ContextMenuGoesToTextBox()
    {
      OnSta((box, text) =>
      {
        var menu = new ContextMenu();
        box.ContextMenu = menu;
        // The menu set on the box is handed on as the same instance to the inner text box.
        Assert.Same(menu, text.ContextMenu);
      });
    }

    [Fact]
    public void InsertStringGoesAtCaret()
    {
      OnSta((box, text) =>
      {
        // With "ad" and the caret at 1, inserting "bc" gives "abcd" and moves the caret to 1 + 2 =
        // 3, just after the inserted text.
        text.Text = "ad";
        text.CaretIndex = 1;
        box.InsertString("bc");
        Assert.Equal("abcd", text.Text);
        Assert.Equal(3, text.CaretIndex);

        text.CaretIndex = 0;
        box.InsertString("x");
        Assert.Equal("xabcd", text.Text);
      });
    }

    [Fact]
    public void FontUtilsLists()
    {
      // Assert.Equal compares sequences in order, so Thin must come last among the 10 weights and
      // Styles must list Italic before Normal.
      Assert.Equal(10, FontUtils.Weights.Count());
      Assert.Equal(FontWeights.Thin, FontUtils.Weights.Last());
      Assert.Equal(new[] { FontStyles.Italic, FontStyles.Normal }, FontUtils.Styles);
      Assert.NotEmpty(FontUtils.Families);
    }
  }
}
