/*
 * Keeps a registry of font variants per platform and family. Add stores a FontMapper with up to
 * four style variants under a lowercased, trimmed family key for one platform. GetFontMapper looks
 * the family up for the platform the app is running on. The mapper then picks the variant that
 * matches a FontAttributes value and falls back toward Regular. The static Default instance gives
 * a single shared registry, so fonts registered through it can be queried anywhere else through
 * it.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Pelranix.Components.Extensions.Classes.Enumerations;
using Pelranix.Components.Extensions.Xf.Helpers;

namespace Pelranix.Components.Extensions.Xf.Code.Fonts
{
  public class FontManager
  {

    #region fields

    /// <summary>
    /// The outer key is the platform and the inner key is the normalized family name; Add replaces
    /// entries and nothing removes them.
    /// </summary>
    Dictionary<Platform, Dictionary<string, FontMapper>> m_DictMapper = null;

    #endregion fields

    #region properties

    public static FontManager Default { get; private set; } = new FontManager();

    #endregion properties

    #region construction

    public FontManager()
    {
      m_DictMapper = new Dictionary<Platform, Dictionary<string, FontMapper>>();
    }

    #endregion construction

    #region methods

    /// <summary>
    /// Registers or replaces the four variants of a family for one platform; any variant may be
    /// null, but a null fontFamily throws at ToLower.
    /// </summary>
    public void Add(Platform platform, string fontFamily,
                                FontWrapper regular, FontWrapper bold, FontWrapper italic, FontWrapper boldItalic)
    {

      // The lock covers only the creation of the platform's inner dictionary, so two callers
      // cannot both add the same platform key.
      lock (m_DictMapper)
      {

        if (!m_DictMapper.ContainsKey(key: platform))
        {
          m_DictMapper.Add(key: platform, value: new Dictionary<string, FontMapper>());
        }

      }

      // Each supplied variant is stamped with the family name given here, which is why
      // FontWrapper.Family has an internal setter.
      if (regular != null)
      {
        regular.Family = fontFamily;
      }

      if (bold != null)
      {
        bold.Family = fontFamily;
      }

      if (italic != null)
      {
        italic.Family = fontFamily;
      }

      if (boldItalic != null)
      {
        boldItalic.Family = fontFamily;
      }

      // The key is normalized, so " MyFont " and "myfont" reach the same entry. GetFontsByPlatform
      // cannot return null here because the platform entry was ensured above.
      GetFontsByPlatform(platform: platform)[fontFamily.ToLower().Trim()] =
                  new FontMapper(platform: platform, fontFamily: fontFamily)
                  {
                    Regular = regular,
                    Bold = bold,
                    Italic = italic,
                    BoldItalic = boldItalic
                  };

    }

    /// <summary>
    /// Uses the same lowercase-and-trim rule as Add. Returns null when the current platform has no
    /// registrations or the family is unknown.
    /// </summary>
    public FontMapper GetFontMapper(string fontFamily)
    {

      FontMapper _tmpReturn = null;

      Platform _tmpPlatform = CommonHelper.GetCurrentPlatform();

      var _tmpDict = GetFontsByPlatform(platform: _tmpPlatform);
      if (_tmpDict != null &&
            _tmpDict.ContainsKey(fontFamily.ToLower().Trim()))
      {
        _tmpReturn = _tmpDict[fontFamily.ToLower().Trim()];
      }

      return _tmpReturn;
    }

    /// <summary>
    /// Returns null for a platform that was never registered, so callers must check the result.
    /// </summary>
    Dictionary<string, FontMapper> GetFontsByPlatform(Platform platform)
    {

      if (m_DictMapper.ContainsKey(key: platform))
      {
        return m_DictMapper[platform];
      }

      return null;

    }

    #endregion methods

  }

  /// <summary>
  /// Holds the style variants of one font family on one platform.
  /// </summary>
  public class FontMapper
  {

    #region platform

    public Platform Platform { get; private set; }

    #endregion platform

    #region fontFamily

    public string FontFamily { get; private set; }

    #endregion fontFamily

    #region regular

    public FontWrapper Regular { get; set; }

    #endregion regular

    #region bold

    public FontWrapper Bold { get; set; }

    #endregion bold

    #region italic

    public FontWrapper Italic { get; set; }

    #endregion italic

    #region boldItalic

    public FontWrapper BoldItalic { get; set; }

    #endregion boldItalic

    public FontMapper(Platform platform, string fontFamily)
    {
      Platform = platform;
      FontFamily = fontFamily;
    }

    /// <summary>
    /// Precedence is BoldItalic, then Bold, then Italic, then Regular, and unset variants are
    /// skipped. For example, Bold|Italic with no BoldItalic but a Bold returns Bold; Regular itself
    /// may be null.
    /// </summary>
    public FontWrapper GetByAttributes(FontAttributes attributes)
    {

      bool _tmpIsBold = attributes.HasFlag(FontAttributes.Bold);
      bool _tmpIsItalic = attributes.HasFlag(FontAttributes.Italic);

      if (_tmpIsBold && _tmpIsItalic && BoldItalic != null)
      {
        return BoldItalic;
      }

      if (_tmpIsBold && Bold != null)
      {
        return Bold;
      }

      if (_tmpIsItalic && Italic != null)
      {
        return Italic;
      }

      return Regular;

    }

  }

  /// <summary>
  /// Names one font variant and its file; Family is filled in by FontManager.Add.
  /// </summary>
  public class FontWrapper
  {

    #region family

    public string Family { get; internal set; }

    #endregion family

    #region name

    public string Name { get; }

    #endregion name

    #region filePath

    public string FilePath { get; }

    #endregion filePath

    public FontWrapper(string name, string filePath = "")
    {
      Name = name;
      FilePath = filePath;
    }

  }

}
