/*
 * A legend row made of a label whose text and color come from two dependency properties. Setting
 * Text writes it both to the ThisText label and to the control's tooltip. Setting TextColor
 * repaints the label's foreground.
 */
using System.Windows;
using System.Windows.Controls;

using System.Windows.Media;

namespace ModConflictDetector.Controls
{
    /// <summary>
    /// Логика взаимодействия для ColorsLegend.xaml
    /// </summary>
    public partial class ColorsLegend : UserControl
    {

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ColorsLegend), new UIPropertyMetadata(string.Empty, OnStringValueTextPropertyChanged));

        /// <summary>
        /// This property is declared as SolidColorBrush, so WPF rejects a value of another brush
        /// type when it is set, before the callback runs. The default is white.
        /// </summary>
        public static readonly DependencyProperty TextColorProperty =
                DependencyProperty.Register("TextColor",
                                            typeof(SolidColorBrush),
                                            typeof(ColorsLegend),
                                            new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White), OnTextColorPropertyChanged));

        private static void OnStringValueTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string name = (string)e.NewValue;
            var item = (ColorsLegend)d;
            item.ThisText.Content = name;
            // The callback runs only when Text changes, so until then neither the label nor the
            // tooltip is touched.
            item.ToolTip = name;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }

        }

        private static void OnTextColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var color = (SolidColorBrush)e.NewValue;
            (d as ColorsLegend).ThisText.Foreground = color;
        }

        public SolidColorBrush TextColor
        {
            get { return (System.Windows.Media.SolidColorBrush)this.GetValue(ColorsLegend.TextColorProperty); }
            set { this.SetValue(ColorsLegend.TextColorProperty, value); }
        }

        public ColorsLegend()
        {
            InitializeComponent();
        }
    }
}
