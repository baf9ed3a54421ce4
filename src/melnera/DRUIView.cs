/*
 * Describes one row of the UI view table: the resource package and view name, whether the view is
 * a pop-up window, its group, a lock flag, whether its package is removed automatically, and a
 * music id. The text overload fills these from the split row in a fixed column order.
 */
using System.Collections.Generic;
using GameFramework.DataTable;
using System;
using System.IO;

namespace melnera
{
    /// <summary>
    /// 界面资源表。
    /// </summary>
    public class DRUIView : IDataRow
    {
        /// <summary>
        /// 获取ID。
        /// </summary>
        public int Id
        {
            get;
            protected set;
        }

        /// <summary>
        /// 资源包名
        /// </summary>
        public string PackageName
        {
            get;
            private set;
        }

        /// <summary>
        /// 界面名称
        /// </summary>
        public string ViewName
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否是窗口(弹出框)
        /// </summary>
        public bool IsWindow
        {
            get;
            private set;
        }

        /// <summary>
        /// 窗口分组名称。
        /// </summary>
        public string GroupName
        {
            get;
            private set;
        }

        /// <summary>
        /// 选项是否锁定。
        /// </summary>
        public bool IsLocked
        {
            get;
            private set;
        }
        
        /// <summary>
        /// 是否自动移除资源包
        /// </summary>
        public bool AutoRemovePackage
        {
            get;
            private set;
        }

        public int MusicId
        {
            get;
            private set;
        }
        
        public bool ParseDataRow(GameFrameworkSegment<string> dataRowText)
        {
            string[] columnStrings = dataRowText.Source.SplitDataRow(dataRowText.Offset);

            // Column 0 is skipped; columns 1 to 7 hold Id, PackageName, ViewName, IsWindow,
            // GroupName, IsLocked and AutoRemovePackage.
            int index = 1;
            Id = int.Parse(columnStrings[index++]);
            PackageName = columnStrings[index++];
            ViewName = columnStrings[index++];
            // Convert.ToBoolean on an int treats any non-zero value as true, so a cell of 2 also
            // gives true, unlike DRScene, which accepts only 1.
            IsWindow = Convert.ToBoolean(int.Parse(columnStrings[index++]));
            GroupName = columnStrings[index++];
            IsLocked = Convert.ToBoolean(int.Parse(columnStrings[index++]));
            AutoRemovePackage = Convert.ToBoolean(int.Parse(columnStrings[index++]));
            // The index is not advanced here, so MusicId is read from column 8 and any further
            // columns are ignored.
            MusicId = int.Parse(columnStrings[index]);

            return true;
        }

        public bool ParseDataRow(GameFrameworkSegment<byte[]> dataRowSegment)
        {
            return true;
        }

        public bool ParseDataRow(GameFrameworkSegment<Stream> dataRowSegment)
        {
            return true;
        }

        /// <summary>
        /// 提供 AOT 补充元数据的虚拟方法。
        /// </summary>
        private void AvoidJIT()
        {
            new Dictionary<int, DRUIView>();
        }
    }
}
