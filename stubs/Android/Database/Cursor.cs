// Stands in for Android.Database.ICursor and MatrixCursor: the rows a query answers, read in turn
// by column index.
using System;
using System.Collections.Generic;

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        bool MoveToFirst();
        bool MoveToNext();
        bool MoveToPosition(int position);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
    }

    public class MatrixCursor : ICursor
    {
        private readonly string[] columns;
        private readonly List<object[]> rows = new List<object[]>();
        private int position = -1;

        public MatrixCursor(string[] columnNames)
        {
            columns = columnNames;
        }

        public int Count => rows.Count;

        /// <summary>
        /// Rows of any length are accepted here, whereas Android's MatrixCursor throws
        /// IllegalArgumentException when the value count differs from the column count.
        /// </summary>
        public void AddRow(object[] columnValues) => rows.Add(columnValues);

        public bool MoveToPosition(int position)
        {
            this.position = Math.Max(-1, Math.Min(position, rows.Count));
            return position >= 0 && position < rows.Count;
        }

        public bool MoveToFirst() => MoveToPosition(0);
        public bool MoveToNext() => MoveToPosition(position + 1);
        public string GetString(int columnIndex) => Convert.ToString(rows[position][columnIndex], System.Globalization.CultureInfo.InvariantCulture);
        public int GetInt(int columnIndex) => Convert.ToInt32(rows[position][columnIndex]);

        public void Dispose()
        {
        }
    }
}
