/*
 * Shows one package index resource as a list row: its type, group and instance become hex strings
 * in a nested content object, and a tag name is looked up from the type. The tooltip text is built
 * only when the tooltip opens. The raw numbers stay reachable through ResInfo and the s-prefixed
 * properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PribeTo.SimsMods;
using ModConflictDetector.Settings;

namespace ModConflictDetector.Controls
{
    public class ItemResourceList : ListViewItem
    {
        public TheSims4PackageIndexResource ResInfo { get; set; }
        private bool disposed;

        /// <summary>
        /// Casts Content, so it only works while Content holds the nested ContentThis that
        /// RefreshVisualObject assigns.
        /// </summary>
        public ItemResourceList.ContentThis Content2
        {
            get
            {
                return (ItemResourceList.ContentThis)this.Content;
            }
            set
            {
                this.Content = value;
            }
        }

        /// <summary>
        /// Объект представляющий ресурс в Ресурс-возрователе
        /// </summary>
        public ItemResourceList(TheSims4PackageIndexResource RI)
        {
            this.SetResourceReference(ListViewItem.StyleProperty, typeof(ListViewItem));

            RefreshVisualObject(RI);

            //создаём точку всплывающих данных
            var tt = new ToolTip();
            tt.Opened += toolTip_Opened;

            //пихаем точку в элемент
            this.ToolTip = tt;
        }

        /// <summary>
        /// Can be called again to reuse the row for another resource, since both ResInfo and
        /// Content are replaced. Widths are fixed: Type 0x1A becomes "0x0000001A", Group also uses
        /// 8 digits and Instance uses 16.
        /// </summary>
        public void RefreshVisualObject(TheSims4PackageIndexResource RI)
        {
            //обновляем стиль нужным образом
            this.SetResourceReference(ListViewItem.StyleProperty, typeof(ListViewItem));

            ResInfo = RI;
            //обновляем контент
            this.Content = new ContentThis()
            {
                Tag = PackageTags.LoadTag(RI.Type),
                Type = "0x" + RI.Type.ToString("X8"),
                Instance = "0x" + RI.Instance.ToString("X16"),
                Group = "0x" + RI.Group.ToString("X8")
            };
        }

        /// <summary>
        /// Reads ClassSettings.UseToolTip at each opening, so a changed setting takes effect the
        /// next time the tooltip opens.
        /// </summary>
        private void toolTip_Opened(object sender, RoutedEventArgs e)
        {
            var tt = sender as ToolTip;
            tt.Visibility = ClassSettings.UseToolTip ? Visibility.Visible : Visibility.Hidden;
            (sender as ToolTip).Content = this.ResInfo.GetResourceString();
        }

        public void Dispose()
        {
            if (disposed)
                return;

            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Only records the disposed flag, which makes later Dispose calls return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            disposed = true;
        }

        public string sTag { get { return this.Content2.Tag; } }
        public UInt32 sType { get { return ResInfo.Type; } }
        public UInt32 sGroup { get { return ResInfo.Group; } }
        public UInt64 sInstance { get { return ResInfo.Instance; } }


        public class ContentThis
        {
            public string Tag { get; set; }

            public string Type { get; set; }

            public string Group { get; set; }

            public string Instance { get; set; }

            public ContentThis() { }
        }
    }
}
