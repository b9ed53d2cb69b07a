using System.Windows.Controls;

namespace MeldeFen.Util
{
  /// <summary>
  /// Helpers that operate on standard WPF controls.
  /// </summary>
  public class ControlHelper
  {

    public static void InsertStringIntoTextBox(TextBox textBox, string stringToInsert)
    {
      if (textBox == null)
        return;

      int caretPosition = textBox.CaretIndex;
      // With the caret past the start the text is inserted at the caret; at 0 the box is focused
      // first and the caret re-read.
      if (textBox.CaretIndex > 0)
      {
        textBox.Text = textBox.Text.Insert(textBox.CaretIndex, stringToInsert);
        textBox.CaretIndex = textBox.Text.Length - 1; 
      }
      else
      {
        textBox.Focus();
        caretPosition = textBox.CaretIndex;
        textBox.Text = textBox.Text.Insert(textBox.CaretIndex, stringToInsert);
      }
      // NOW restore the caret to proper position, as it gets invalidated by our manipulation of the control text
      textBox.CaretIndex = caretPosition + stringToInsert.Length;

    }



  }
}
