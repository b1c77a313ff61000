// Stands in for what Silverlight's build makes of MainPage.xaml.
using System.Windows;
using System.Windows.Controls;

namespace MyVideoViewerClient;

public partial class MainPage
{
    internal Grid LayoutRoot, detailsGrid, mediaGrid;
    internal Button first, prevPage, prev, next, nextPage, last, playButton;
    internal TextBox rangeTextBox;
    internal ControlLibrary.CoverFlowControl flowControl;
    internal Slider slider;
    internal CheckBox playHighDef;
    internal MediaElement media;
    internal ProgressBar loadingControl;

    public void InitializeComponent()
    {
        Application.LoadComponent(this, new Uri("/MyVideoViewerClient;component/MainPage.xaml", UriKind.Relative));
    }
}
