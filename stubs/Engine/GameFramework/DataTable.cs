// Stand-in for the UGF data table component (UnityGameFramework.Runtime DataTableComponent, IDataTable, DataRowBase), written from the app's calls.
using System;
using System.Collections.Generic;
using System.IO;
using GameFramework;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public interface IDataTable<T> where T : DataRowBase
    {
        int Count { get; }
        T GetDataRow(int id);
        T[] GetAllDataRows();
    }

    public abstract class DataRowBase
    {
        public abstract int Id { get; }
        public virtual bool ParseDataRow(GameFrameworkSegment<string> dataRowSegment) => false;
        public virtual bool ParseDataRow(GameFrameworkSegment<byte[]> dataRowSegment) => false;
        public virtual bool ParseDataRow(GameFrameworkSegment<Stream> dataRowSegment) => false;
    }

    public sealed class DataTableComponent : GameFrameworkComponent
    {
        private sealed class DataTable<T> : IDataTable<T> where T : DataRowBase
        {
            public readonly SortedDictionary<int, T> Rows = new SortedDictionary<int, T>();
            public int Count => Rows.Count;
            public T GetDataRow(int id) => Rows.TryGetValue(id, out T row) ? row : null;
            public T[] GetAllDataRows() => new List<T>(Rows.Values).ToArray();
        }

        private readonly Dictionary<Type, object> m_Tables = new Dictionary<Type, object>();

        // One row per non-empty line that does not start with '#'; replaces an earlier table of the same type.
        public IDataTable<T> CreateDataTable<T>(string text) where T : DataRowBase, new()
        {
            DataTable<T> table = new DataTable<T>();
            int position = 0;
            text = text ?? string.Empty;
            while (position < text.Length)
            {
                int end = text.IndexOf('\n', position);
                int next = end < 0 ? text.Length : end + 1;
                int length = (end < 0 ? text.Length : end) - position;
                if (length > 0 && text[position + length - 1] == '\r')
                {
                    length--;
                }

                if (length > 0 && text[position] != '#' && text.Substring(position, length).Trim().Length > 0)
                {
                    T row = new T();
                    if (!row.ParseDataRow(new GameFrameworkSegment<string>(text, position, length)))
                    {
                        Debug.LogWarning("Can not parse data row '" + text.Substring(position, length) + "' of " + typeof(T).Name + ".");
                    }
                    else if (table.Rows.ContainsKey(row.Id))
                    {
                        // A duplicate id is logged and skipped, keeping the first row, whereas UGF
                        // throws when a row id already exists in the table.
                        Debug.LogWarning("Duplicate data row id " + row.Id + " in " + typeof(T).Name + ".");
                    }
                    else
                    {
                        table.Rows.Add(row.Id, row);
                    }
                }

                position = next;
            }

            // UGF instead throws when a data table of that type already exists.
            m_Tables[typeof(T)] = table;
            return table;
        }

        public IDataTable<T> GetDataTable<T>() where T : DataRowBase
        {
            return m_Tables.TryGetValue(typeof(T), out object table) ? (IDataTable<T>)table : null;
        }
    }
}
