using System.Collections.Generic;
using GameFramework.DataTable;
using System;
using System.IO;

namespace melnera
{
    /// <summary>
    /// 场景表。
    /// </summary>
    public class DRScene : IDataRow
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
        /// 资源包
        /// </summary>
        public string AssetName
        {
            get;
            private set;
        }

        /// <summary>
        /// 场景对应流程 类型 用于场景切换
        /// </summary>
        public string Procedure
        {
            get;
            private set;
        }

        /// <summary>
        /// 背景音乐ID
        /// </summary>
        public int BackgroundMusicId
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否显示浮动聊天
        /// </summary>
        public bool IsShowFloatChat
        {
            get;
            private set;
        }

        /// <summary>
        /// 是否显示主菜单
        /// </summary>
        public bool IsShowMainMenu
        {
            get;
            private set;
        }

        /// <summary>
        /// 主界面ID
        /// </summary>
        public int MainViewId
        {
            get;
            private set;
        }

        /// <summary>
        /// Columns are read from index 1 in table order: Id, AssetName, Procedure, the two flags,
        /// BackgroundMusicId, MainViewId. This differs from the order the properties are declared
        /// in, so follow this list when editing the table.
        /// </summary>
        public bool ParseDataRow(GameFrameworkSegment<string> dataRowText)
        {
            string[] columnStrings = dataRowText.Source.SplitDataRow(dataRowText.Offset);

            int index = 1;
            Id = int.Parse(columnStrings[index++]);
            AssetName = columnStrings[index++];
            // The table holds only a class name. The namespace prefix makes it a full type name
            // for Type.GetType in ProcedureChangeScene, e.g. a cell "ProcedureMain" becomes
            // "melnera.ProcedureMain".
            Procedure = "melnera." + columnStrings[index++];
            // Only exactly 1 gives true; 2 or any other number gives false. DRUIView instead
            // treats any non-zero value as true.
            IsShowFloatChat = int.Parse(columnStrings[index++]) == 1;
            IsShowMainMenu = int.Parse(columnStrings[index++]) == 1;
            BackgroundMusicId = int.Parse(columnStrings[index++]);
            MainViewId = int.Parse(columnStrings[index++]);
            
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
            new Dictionary<int, DRScene>();
        }
    }
}
