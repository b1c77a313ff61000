// Stands in for Silverlight's controls.
namespace System.Windows.Controls;

public class Control : FrameworkElement { }
public class UserControl : Control { }
public class Grid : FrameworkElement { }
public class StackPanel : FrameworkElement { }
public class Slider : RangeBase { }
public class CheckBox : Control { public bool? IsChecked { get; set; } = false; }
public class Button : Control { public event RoutedEventHandler Click; }
public class ProgressBar : RangeBase { public bool IsIndeterminate { get; set; } }

public class RangeBase : Control
{
    double value;
    public double Maximum { get; set; }
    public event EventHandler<RoutedPropertyChangedEventArgs<double>> ValueChanged;
    /// <summary>
    /// Raises ValueChanged on every set, even with an unchanged value, and never clamps to Maximum,
    /// unlike Silverlight's RangeBase, which coerces Value into its range and raises only on a
    /// change.
    /// </summary>
    public double Value { get => value; set => ValueChanged?.Invoke(this, new(this.value = value)); }
}

// Bound text: read from the DataContext until typed, then written back unless refused.
public class TextBox : Control
{
    internal string path;
    string text;

    public string Text
    {
        get => text ?? "" + DataContext?.GetType().GetProperty(path)?.GetValue(DataContext);
        set
        {
            text = value;
            try { Application.Set(DataContext, path, value); } catch { }
        }
    }
}

// Plays Source by downloading it; the await resumes on the UI thread.
public class MediaElement : FrameworkElement
{
    static readonly HttpClient client = new();
    int plays;
    public Uri Source { get; set; }
    public double BufferingProgress { get; private set; }
    public event RoutedEventHandler BufferingProgressChanged, MediaEnded;
    public event EventHandler<ExceptionRoutedEventArgs> MediaFailed;

    public async void Play()
    {
        int play = ++plays;
        try
        {
            (await client.GetAsync(Source)).EnsureSuccessStatusCode();
            if (play == plays)
            {
                BufferingProgress = 1;
                BufferingProgressChanged?.Invoke(this, new());
                MediaEnded?.Invoke(this, new());
            }
        }
        catch (HttpRequestException)
        {
            MediaFailed?.Invoke(this, new());
        }
    }

    public void Stop() => plays++;
}
