using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Util
{
  public class FontUtils
  {

    /// <summary>
    /// Gets a list of the font families installed and available to WPF
    /// </summary>
    public static IEnumerable<System.Windows.Media.FontFamily> Families
    {
      get
      {
        List<FontFamily> fontFamilies = new List<FontFamily>();

        // Families the system lists are kept only if reading FamilyNames succeeds; any family that
        // throws is skipped, so the result can be shorter than SystemFontFamilies.
        foreach (FontFamily fontFamily in Fonts.SystemFontFamilies)
        {
          try
          {
            // some fonts, such as MingLiU_HKSCS-ExtB, cannot be properly shown in WPF
            var familyNames = fontFamily.FamilyNames;
            // Reaching this line means the FamilyNames read above did not throw.
            fontFamilies.Add(fontFamily);
          }
          catch
          {
            continue;
          }
        }

        // sorting in XAML seems to be a better solution...
        return fontFamilies;
      }
    }

    /// <summary>
    /// Gets a list of font weights to be used to populate a list box, combo box, etc.
    /// </summary>
    public static IEnumerable<FontWeight> Weights
    {
      get
      {
        List<FontWeight> weights = new List<FontWeight>();
        // The entries follow alphabetical order, not weight order, so Thin comes last despite
        // being the lightest.
        weights.Add(FontWeights.Black);
        weights.Add(FontWeights.Bold);
        weights.Add(FontWeights.ExtraBlack);
        weights.Add(FontWeights.ExtraBold);
        weights.Add(FontWeights.ExtraLight);
        weights.Add(FontWeights.Light);
        weights.Add(FontWeights.Medium);
        weights.Add(FontWeights.Normal);
        weights.Add(FontWeights.SemiBold);
        weights.Add(FontWeights.Thin);
        return weights;
      }
    }

    /// <summary>
    /// Gets a list of font styles to be used to populate a list box, combo box, etc.
    /// </summary>
    public static IEnumerable<FontStyle> Styles
    {
      get
      {
        // A lazy iterator, so every enumeration yields a fresh sequence; Oblique is not offered.
        yield return FontStyles.Italic;
        yield return FontStyles.Normal;
      }
    }

    /// <summary>
    /// Gets a list of font stretches to be used to populate a list box, combox box, etc.
    /// </summary>
    internal static IEnumerable<FontStretch> Stretches
    {
      get
      {
        yield return FontStretches.Condensed;
        yield return FontStretches.Expanded;
        yield return FontStretches.ExtraCondensed;
        yield return FontStretches.ExtraExpanded;
        yield return FontStretches.Normal;
        yield return FontStretches.SemiCondensed;
        yield return FontStretches.SemiExpanded;
        yield return FontStretches.UltraCondensed;
        yield return FontStretches.UltraExpanded;
      }
    }

  }

}
