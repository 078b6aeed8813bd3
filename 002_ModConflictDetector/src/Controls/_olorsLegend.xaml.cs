using System.Windows;
using System.Windows.Controls;

using System.Windows.Media;

namespace ModConflictDetector.Controls
{
    /// <summary>
    /// Логика взаимодействия для ColorsLegend.xaml
    /// </summary>
    public partial class СolorsLegend : UserControl
    {

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(СolorsLegend), new UIPropertyMetadata(string.Empty, OnStringValueTextPropertyChanged));

        public static readonly DependencyProperty TextColorProperty =
                DependencyProperty.Register("TextColor",
                                            typeof(SolidColorBrush),
                                            typeof(СolorsLegend),
                                            new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White), OnStringValueTextColorPropertyChanged));

        private static void OnStringValueTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string name = (string)e.NewValue;
            var item = (СolorsLegend)d;
            item.ThisTest.Content = name;
            item.ToolTip = name;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }

        }

        private static void OnStringValueTextColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var сolor = (SolidColorBrush)e.NewValue;
            (d as СolorsLegend).ThisTest.Foreground = сolor;
        }

        public SolidColorBrush TextColor
        {
            get { return (System.Windows.Media.SolidColorBrush)this.GetValue(СolorsLegend.TextColorProperty); }
            set { this.SetValue(СolorsLegend.TextColorProperty, value); }
        }

        public СolorsLegend()
        {
            InitializeComponent();
        }
    }
}
