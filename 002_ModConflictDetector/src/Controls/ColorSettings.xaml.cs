/*
 * Shows a titled pair of color swatches, one for a background brush and one for a text brush.
 * Setting Title, BackgroundColor or TextColor fires a static change callback that writes the new
 * value into the named elements TextTitle, BackgroundCol and TextCol. Clicking a swatch opens a
 * Windows Forms color dialog seeded from that swatch, then passes IDTag, the part name and the
 * chosen color as text to ColoursFiles.Save. The button passes IDTag to ColoursFiles.Reset.
 */
using ModConflictDetector.UI;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ModConflictDetector.Controls
{
    /// <summary>
    /// Логика взаимодействия для ColorSettings.xaml
    /// </summary>
    public partial class ColorSettings : UserControl
    {

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ColorSettings), new UIPropertyMetadata(string.Empty, OnStringValueTitlePropertyChanged));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Both brush properties are typed as Brush and default to white. Their change callbacks
        /// cast the new value to SolidColorBrush, so any other kind of brush throws
        /// InvalidCastException when it is assigned.
        /// </summary>
        public static readonly DependencyProperty BackgroundColorProperty =
            DependencyProperty.Register("BackgroundColor",
                                        typeof(Brush),
                                        typeof(ColorSettings),
                                        new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White), OnBackgroundColorPropertyChanged));

        public static readonly DependencyProperty TextColorProperty =
            DependencyProperty.Register("TextColor",
                                        typeof(Brush),
                                        typeof(ColorSettings),
                                        new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White), OnTextColorPropertyChanged));

        private static void OnTextColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var color = (System.Windows.Media.SolidColorBrush)e.NewValue;
            (d as ColorSettings).TextCol.Fill = color;
        }

        private static void OnBackgroundColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var color = (System.Windows.Media.SolidColorBrush)e.NewValue;
            (d as ColorSettings).BackgroundCol.Fill = color;
        }

        public Brush BackgroundColor
        {
            get { return (System.Windows.Media.Brush)this.GetValue(ColorSettings.BackgroundColorProperty); }
            set { this.SetValue(ColorSettings.BackgroundColorProperty, value); }
        }

        public Brush TextColor
        {
            get { return (System.Windows.Media.Brush)this.GetValue(ColorSettings.TextColorProperty); }
            set { this.SetValue(ColorSettings.TextColorProperty, value); }
        }


        private static void OnStringValueTitlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var title = (string)e.NewValue;
            (d as ColorSettings).TextTitle.Text = title;
        }

        /// <summary>
        /// Passed unchanged as the first argument to every ColoursFiles call. It stays null unless
        /// the owner sets it.
        /// </summary>
        public string IDTag { get; set; } = null;

        public ColorSettings()
        {
            InitializeComponent();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            ColoursFiles.Reset(IDTag);
        }

        private void BackgroundCol_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SelectColor(sender as Shape, "Background");
        }
        /// <summary>
        /// The part is "Background" or "Foreground", depending on which click handler calls this.
        /// The clicked shape's Fill must be a SolidColorBrush, as the property callbacks set it, or
        /// the cast that seeds the dialog throws.
        /// </summary>
        private void SelectColor(Shape shape, string part)
        {
            using (System.Windows.Forms.ColorDialog _colorDialog = new System.Windows.Forms.ColorDialog())
            {

                var colr = ((System.Windows.Media.SolidColorBrush)(shape.Fill)).Color;
                // The channels are copied one to one because the dialog takes a
                // System.Drawing.Color, not a WPF Color.
                _colorDialog.Color = System.Drawing.Color.FromArgb(colr.A, colr.R, colr.G, colr.B);

                _colorDialog.ShowDialog();

                // A known color such as Red is saved by its name. Any other color's Name is its
                // eight-digit ARGB hex, so an opaque color with RGB 0x11, 0x22, 0x33 is saved as
                // "#ff112233".
                ColoursFiles.Save(IDTag, part, _colorDialog.Color.IsNamedColor ? (_colorDialog.Color.Name) : ("#" + _colorDialog.Color.Name));
            }
        }

        private void TextCol_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SelectColor(sender as Shape, "Foreground");
        }
    }
}
