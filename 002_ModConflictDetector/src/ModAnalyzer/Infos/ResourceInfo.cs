#region

using System;
using System.Collections.Generic;
using System.Windows;
using PribeTo.SimsMods;
using ModConflictDetector.Controls;

#endregion

namespace ModConflictDetector.ModAnalyzer.Infos
{
    /// <summary>
    /// Информация о конфликтующих ресурсах.
    /// </summary>
    public class ResourceInfo
    {
        /// <summary>
        /// Dispose is guarded by this flag so that a repeated call does nothing.
        /// </summary>
        private bool disposed;
        /// <summary>
        ///     Статическая информация пакета.
        /// </summary>
        public TheSims4PackageIndexResource Resource
        {
            get;
            set;
        }

        /// <summary>
        ///     Информация о файле пакета.
        /// </summary>
        public ModInfo File
        {
            get;
            set;
        }

        /// <summary>
        ///     Полученные ItemResource.
        /// </summary>
        public List<ItemResourceList> ResourceVisualList { get; set; } = new List<ItemResourceList>();


        /// <summary>
        ///     Получить объект ItemResource и запомнить его для RefreshVisualObjects.
        /// </summary>
        /// <returns></returns>
        public ItemResourceList GetResourceVisual()
        {
            var ItemResource = new ItemResourceList(this);
            ResourceVisualList.Add(ItemResource);
            return ItemResource;
        }

        /// <summary>
        ///     Получить строковую репрезентацию конфликтного ресурса.
        /// </summary>
        /// <returns></returns>
        public string GetResourceString()
        {
            // Each part is written as fixed-width uppercase hex, so every key has the same length,
            // for example 0x0000ABCD-0x00000000-0x0000000000000001.
            return
                "0x" + Resource.Type.ToString("X8") + "-" +
                "0x" + Resource.Group.ToString("X8") + "-" +
                "0x" + Resource.Instance.ToString("X16");
        }

        /// <summary>
        ///     Обновить созданые визуальные элементов под эти данные.
        /// </summary>
        public void RefreshVisualObjects()
        {
            // The loop uses an index, so items added while it runs are refreshed as well, while
            // removing items during the loop would skip entries.
            for (int index = 0; index < ResourceVisualList.Count; index++)
            {
                ResourceVisualList[index].RefreshVisualObject(this);
            }
        }

        /// <summary>
        /// Скопировать конфликтующий ресурс в буфер обмена.
        /// </summary>
        public void CopyResourceKey()
        {
            // The clipboard call needs a thread in single-threaded apartment mode, such as the UI
            // thread.
            Clipboard.SetText(GetResourceString());
        }

        /// <summary>
        /// Вызов Dispose
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing a resource also disposes the ModInfo it points to, and releases that
                // mod's PC for every other holder of the same ModInfo.
                File.Dispose();
                File = null;
                Resource = null;
                if (ResourceVisualList != null)
                {
                    foreach (var item in ResourceVisualList)
                    {
                        item.Dispose();
                    }
                    ResourceVisualList.Clear();
                    ResourceVisualList = null;
                }
                
            }

            disposed = true;
        }
    }

    /// <summary>
    /// Метод делегату для контролов ресурса.
    /// Удавить файл
    /// </summary>
    /// <param name="result">Прошло ли всё успешно, если нет, то отменить удаление файла.</param>
    public delegate void AfterDeletionsDelegate(bool result);
}
