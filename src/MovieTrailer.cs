using System.Xml.Linq;

namespace MyVideoViewerClient;

public class MovieTrailer
{
    public string Title { get; }
    public string PreviewUrl { get; }

    // Throws where the item lacks a title or a preview.
    public MovieTrailer(XElement element)
    {
        Title = element.Element("info").Element("title").Value;
        PreviewUrl = element.Element("preview").Element("large").Value;
    }

    public override string ToString() => Title;
}
