// Stand-in for MiniWord's template filling (MiniWord is not served here).
using System.Collections;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace MiniSoftware;

/// <summary>
/// Replaces the {{Key}} tags of one document's body.
/// </summary>
internal sealed class TemplateFiller(MainDocumentPart part, IDictionary<string, object> values)
{
    private const long EmuPerPixel = 9525;
    private static readonly Regex TagRegex = new(@"\{\{(.+?)\}\}");
    private readonly HashSet<Paragraph> _filled = [];
    private uint _drawingId = 1000;

    public void Fill()
    {
        var body = part.Document.Body;
        foreach (var row in body.Descendants<TableRow>().ToList())
        {
            ExpandRow(row);
        }
        foreach (var paragraph in body.Descendants<Paragraph>().Where(p => !_filled.Contains(p)).ToList())
        {
            FillParagraph(paragraph, values);
        }
        part.Document.Save();
    }

    /// <summary>
    /// A row holding {{Key.Field}} where Key is a list of dictionaries is repeated once per item.
    /// </summary>
    private void ExpandRow(TableRow row)
    {
        foreach (var key in Prefixes(TagRegex.Matches(string.Concat(row.Descendants<Text>().Select(t => t.Text)))))
        {
            if (!TryLookup(values, key, out var list) || list is string || list is IDictionary<string, object> || list is not IEnumerable items)
            {
                continue;
            }
            var rows = items.OfType<IDictionary<string, object>>().ToList();
            if (rows.Count == 0)
            {
                continue;
            }
            foreach (var item in rows)
            {
                var clone = (TableRow)row.CloneNode(true);
                var scope = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { [key] = item };
                foreach (var paragraph in clone.Descendants<Paragraph>().ToList())
                {
                    FillParagraph(paragraph, scope, values);
                }
                row.InsertBeforeSelf(clone);
            }
            row.Remove();
            return;
        }
    }

    private void FillParagraph(Paragraph paragraph, params IDictionary<string, object>[] scopes)
    {
        _filled.Add(paragraph);
        var runs = paragraph.Elements<Run>().ToList();
        var text = string.Concat(runs.SelectMany(r => r.Elements<Text>()).Select(t => t.Text));
        var matches = TagRegex.Matches(text);
        if (matches.Count == 0)
        {
            return;
        }

        // A {{Key.Field}} tag whose Key is a MiniWordForeach (or a list of them) repeats the whole
        // paragraph text once per item.
        var pieces = new List<object>();
        var filled = false;
        object value = null;
        var repeatKey = Prefixes(matches).FirstOrDefault(key => TryLookup(scopes, key, out value) && value is MiniWordForeach or IEnumerable<MiniWordForeach>);
        if (repeatKey is not null)
        {
            MiniWordForeach previous = null;
            foreach (var item in value as IEnumerable<MiniWordForeach> ?? [(MiniWordForeach)value])
            {
                if (previous is not null) pieces.Add(previous.Separator ?? string.Empty);
                var scope = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { [repeatKey] = item.Value };
                filled |= Split(text, [scope, .. scopes], pieces);
                previous = item;
            }
        }
        else
        {
            filled = Split(text, scopes, pieces);
        }
        if (!filled)
        {
            return;
        }

        var runProperties = runs.Select(r => r.RunProperties).FirstOrDefault(p => p is not null);
        foreach (var piece in pieces)
        {
            runs[0].InsertBeforeSelf(ToElement(piece, runProperties));
        }
        runs.ForEach(r => r.Remove());
    }

    /// <summary>
    /// The Key of each {{Key.Field}} tag.
    /// </summary>
    private static IEnumerable<string> Prefixes(MatchCollection matches) => matches
        .Select(m => m.Groups[1].Value.Trim())
        .Where(name => name.IndexOf('.') > 0)
        .Select(name => name[..name.IndexOf('.')]);

    /// <summary>
    /// Cuts the text at its tags; a tag with a value becomes that value, any other stays text.
    /// </summary>
    private static bool Split(string text, IDictionary<string, object>[] scopes, List<object> pieces)
    {
        var filled = false;
        var start = 0;
        foreach (Match match in TagRegex.Matches(text))
        {
            pieces.Add(text[start..match.Index]);
            if (TryLookup(scopes, match.Groups[1].Value.Trim(), out var value) && value is not null)
            {
                pieces.Add(value);
                filled = true;
            }
            else
            {
                pieces.Add(match.Value);
            }
            start = match.Index + match.Length;
        }
        pieces.Add(text[start..]);
        return filled;
    }

