namespace MeldeFen.Misc
{
  /// <summary>
  /// defines classes and structures used across the assembly, none of which require any control
  /// definitions or other external calls or windows calls
  /// </summary>
  public class Definitions
  {
    /// <summary>
    /// Upper bound that font sizes typed into the toolbar are clamped to.
    /// </summary>
    public const double MaxFontSize = 35791;

  }



}
