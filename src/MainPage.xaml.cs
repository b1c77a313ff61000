/*
 * Downloads a trailer feed as XML, turns each movieinfo element into a MovieTrailer and shows the
 * first Range of them in a carousel whose selection is kept in step with a slider. Selecting an
 * item makes it the data context of the details grid. The play button streams the selected preview
 * in a media overlay, optionally trying a high-definition URL first and falling back to the plain
 * URL if that fails. Buffering progress drives a loading bar, and the overlay hides when playback
 * ends, when it fails with no fallback left, or when it is clicked.
 */
using System;
using System.Net;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Input;

namespace MyVideoViewerClient
{
    public partial class MainPage : UserControl
    {
        List<MovieTrailer> trailers;
        /// <summary>
        /// True only while a high-definition attempt is pending; media_MediaFailed reads it to
        /// retry once with the plain URL before giving up.
        /// </summary>
        bool firstTry;

        /// <summary>
        /// Setting Range rebuilds the carousel at once, so rangeTextBox, whose data context is this
        /// page, can change how many trailers are shown.
        /// </summary>
        public int Range
        {
            get
            {
                return range;
            }
            set
            {
                range = value;
                AssignItems();
            }
        }

        int range;

        public MainPage()
        {
            range = 60;
            InitializeComponent();
            trailers = new List<MovieTrailer>();
            // Key presses on the page go to the carousel for keyboard navigation.
            this.KeyDown += flowControl.OnKeyDown;
            flowControl.SelectedItemChanged += flowControl_SelectedItemChanged;
            // Slider and carousel drive each other: moving the slider sets SelectedIndex, and
            // SelectedItemChanged writes the index back to slider.Value.
            slider.ValueChanged += (sender, e) => flowControl.SelectedIndex = (int)e.NewValue;

            media.MediaEnded += new RoutedEventHandler(media_MediaEnded);
            media.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(media_MediaFailed);
            media.BufferingProgressChanged += new RoutedEventHandler(media_BufferingProgressChanged);
            rangeTextBox.DataContext = this;
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        private void media_BufferingProgressChanged(object sender, RoutedEventArgs e)
        {
            // BufferingProgress runs from 0 to 1; the bar appears once any buffering is reported
            // and collapses again at exactly 1.
            if (media.BufferingProgress > 0)
                loadingControl.Visibility = Visibility.Visible;
            loadingControl.IsIndeterminate = false;
            loadingControl.Value = media.BufferingProgress;

            if (media.BufferingProgress == 1)
                loadingControl.Visibility = Visibility.Collapsed;
        }

        void media_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            if (firstTry)
            {
                MovieTrailer movie = flowControl.SelectedItem as MovieTrailer;
                if (movie != null)
                {
                    // Cleared before the retry so that a second failure falls through to the
                    // message branch.
                    firstTry = false;
                    media.Source = new Uri(movie.PreviewUrl);
                    media.Play();
                }
            }
            else
            {
                MessageBox.Show("Could not play trailer");
                mediaGrid.Visibility = Visibility.Collapsed;
            }
        }

        void media_MediaEnded(object sender, RoutedEventArgs e)
        {
            mediaGrid.Visibility = Visibility.Collapsed;
        }

        void flowControl_SelectedItemChanged(object index)
        {
            detailsGrid.DataContext = flowControl.SelectedItem;
            // The index arrives as object and is unboxed, so it must be a boxed int.
            slider.Value = (int)index;
        }

        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            WebClient webClient = new WebClient();
            webClient.DownloadStringCompleted += webClient_DownloadStringCompleted;
            // The second argument is absolute, so the page's DocumentUri base does not change the
            // resulting address.
            Uri uri = new Uri(HtmlPage.Document.DocumentUri, "http://www.apple.com/trailers/home/xml/current.xml");
            webClient.DownloadStringAsync(uri);
        }

        void webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show("There was an erro retrieving xml");
                return;
            }

            // Each movieinfo element that makes the MovieTrailer constructor throw is left out of
            // the list.
            XDocument document = XDocument.Parse(e.Result);

            foreach (var element in document.Descendants("movieinfo"))
            {
                try
                {
                    MovieTrailer movieTrailer = new MovieTrailer(element);
                    trailers.Add(movieTrailer);
                }
                catch
                {
                    //some trailer do not have necessary items
                }
            }

            AssignItems();
            // The loading bar is hidden only after the downloaded items are in the carousel.
            loadingControl.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// With Range 60 and 100 trailers, the carousel gets the first 60 and the slider maximum is
        /// 59; with 10 trailers it gets all 10 and a maximum of 9; with none, the maximum becomes
        /// -1.
        /// </summary>
        private void AssignItems()
        {
            // Caps the carousel at Range items; a negative Range gives none.
            int count = Math.Max(0, range < trailers.Count ? range : trailers.Count);
            flowControl.ItemsSource = trailers.GetRange(0, count);
            slider.Maximum = count - 1;
        }

        private void prev_Click(object sender, RoutedEventArgs e)
        {
            flowControl.PreviousItem();
        }

        private void next_Click(object sender, RoutedEventArgs e)
        {
            flowControl.NextItem();
        }

        private void nextPage_Click(object sender, RoutedEventArgs e)
        {
            flowControl.NextPage();
        }

        private void prevPage_Click(object sender, RoutedEventArgs e)
        {
            flowControl.PreviousPage();
        }

        private void first_Click(object sender, RoutedEventArgs e)
        {           
            flowControl.First();         
        }

        private void last_Click(object sender, RoutedEventArgs e)
        {
            flowControl.Last();      
        }

        private void playButton_Click(object sender, RoutedEventArgs e)
        {
            MovieTrailer movie = flowControl.SelectedItem as MovieTrailer;
            if (movie != null)
            {
                firstTry = false;
                if (playHighDef.IsChecked.Value)
                {
                    firstTry = true;
                    // The high-definition URL swaps "640w" for "720p" in the preview URL; firstTry
                    // being true lets a failure fall back to the unmodified URL.
                    media.Source = new Uri(movie.PreviewUrl.Replace("640w", "720p"));
                }
                else
                    media.Source = new Uri(movie.PreviewUrl);

                media.Play();
                // The overlay is made visible only after playback has been started.
                mediaGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Clicking the overlay stops playback and hides it.
        /// </summary>
        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            media.Stop();
            mediaGrid.Visibility = Visibility.Collapsed;
        }
    }
}
