using System.Windows.Controls;

namespace ModConflictDetector.Controls
{

    /// <summary>
    /// Выдел для поиска
    /// </summary>
    public class NewListView : ListView
    {
        public string MainTagSorting { get; set; }
    }


}
