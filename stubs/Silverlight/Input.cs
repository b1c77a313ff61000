// Stands in for Silverlight's keys, mouse and page address.
namespace System.Windows.Input
{
    /// <summary>
    /// Six keys only, where Silverlight's Key enum has many more.
    /// </summary>
    public enum Key { Left, Right, PageUp, PageDown, Home, End }
    public class MouseButtonEventArgs : RoutedEventArgs { }
    public class KeyEventArgs(Key key) : RoutedEventArgs { public Key Key => key; }
}

namespace System.Windows.Browser
{
    public static class HtmlPage { public static HtmlDocument Document { get; } = new(); }
    public class HtmlDocument { public Uri DocumentUri { get; internal set; } }
}
