/*
 * A custom title bar that binds to its own properties. Setting IconSource by name loads a PNG from
 * the application's Resource/Image folder into the IconSourceProperty dependency property. The
 * close button shuts down the whole application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DormeNo
{
    /// <summary>
    /// TitleBarControl.xaml 的交互逻辑
    /// </summary>
    public partial class TitleBarControl : UserControl
    {
        public TitleBarControl()
        {
            InitializeComponent();
            // This lets the XAML bindings to Title and IconSource resolve on the control itself.
            this.DataContext = this;
            CloseBtn.ImageSource = "close";
        }

        public string Title { get; set; }

        /// <summary>
        /// The getter returns the raw name, while the dependency property holds the loaded image.
        /// </summary>
        private string _IconSource;
        public string IconSource
        {
            get { return _IconSource; }
            set
            {
                var imageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Resource/Image/" + value + ".png", UriKind.RelativeOrAbsolute));
                this.SetValue(IconSourceProperty, imageSource);
                _IconSource = value;
            }
        }

        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource", typeof(ImageSource), typeof(TitleBarControl));


        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // This ends the application, not just the window that hosts this title bar, even when
            // the host is a dialog.
            Application.Current.Shutdown();
        }
    }
}
