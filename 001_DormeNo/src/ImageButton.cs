/*
 * Defines a button whose three state brushes (normal, mouse over and pressed) are dependency
 * properties, so a style or template can bind to them. Setting ImageSource to one base name fills
 * all three at once with image brushes loaded from the application's Resource/Image folder. The
 * brushes can still be set one by one afterwards, which leaves ImageSource unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DormeNo
{
    public class ImageButton : Button
    {
        static ImageButton()
        {
            // Tells WPF to look up a default style keyed by the ImageButton type instead of
            // reusing Button's style, so the control's look comes from a style defined for this
            // type.
            DefaultStyleKeyProperty.OverrideMetadata
                (typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        /// <summary>
        /// Registered with no default value, so the brush is null until it is set here, through
        /// ImageSource, or by a style.
        /// </summary>
        public static readonly DependencyProperty NormalBackgroundProperty =
           DependencyProperty.Register("NormalBackground", typeof(Brush), typeof(ImageButton));

        public Brush NormalBackground
        {
            set { this.SetValue(NormalBackgroundProperty, value); }
            get { return (Brush)this.GetValue(NormalBackgroundProperty); }
        }




        public static readonly DependencyProperty MouseOverBackgroundProperty =
           DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(ImageButton));

        public Brush MouseOverBackground
        {
            set { this.SetValue(MouseOverBackgroundProperty, value); }
            get { return (Brush)this.GetValue(MouseOverBackgroundProperty); }
        }



        public static readonly DependencyProperty MouseDownBackgroundProperty =
           DependencyProperty.Register("MouseDownBackground", typeof(Brush), typeof(ImageButton));

        public Brush MouseDownBackground
        {
            set { this.SetValue(MouseDownBackgroundProperty, value); }
            get { return (Brush)this.GetValue(MouseDownBackgroundProperty); }
        }
        private string _ImageSource;
        /// <summary>
        /// A plain CLR property, not a dependency property, so it can be set as a XAML attribute
        /// but can't be a binding target. Example: the value "close" loads close_normal.png,
        /// close_mouseover.png and close_click.png from /Resource/Image/ in the application
        /// assembly.
        /// </summary>
        public string ImageSource
        {
            get
            {
                return _ImageSource;
            }
            set
            {
                Brush imageNormalBrush = new ImageBrush(
                    new BitmapImage(
                        new System.Uri("pack://application:,,,/Resource/Image/" + value + "_normal.png"
                        , System.UriKind.RelativeOrAbsolute)));

                Brush imageMouseOverBrush = new ImageBrush(
                    new BitmapImage(
                        new System.Uri("pack://application:,,,/Resource/Image/" + value + "_mouseover.png"
                        , System.UriKind.RelativeOrAbsolute)));

                Brush imageMouseDownBrush = new ImageBrush(
                    new BitmapImage(
                        new System.Uri("pack://application:,,,/Resource/Image/" + value + "_click.png"
                        , System.UriKind.RelativeOrAbsolute)));

                SetValue(NormalBackgroundProperty, imageNormalBrush);
                SetValue(MouseOverBackgroundProperty, imageMouseOverBrush);
                SetValue(MouseDownBackgroundProperty, imageMouseDownBrush);


                // The name is stored only after all three brushes have been built and set.
                _ImageSource = value;
            }
        }

    }
}
