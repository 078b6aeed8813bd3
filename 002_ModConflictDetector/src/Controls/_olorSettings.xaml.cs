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
    public partial class СolorSettings : UserControl
    {

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(СolorSettings), new UIPropertyMetadata(string.Empty, OnStringValueTitlePropertyChanged));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty BackgroundСolorProperty =
            DependencyProperty.Register("BackgroundСolor",
                                        typeof(Brush),
                                        typeof(СolorSettings),
                                        new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White), OnStringValueBackgroundСolorPropertyChanged));

        public static readonly DependencyProperty TextСolorProperty =
            DependencyProperty.Register("TextСolor",
                                        typeof(Brush),
                                        typeof(СolorSettings),
                                        new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White), OnStringValueTextСolorPropertyChanged));

        private static void OnStringValueTextСolorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var сolor = (System.Windows.Media.SolidColorBrush)e.NewValue;
            (d as СolorSettings).TextCol.Fill = сolor;
        }

        private static void OnStringValueBackgroundСolorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var сolor = (System.Windows.Media.SolidColorBrush)e.NewValue;
            (d as СolorSettings).BackgroundCol.Fill = сolor;
        }

        public Brush BackgroundСolor
        {
            get { return (System.Windows.Media.Brush)this.GetValue(СolorSettings.BackgroundСolorProperty); }
            set { this.SetValue(СolorSettings.BackgroundСolorProperty, value); }
        }

        public Brush TextСolor
        {
            get { return (System.Windows.Media.Brush)this.GetValue(СolorSettings.TextСolorProperty); }
            set { this.SetValue(СolorSettings.TextСolorProperty, value); }
        }


        private static void OnStringValueTitlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var title = (string)e.NewValue;
            (d as СolorSettings).TextTitle.Text = title;
        }

        public string IDTag { get; set; } = null;

        public СolorSettings()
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
        private void SelectColor(Shape obg, string par)
        {
            using (System.Windows.Forms.ColorDialog _colorDialog = new System.Windows.Forms.ColorDialog())
            {

                var colr = ((System.Windows.Media.SolidColorBrush)(obg.Fill)).Color;
                _colorDialog.Color = System.Drawing.Color.FromArgb(colr.A, colr.R, colr.G, colr.B);

                _colorDialog.ShowDialog();

                ColoursFiles.Save(IDTag, par, _colorDialog.Color.IsNamedColor ? (_colorDialog.Color.Name) : ("#" + _colorDialog.Color.Name));
            }
        }

        private void TextCol_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SelectColor(sender as Shape, "Foreground");
        }
    }
}
