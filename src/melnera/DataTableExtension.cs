using System;
using GameFramework;
using UnityGameFramework.Runtime;

namespace melnera
{
    public static class DataTableExtension
    {
        /// <summary>
        /// 数据行类名前缀：表 "UIView" 的行类型是 melnera.DRUIView。
        /// </summary>
        private const string DataRowClassPrefixName = "melnera.DR";

        private static readonly char[] DataSplitSeparators = new char[] { '\t' };

        private static readonly char[] LineSeparators = new char[] { '\r', '\n' };

        /// <summary>
        /// 加载数据表。
        /// </summary>
        /// <param name="dataTableName">数据表名称，同时是资源名与行类型名的后缀。</param>
        /// <param name="userData">用户自定义数据。</param>
        public static void LoadDataTable(this DataTableComponent dataTableComponent, string dataTableName, object userData = null)
        {
            if (string.IsNullOrEmpty(dataTableName))
            {
                return;
            }

            Type dataRowType = Type.GetType(DataRowClassPrefixName + dataTableName);
            if (dataRowType == null)
            {
                throw new GameFrameworkException(Utility.Text.Format("Can not get data row type with class name '{0}'.", DataRowClassPrefixName + dataTableName));
            }

            dataTableComponent.LoadDataTable(dataRowType, dataTableName, AssetUtility.GetDataTableAsset(dataTableName), LoadType.Text, userData);
        }

        /// <summary>
        /// Splits one row, from offset to the end of its line, into its tab-separated columns.
        /// Column 0 is the empty leading cell, so the rows read their data from index 1.
        /// </summary>
        public static string[] SplitDataRow(this string dataRowString, int offset = 0)
        {
            int end = dataRowString.IndexOfAny(LineSeparators, offset);
            if (end < 0)
            {
                end = dataRowString.Length;
            }
            return dataRowString.Substring(offset, end - offset).Split(DataSplitSeparators, StringSplitOptions.None);
        }
    }
}