    private OpenXmlElement ToElement(object piece, RunProperties runProperties)
    {
        switch (piece)
        {
            case MiniWordPicture picture:
                return new Run(CloneOf(runProperties), Picture(picture));
            case MiniWordHyperLink link when !string.IsNullOrWhiteSpace(link.Url):
                var relationship = part.AddHyperlinkRelationship(new Uri(link.Url, UriKind.RelativeOrAbsolute), true);
                return new Hyperlink(TextRun(link.Text ?? link.Url, new RunProperties(new Color { Val = "0563C1" }, new Underline { Val = link.UnderLineValue })))
                {
                    Id = relationship.Id,
                    History = true,
                };
            case MiniWordHyperLink link:
                return TextRun(link.Text, CloneOf(runProperties));
            case MiniWordColorText colorText:
                var colored = new RunProperties();
                if (!string.IsNullOrWhiteSpace(colorText.FontColor)) colored.Append(new Color { Val = colorText.FontColor.TrimStart('#') });
                if (!string.IsNullOrWhiteSpace(colorText.HighlightColor)) colored.Append(new Shading { Val = ShadingPatternValues.Clear, Fill = colorText.HighlightColor.TrimStart('#') });
                return TextRun(colorText.Text, colored);
            default:
                return TextRun(Convert.ToString(piece), CloneOf(runProperties));
        }
    }

    private static RunProperties CloneOf(RunProperties runProperties) => (RunProperties)runProperties?.CloneNode(true);

    /// <summary>
    /// A run of text whose line breaks become Word breaks.
    /// </summary>
    private static Run TextRun(string text, RunProperties runProperties)
    {
        var run = new Run();
        if (runProperties is not null) run.Append(runProperties);
        var lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
        for (var i = 0; i < lines.Length; i++)
        {
            if (i > 0) run.Append(new Break());
            run.Append(new Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
        }
        return run;
    }

    /// <summary>
    /// The picture stored as an image part and drawn inline at its size.
    /// </summary>
    private Drawing Picture(MiniWordPicture picture)
    {
        var extension = (picture.Extension ?? "png").Trim().TrimStart('.').ToLowerInvariant();
        var imagePart = part.AddImagePart(extension switch
        {
            "jpg" or "jpeg" => ImagePartType.Jpeg,
            "gif" => ImagePartType.Gif,
            "bmp" => ImagePartType.Bmp,
            "tif" or "tiff" => ImagePartType.Tiff,
            _ => ImagePartType.Png,
        });
        using (var data = new MemoryStream(picture.Bytes))
        {
            imagePart.FeedData(data);
        }
        var id = ++_drawingId;
        var cx = picture.Width * EmuPerPixel;
        var cy = picture.Height * EmuPerPixel;
        // Every picture is drawn inline at its pixel size. This stub ignores BehindDoc,
        // AllowOverlap, both position offsets and WrappingType, while MiniWord uses them to place
        // a floating, anchored picture.
        return new Drawing(
            $"""<w:drawing xmlns:w="http://schemas.openxmlformats.org/wordprocessingml/2006/main"><wp:inline distT="0" distB="0" distL="0" distR="0" xmlns:wp="http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing"><wp:extent cx="{cx}" cy="{cy}"/><wp:docPr id="{id}" name="Picture {id}"/><a:graphic xmlns:a="http://schemas.openxmlformats.org/drawingml/2006/main"><a:graphicData uri="http://schemas.openxmlformats.org/drawingml/2006/picture"><pic:pic xmlns:pic="http://schemas.openxmlformats.org/drawingml/2006/picture"><pic:nvPicPr><pic:cNvPr id="{id}" name="image{id}.{extension}"/><pic:cNvPicPr/></pic:nvPicPr><pic:blipFill><a:blip r:embed="{part.GetIdOfPart(imagePart)}" xmlns:r="http://schemas.openxmlformats.org/officeDocument/2006/relationships"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill><pic:spPr><a:xfrm><a:off x="0" y="0"/><a:ext cx="{cx}" cy="{cy}"/></a:xfrm><a:prstGeom prst="rect"><a:avLst/></a:prstGeom></pic:spPr></pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing>""");
    }

    private static bool TryLookup(IDictionary<string, object>[] scopes, string path, out object value)
    {
        foreach (var scope in scopes)
        {
            if (TryLookup(scope, path, out value)) return true;
        }
        value = null;
        return false;
    }

    /// <summary>
    /// Finds a key, or a dotted path through nested dictionaries, ignoring case.
    /// </summary>
    private static bool TryLookup(IDictionary<string, object> scope, string path, out object value)
    {
        if (TryGet(scope, path, out value)) return true;
        var dot = path.IndexOf('.');
        if (dot > 0 && TryGet(scope, path[..dot], out var nested) && nested is IDictionary<string, object> child)
        {
            return TryLookup(child, path[(dot + 1)..], out value);
        }
        value = null;
        return false;
    }

    private static bool TryGet(IDictionary<string, object> scope, string key, out object value)
    {
        if (scope.TryGetValue(key, out value)) return true;
        var match = scope.FirstOrDefault(item => string.Equals(item.Key, key, StringComparison.OrdinalIgnoreCase));
        value = match.Value;
        return match.Key is not null;
    }
}
