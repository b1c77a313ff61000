/*
 * Runs the real App on one shared Host against a local site started from a Python script, and
 * checks the page through its named elements. Tests type lines into Host.Input, and Pump runs
 * posted work until a condition holds. All console output, MessageBox text included, collects in
 * one StringWriter that the tests search.
 */
using System.Diagnostics;
using System.Net;
using System.Windows;
using MyVideoViewerClient;
using Xunit;

public class PageTests
{
    static readonly StringWriter output = new();
    static readonly Host host = new();
    static readonly FrameworkElement page;

    static PageTests()
    {
        // The script's first output line is taken as its port, and HttpClient's default proxy is
        // set to that address.
        var site = Process.Start(new ProcessStartInfo("python3", "../../../../stubs/trailers.py 0") { RedirectStandardOutput = true });
        AppDomain.CurrentDomain.ProcessExit += delegate { site.Kill(); };
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + site.StandardOutput.ReadLine());
        Console.SetOut(output);
        page = host.Start(new App(), "http://localhost/");
        // Returns once the feed has put a selected item in the carousel.
        host.Pump(() => Find("flowControl").SelectedItem != null);
    }

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with the range back at 60.
    /// </summary>
    public PageTests() => host.Input("set rangeTextBox Text 60");

    static dynamic Find(string name) => page.FindName(name);

    static string Play()
    {
        host.Input("click playButton");
        Assert.Equal(Visibility.Visible, Find("mediaGrid").Visibility);
        // Pump gives false after ten idle seconds, so this fails if mediaGrid never collapses.
        Assert.True(host.Pump(() => Find("mediaGrid").Visibility == Visibility.Collapsed));
        return Find("media").Source.ToString();
    }

    [Fact]
    public void CarouselHoldsFeedItemsWithPreviewUpToRange()
    {
        Assert.Equal("Alpha Beta Delta", string.Join(" ", Find("flowControl").ItemsSource));
        Assert.Equal("Alpha", Find("detailsGrid").DataContext.Title);
        host.Input("set rangeTextBox Text 2");
        host.Input("set rangeTextBox Text two");
        Assert.Equal(2, Find("flowControl").ItemsSource.Count);
        host.Input("set rangeTextBox Text -1");
        Assert.Empty(Find("flowControl").ItemsSource);
    }

    [Fact]
    public void UnreachableFeedShowsMessage()
    {
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
        var other = new Host();
        other.Start(new App(), "http://localhost/");
        Assert.True(other.Pump(() => output.ToString().Contains("MessageBox: There was an erro retrieving xml")));
    }

    // Steps: a line typed, then the index it selects, also on the slider.
    [Theory]
    [InlineData("click nextPage 2,click next 2,click prev 1,click prevPage 0,click prev 0,click next 1,click last 2,click nextPage 2,click first 0")]
    [InlineData("key PageDown 2,key Left 1,key PageUp 0,key Right 1,key End 2,key Home 0")]
    [InlineData("set slider Value 1 1")]
    public void MovesSelect(string steps)
    {
        foreach (var step in steps.Split(','))
        {
            // For "click next 2" this types "click next" and expects 2, because ^2 also drops the
            // space and step[^1] - '0' turns the last digit into a number.
            host.Input(step[..^2]);
            Assert.Equal(step[^1] - '0', Find("flowControl").SelectedIndex);
            Assert.Equal(step[^1] - '0', (int)Find("slider").Value);
        }
    }

    [Fact]
    public void PlaysWithOneFallbackUntilEndOrClick()
    {
        host.Input("set playHighDef IsChecked False");
        Assert.EndsWith("alpha_h640w.mov", Play());
        host.Input("set playHighDef IsChecked True");
        Assert.EndsWith("alpha_h720p.mov", Play());
        host.Input("click next");
        Assert.EndsWith("beta_h640w.mov", Play());
        Assert.DoesNotContain("Could not play trailer", output.ToString());
        host.Input("click next");
        Play();
        Assert.Contains("MessageBox: Could not play trailer", output.ToString());
        host.Input("click first");
        host.Input("click playButton");
        // Any first word other than set, key or click makes Host.Input raise MouseLeftButtonUp.
        host.Input("release mediaGrid");
        Assert.Equal(Visibility.Collapsed, Find("mediaGrid").Visibility);
    }
}
