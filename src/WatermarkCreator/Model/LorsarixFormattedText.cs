using System.Windows;
using System.Windows.Media;

namespace WatermarkCreator.Model
{
  /// <summary>
  /// Only FontSize and Underline raise PropertyChanged; setting any other property leaves listeners
  /// such as FormattedTextBox unaware until one of those two changes.
  /// </summary>
  public class LorsarixFormattedText : System.ComponentModel.INotifyPropertyChanged
  {



    private double _fontSize;
    private bool _underline;

    /// <summary>
    /// Gets and sets the text to be formatted.
    /// </summary>

    public string Text { get; set; }

    /// <summary>
    /// Gets and sets the font family to be used.
    /// </summary>

    public string FontFamily { get; set; }

    /// <summary>
    /// Gets and sets the font size to be used.
    /// </summary>

    public double FontSize
    {
      get { return this._fontSize; }
      set
      {
        // The equality check stops a listener that writes the same value back from re-raising the
        // event and looping.
        if (value != this._fontSize)
        {
          this._fontSize = value;
          NotifyPropertyChanged("FontSize");
        }
      }
    }

    /// <summary>
    /// Gets and sets the font weight to be used.
    /// </summary>

    public FontWeight FontWeight { get; set; }

    /// <summary>
    /// Gets and sets the font style to be used.
    /// </summary>

    public FontStyle FontStyle { get; set; }

    /// <summary>
    /// Gets and sets the alignment to be used.
    /// </summary>

    public TextAlignment Alignment { get; set; }

    /// <summary>
    /// Gets and sets the foreground color to be used.
    /// </summary>

    public Color ForegroundColor { get; set; }

    /// <summary>
    /// Gets and sets if text should be underlined or not.
    /// </summary>

    public bool Underline
    {
      get
      {
        return _underline;
      }
      set
      {
        // Same guard as FontSize: an unchanged value raises no event, so re-entrant writes from
        // listeners stop here.
        if (value != this._underline)
        {
          this._underline = value;
          NotifyPropertyChanged("Underline");
        }
      }
    }

    // Declare the event
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    // Create the OnPropertyChanged method to raise the event
    protected void NotifyPropertyChanged(string name)
    {
      // Copying the handler through ?. means a subscriber removed on another thread between the
      // check and the call cannot cause a null dereference.
      PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
    }

  }
}
