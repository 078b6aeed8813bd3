/*
 * Grid splitter whose dragging a setting can switch off: a class-wide handler sees every thumb
 * drag of any instance and marks it handled while resizing is disabled.
 */
using PribeTo.Controls;
using PribeTo.SimsMods;
using PribeTo.SimsViewer;
using ModConflictDetector.ModAnalyzer;
using ModConflictDetector.ModAnalyzer.Infos;
using ModConflictDetector.Settings;
using ModConflictDetector.Translation;
using ModConflictDetector.UI;
using ModConflictDetector.Web;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using CM = System.Windows.Forms.ContextMenuStrip;
using WS = System.Windows.Forms;

namespace ModConflictDetector
{
    public class ExtendedGridSplitter : GridSplitter
    {
        static ExtendedGridSplitter()
        {
            EventManager.RegisterClassHandler(typeof(ExtendedGridSplitter), Thumb.DragDeltaEvent,
                                              new DragDeltaEventHandler(OnDragDelta));
        }

        static void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Marking the drag handled stops the base splitter from moving. The setting is read on
            // every drag, so changing it takes effect at once.
            e.Handled = !ClassSettings.SizeAreas;
        }
    }
}
