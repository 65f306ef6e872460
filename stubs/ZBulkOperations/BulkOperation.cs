// Stand-in for Z.BulkOperations (ZZZ Projects, commercial), which no registry reachable here serves;
// the callers only import the namespace. BulkOperation inserts the rows of a DataTable into the
// destination table over the given connection, one parameterized INSERT per row (no bulk-copy tricks).
using System;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Z.BulkOperations
{
    public class BulkOperation
    {
        private readonly DbConnection connection;

        public BulkOperation(DbConnection connection) { this.connection = connection ?? throw new ArgumentNullException(nameof(connection)); }

        public string DestinationTableName { get; set; }

        public DbTransaction Transaction { get; set; }

        /// <summary>Inserts every row; returns how many were inserted.</summary>
        public int BulkInsert(DataTable table)
        {
            if (string.IsNullOrWhiteSpace(DestinationTableName)) throw new InvalidOperationException("DestinationTableName is not set.");
            if (table.Columns.Cast<DataColumn>().Any(c => !c.ColumnName.All(ch => char.IsLetterOrDigit(ch) || ch == '_')))
                throw new ArgumentException("Column names must be plain identifiers.", nameof(table));
            if (!DestinationTableName.All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '.'))
                throw new InvalidOperationException("DestinationTableName must be a plain identifier.");
            bool opened = false;
            if (connection.State != ConnectionState.Open) { connection.Open(); opened = true; }
            try
            {
                var columns = table.Columns.Cast<DataColumn>().ToList();
                string sql = $"INSERT INTO {DestinationTableName} ({string.Join(", ", columns.Select(c => c.ColumnName))}) VALUES ({string.Join(", ", columns.Select((c, i) => ParameterName(i)))})";
                int count = 0;
                foreach (DataRow row in table.Rows)
                {
                    using var cmd = connection.CreateCommand();
                    cmd.Transaction = Transaction;
                    cmd.CommandText = sql;
                    for (int i = 0; i < columns.Count; i++)
                    {
                        var p = cmd.CreateParameter();
                        p.ParameterName = ParameterName(i);
                        p.Value = row[i] ?? DBNull.Value;
                        cmd.Parameters.Add(p);
                    }
                    count += cmd.ExecuteNonQuery();
                }
                return count;
            }
            finally
            {
                if (opened) connection.Close();
            }
        }

        private string ParameterName(int i) =>
            (connection.GetType().Name.StartsWith("Oracle", StringComparison.Ordinal) ? ":p" : "@p") + i;
    }
}
