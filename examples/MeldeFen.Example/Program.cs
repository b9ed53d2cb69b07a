/*
 * Builds one FormattedTextBox, loads a bold, centred, dark blue format into it, gives it a context
 * menu whose item inserts today's date, inserts a prefix at the caret, and then runs it as the
 * only content of a new window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WatermarkCreator.Model;

namespace MeldeFen.Example
{
  /// <summary>
  /// Opens a window that hosts a FormattedTextBox with a format, a context menu and an inserted string.
  /// </summary>
  public static class Program
  {
    /// <summary>
    /// WPF controls must be created and run on a single-threaded apartment thread, so Main is
    /// marked STA.
    /// </summary>
    [STAThread]
    public static void Main()
    {
      var editor = new FormattedTextBox();
      editor.FormattedText = new LorsarixFormattedText()
      {
        Text = "Hello, watermark",
        FontFamily = "Georgia",
        FontSize = 24,
        FontWeight = FontWeights.Bold,
        FontStyle = FontStyles.Normal,
        Alignment = TextAlignment.Center,
        ForegroundColor = Colors.DarkBlue,
        Underline = false
      };
      var menu = new ContextMenu();
      var insertDate = new MenuItem() { Header = "Insert date" };
      insertDate.Click += (sender, e) => editor.InsertString(DateTime.Today.ToShortDateString());
      menu.Items.Add(insertDate);
      editor.ContextMenu = menu;
      editor.InsertString("Draft: ");

      var window = new Window() { Title = "MeldeFen example", Width = 640, Height = 320, Content = editor };
      new Application().Run(window);
    }
  }
}
