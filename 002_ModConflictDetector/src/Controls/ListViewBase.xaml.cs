using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ModConflictDetector.Controls
{
    /// <summary>
    /// Interaction logic for ListViewBase.xaml
    /// </summary>
    public partial class ListViewBase : UserControl
    {
        private ViewBase _View;

        public System.Collections.IEnumerable ItemsSource
        {
            get { return this.BaseLV.ItemsSource; }
            set { this.BaseLV.ItemsSource = value; }
        }

        public ViewBase View
        {
            get
            {
                return this.BaseLV.View;
            }
            set
            {

                _View = value;

                //создаём сетку по подобразом: колонка выбора, затем колонки переданного вида

                var gv = _View as GridView ?? new GridView();

                var check = (this.BaseLV.View as GridView).Columns[0];
                (this.BaseLV.View as GridView).Columns.Remove(check);
                gv.Columns.Insert(0, check);


                this.BaseLV.View = gv;

                return;




            }
        }

        /// <summary>
        /// Событие, которое возникает во время смены элемента
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;



        /// <summary>
        /// Событие, где мы вызываем событие выше
        /// </summary>
        private void BaseLV_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //вызываем событие выше, при возникновении
            if (this.SelectionChanged != null)
                this.SelectionChanged(sender, e);
        }

        public ListViewBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Выделяем все элементы списка
        /// </summary>
        public void SelectAll()
        {
            this.BaseLV.SelectAll();
        }

        public void UnselectAll()
        {
            this.BaseLV.UnselectAll();
        }

        private void All_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            
        }

        private void All_CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
