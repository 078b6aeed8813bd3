/*
 * Wraps a list of resource viewers as a list row: the list is kept in Tag and the first viewer's
 * Name is shown, while RT is left at its default.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using PribeTo.SimsViewer.Interfaces;
using PribeTo.SimsViewer.Resource;

namespace ModConflictDetector.Controls
{
    public class ResourceViewerListViewItem:ListViewItem
    {

        public List<IResourceViewer> Tag { get; set; }
        
        /// <summary>
        /// rs must hold at least one viewer, since Tag[0] supplies the name.
        /// </summary>
        public ResourceViewerListViewItem(List<IResourceViewer> rs)
        {
            //уснанпиливаем ноги, так как тег нужен из-вне
            Tag = rs;

            //Создаём содержимое
            this.Content = new ResourceViewerListViewItemContent()
            {
                Name = Tag[0].Name ,

            };
        }
    }

    public class ResourceViewerListViewItemContent
    {
        public string Name { get; set; }

        public ResourceType RT
        {
            get; set;
        }      

    }

}
