// Stand-in for MiniWord's template values (MiniWord is not served here).
using DocumentFormat.OpenXml.Wordprocessing;
using MiniSoftware.Utility;

namespace MiniSoftware;

/// <summary>
/// How a picture sits in the text; this stand-in places every picture inline.
/// </summary>
public enum MiniWordPictureWrappingType
{
    /// <summary>
    /// In line with the text.
    /// </summary>
    Inline,
}

/// <summary>
/// A picture for a tag; Width and Height are in pixels.
/// </summary>
public class MiniWordPicture
{
    public byte[] Bytes { get; set; }
    public long Width { get; set; } = 400;
    public long Height { get; set; } = 400;
    public bool BehindDoc { get; set; }
    public bool AllowOverlap { get; set; }
    public long HorizontalPositionOffset { get; set; }
    public long VerticalPositionOffset { get; set; }
    public MiniWordPictureWrappingType WrappingType { get; set; }

    /// <summary>
    /// The image format, such as png or jpg; null means png.
    /// </summary>
    public string Extension { get; set; }
}

/// <summary>
/// A hyperlink for a tag.
/// </summary>
public class MiniWordHyperLink
{
    public string Text { get; set; }
    public string Url { get; set; }
    public UnderlineValues UnderLineValue { get; set; } = UnderlineValues.Single;
    public TargetFrameType TargetFrame { get; set; }
}

/// <summary>
/// Coloured text for a tag; colours are hex strings such as "FF0000".
/// </summary>
public class MiniWordColorText
{
    public string Text { get; set; }
    public string FontColor { get; set; }
    public string HighlightColor { get; set; }
}

/// <summary>
/// One item of a repeated paragraph: {{Key.Field}} tags are filled from Value, and the items are
/// joined by Separator.
/// </summary>
public class MiniWordForeach
{
    public Dictionary<string, object> Value { get; set; }
    public string Separator { get; set; }
}
