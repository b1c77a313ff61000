// Stands in for Silverlight's runtime and plug-in (Host). Nothing renders here.
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;

namespace System.Windows;

public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
public enum Visibility { Visible, Collapsed }
public class RoutedEventArgs : EventArgs { }
public class StartupEventArgs : EventArgs { }
public class ExceptionRoutedEventArgs : RoutedEventArgs { }
public class RoutedPropertyChangedEventArgs<T>(T newValue) : RoutedEventArgs { public T NewValue => newValue; }

/// <summary>
/// Prints the text with a prefix and returns nothing, where Silverlight's MessageBox.Show opens a
/// modal dialog and returns a MessageBoxResult.
/// </summary>
public static class MessageBox { public static void Show(string messageText) => Console.WriteLine("MessageBox: " + messageText); }

public class UIElement
{
    public Visibility Visibility { get; set; }
    public event EventHandler<KeyEventArgs> KeyDown;
    public event EventHandler<MouseButtonEventArgs> MouseLeftButtonUp;
}

public class FrameworkElement : UIElement
{
    internal readonly Dictionary<string, object> names = new();
    /// <summary>
    /// Holds a value for this element only, so children do not inherit it, unlike Silverlight,
    /// where DataContext flows down the element tree.
    /// </summary>
    public object DataContext { get; set; }
    public event RoutedEventHandler Loaded;
    public object FindName(string name) => names.GetValueOrDefault(name);
}

public class Application
{
    public UIElement RootVisual { get; set; }
    public event EventHandler<StartupEventArgs> Startup;

    // Layout, brushes and property elements are skipped.
    public static void LoadComponent(FrameworkElement component, Uri resourceLocator)
    {
        var path = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
        var root = XElement.Load(Assembly.Load(path[0]).GetManifestResourceStream(path[1]));
        foreach (var xaml in root.DescendantsAndSelf().Where(e => !(e.Name.LocalName + e.Parent?.Name.LocalName).Contains('.')))
        {
            string space = xaml.Name.NamespaceName, type = xaml.Name.LocalName;
            object element = xaml == root ? component : Activator.CreateInstance(Type.GetType(space.StartsWith("clr-namespace:")
                ? space[14..].Replace(";assembly=", "." + type + ", ") : "System.Windows.Controls." + type));
            foreach (var attribute in xaml.Attributes())
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                var handler = element.GetType().GetEvent(name);
                // Any attribute that is not a name or an event and starts with a brace is read
                // only as a TextBox binding path, where Silverlight accepts markup extensions such
                // as Binding and StaticResource on any element.
                if (name == "Name")
                    component.GetType().GetField(value, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, component.names[value] = element);
                else if (handler != null)
                    handler.AddEventHandler(element, Delegate.CreateDelegate(handler.EventHandlerType, component, value));
                else if (value.StartsWith('{'))
                    ((TextBox)element).path = value.Split(' ', ',', '}')[1];
                else
                    Set(element, name, value);
            }
        }
    }

    internal static void Set(object element, string name, string value)
    {
        var property = element.GetType().GetProperty(name);
        property?.SetValue(element, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value));
    }
}

public class Host : SynchronizationContext
{
    readonly BlockingCollection<Action> calls = new();
    FrameworkElement page;

    public override void Post(SendOrPostCallback d, object state) => calls.Add(() => d(state));

    public FrameworkElement Start(Application app, string pageAddress)
    {
        SetSynchronizationContext(this);
        HtmlPage.Document.DocumentUri = new Uri(pageAddress);
        Raise(app, "Startup", new StartupEventArgs());
        Raise(page = (FrameworkElement)app.RootVisual, "Loaded", new RoutedEventArgs());
        Print();
        return page;
    }

    // Runs queued calls until the condition holds; false after ten idle seconds.
    public bool Pump(Func<bool> until)
    {
        SetSynchronizationContext(this);
        while (calls.TryTake(out var call, 10000))
        {
            try { call(); } catch (Exception e) { Console.WriteLine(e); }
            if (until())
                return true;
        }
        return false;
    }

    // A line typed by the user; then prints the page.
    public void Input(string line)
    {
        var words = line.Split(' ', 4);
        SetSynchronizationContext(this);
        if (words[0] == "set")
            Application.Set(page.FindName(words[1]), words[2], words[3]);
        else if (words[0] == "key")
            Raise(page, "KeyDown", new KeyEventArgs(Enum.Parse<Key>(words[1])));
        else
            Raise(page.FindName(words[1]), words[0] == "click" ? "Click" : "MouseLeftButtonUp", new MouseButtonEventArgs());
        Print();
    }

    static void Raise(object element, string name, EventArgs e)
    {
        for (var type = element.GetType(); type != null; type = type.BaseType)
            (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(element) as Delegate)?.DynamicInvoke(element, e);
    }

    void Print()
    {
        foreach (var (name, element) in page.names)
            Console.WriteLine(name + ": " + string.Join(", ", element.GetType().GetProperties().Select(p => p.Name + "="
                + (p.GetValue(element) is IEnumerable<object> items ? string.Join("|", items) : p.GetValue(element)))));
    }

    static void Main(string[] args)
    {
        var host = new Host();
        host.Start((Application)Activator.CreateInstance(Assembly.LoadFrom(args[0]).GetTypes().First(t => t.IsSubclassOf(typeof(Application)))), args[1]);
        Task.Run(() =>
        {
            while (Console.ReadLine() is string line)
                host.Post(_ => host.Input(line), null);
            host.Post(_ => Environment.Exit(0), null);
        });
        for (;;)
            host.Pump(() => false);
    }
}
