/*
 * Describes one row of the rich-text data table and fills it from a text row: the row is split
 * into columns, and the ID, a numeric text type, the content and an effective-date string are read
 * in that order.
 */
using System.Collections.Generic;
using GameFramework.DataTable;
using UnityEngine;
using System.IO;

namespace melnera
{
    /// <summary>
    /// 富文本表。
    /// </summary>
    public sealed class DRRichText : IDataRow
    {
        /// <summary>
        /// 获取ID。
        /// </summary>
        public int Id
        {
            get;
            private set;
        }

        /// <summary>
        /// 富文本类型
        /// </summary>
        public int TextType
        {
            get;
            private set;
        }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get;
            private set;
        }
        
        /// <summary>
        /// 生效时间
        /// </summary>
        public string EffectiveDate
        {
            get;
            private set;
        }

        public bool ParseDataRow(GameFrameworkSegment<string> dataRowText)
        {
            string[] columnStrings = dataRowText.Source.SplitDataRow(dataRowText.Offset);

            // Column 0 is skipped and reading starts at column 1, so a row split as [x, 7, 2,
            // text, date] gives Id 7, TextType 2, Content "text" and EffectiveDate "date".
            int index = 1;
            // int.Parse throws on an empty or non-numeric cell, so a bad ID or type ends parsing
            // with an exception instead of a false return.
            Id = int.Parse(columnStrings[index++]);
            TextType = int.Parse(columnStrings[index++]);
            Content = columnStrings[index++];
            EffectiveDate = columnStrings[index++];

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
            new Dictionary<int, DRRichText>();
        }
    }
}
