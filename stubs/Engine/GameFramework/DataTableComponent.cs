// Stand-in for GameFramework.DataTable and UnityGameFramework.Runtime.DataTableComponent: tables of rows parsed line by line.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.DataTable;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;

namespace GameFramework.DataTable
{
    // A slice of a larger source (for data table rows: the row's text).
    public struct GameFrameworkSegment<T> where T : class
    {
        public GameFrameworkSegment(T source, int offset, int length)
        {
            Source = source;
            Offset = offset;
            Length = length;
        }

        public T Source { get; }
        public int Offset { get; }
        public int Length { get; }
    }

    public interface IDataRow
    {
        int Id { get; }
        bool ParseDataRow(GameFrameworkSegment<string> dataRowSegment);
    }

    public interface IDataTable<T> where T : IDataRow
    {
        int Count { get; }
        T GetDataRow(int id);
        T[] GetAllDataRows();
        // Adds one row for every line of text, skipping blank lines and lines starting with '#'.
        void ParseData(string text);
    }

    internal interface IDataTableParser
    {
        void ParseData(string text);
    }

    internal sealed class DataTable<T> : IDataTable<T>, IDataTableParser where T : class, IDataRow, new()
    {
        private readonly SortedDictionary<int, T> m_Rows = new SortedDictionary<int, T>();

        public int Count
        {
            get { return m_Rows.Count; }
        }

        public T GetDataRow(int id)
        {
            T row;
            return m_Rows.TryGetValue(id, out row) ? row : null;
        }

        public T[] GetAllDataRows()
        {
            T[] rows = new T[m_Rows.Count];
            m_Rows.Values.CopyTo(rows, 0);
            return rows;
        }

        public void ParseData(string text)
        {
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                T row = new T();
                if (!row.ParseDataRow(new GameFrameworkSegment<string>(line, 0, line.Length)))
                {
                    throw new GameFrameworkException(Utility.Text.Format("Can not parse data row at line {0} of '{1}'.", i + 1, typeof(T).Name));
                }

                if (m_Rows.ContainsKey(row.Id))
                {
                    throw new GameFrameworkException(Utility.Text.Format("Data row id '{0}' of '{1}' already exists.", row.Id, typeof(T).Name));
                }

                m_Rows.Add(row.Id, row);
            }
        }
    }
}

namespace UnityGameFramework.Runtime
{
    public sealed class DataTableComponent : GameFrameworkComponent
    {
        private readonly Dictionary<Type, object> m_DataTables = new Dictionary<Type, object>();

        public bool HasDataTable<T>() where T : IDataRow
        {
            return m_DataTables.ContainsKey(typeof(T));
        }

        public IDataTable<T> GetDataTable<T>() where T : IDataRow
        {
            object dataTable;
            return m_DataTables.TryGetValue(typeof(T), out dataTable) ? (IDataTable<T>)dataTable : null;
        }

        public IDataTable<T> CreateDataTable<T>() where T : class, IDataRow, new()
        {
            return (IDataTable<T>)CreateDataTable(typeof(T));
        }

        // Reads the text asset through the ResourceComponent on a later frame, creates the table of
        // dataRowType and fires LoadDataTableSuccessEventArgs (or Failure) through the EventComponent.
        public void LoadDataTable(Type dataRowType, string dataTableName, string dataTableAssetName, LoadType loadType, object userData)
        {
            if (dataRowType == null || !typeof(IDataRow).IsAssignableFrom(dataRowType))
            {
                throw new GameFrameworkException(Utility.Text.Format("Data row type '{0}' is invalid.", dataRowType));
            }

            EventComponent eventComponent = GameEntry.GetComponent<EventComponent>();
            ResourceComponent resourceComponent = GameEntry.GetComponent<ResourceComponent>();
            // The loadType argument is ignored and the asset is always read as a TextAsset's text,
            // unlike GameFramework, which uses the load type to choose how the data table asset is
            // read.
            resourceComponent.LoadAsset(dataTableAssetName, new LoadAssetCallbacks(
                (assetName, asset, duration, data) =>
                {
                    string errorMessage = null;
                    try
                    {
                        object dataTable = CreateDataTable(dataRowType);
                        ((IDataTableParser)dataTable).ParseData(((TextAsset)asset).text);
                    }
                    catch (Exception exception)
                    {
                        m_DataTables.Remove(dataRowType);
                        errorMessage = exception.Message;
                    }

                    resourceComponent.UnloadAsset(asset);
                    if (errorMessage == null)
                    {
                        // These event args are built with new, whereas GameFramework's data table
                        // event args are acquired from its reference pool through a static Create
                        // method.
                        eventComponent.Fire(this, new LoadDataTableSuccessEventArgs(dataTableName, dataRowType, dataTableAssetName, duration, userData));
                    }
                    else
                    {
                        eventComponent.Fire(this, new LoadDataTableFailureEventArgs(dataTableName, dataTableAssetName, errorMessage, userData));
                    }
                },
                (assetName, status, errorMessage, data) =>
                {
                    eventComponent.Fire(this, new LoadDataTableFailureEventArgs(dataTableName, dataTableAssetName, Utility.Text.Format("{0}: {1}", status, errorMessage), userData));
                }));
        }

        private object CreateDataTable(Type dataRowType)
        {
            // Tables are keyed by row type alone, so the table name plays no part here.
            // GameFramework keys them by row type and name, so two tables of one row type can
            // exist under different names; here a second table of the same row type throws.
            if (m_DataTables.ContainsKey(dataRowType))
            {
                throw new GameFrameworkException(Utility.Text.Format("Data table '{0}' already exists.", dataRowType.FullName));
            }

            object dataTable = Activator.CreateInstance(typeof(DataTable<>).MakeGenericType(dataRowType));
            m_DataTables.Add(dataRowType, dataTable);
            return dataTable;
        }
    }

    public sealed class LoadDataTableSuccessEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(LoadDataTableSuccessEventArgs).GetHashCode();

        public LoadDataTableSuccessEventArgs(string dataTableName, Type dataRowType, string dataTableAssetName, float duration, object userData)
        {
            DataTableName = dataTableName;
            DataRowType = dataRowType;
            DataTableAssetName = dataTableAssetName;
            Duration = duration;
            UserData = userData;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public string DataTableName { get; private set; }
        public Type DataRowType { get; private set; }
        public string DataTableAssetName { get; private set; }
        public float Duration { get; private set; }
        public object UserData { get; private set; }

        public override void Clear()
        {
            DataTableName = null;
            DataRowType = null;
            DataTableAssetName = null;
            Duration = 0f;
            UserData = null;
        }
    }

    public sealed class LoadDataTableFailureEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(LoadDataTableFailureEventArgs).GetHashCode();

        public LoadDataTableFailureEventArgs(string dataTableName, string dataTableAssetName, string errorMessage, object userData)
        {
            DataTableName = dataTableName;
            DataTableAssetName = dataTableAssetName;
            ErrorMessage = errorMessage;
            UserData = userData;
        }

        public override int Id
        {
            get { return EventId; }
        }

        public string DataTableName { get; private set; }
        public string DataTableAssetName { get; private set; }
        public string ErrorMessage { get; private set; }
        public object UserData { get; private set; }

        public override void Clear()
        {
            DataTableName = null;
            DataTableAssetName = null;
            ErrorMessage = null;
            UserData = null;
        }
    }
}
