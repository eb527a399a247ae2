using System;
using System.Data;
using System.Data.Common;

namespace Brarerio.Data
{
    /// <summary>
    /// 一个数据表的查询，可以缩小到一页
    /// </summary>
    public class FromSection
    {
        private DbConnection connection;
        private string tableName;
        /// <summary>
        /// 0 means the whole table.
        /// </summary>
        private int pageSize;
        private int pageIndex;

        /// <summary>
        /// The connection must be open while the query runs.
        /// </summary>
        public FromSection(DbConnection connection, string tableName)
        {
            this.connection = connection;
            this.tableName = tableName;
        }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int Count()
        {
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = "SELECT COUNT(*) FROM " + tableName;
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// The same query narrowed to one page; pageIndex counts from 1.
        /// </summary>
        public FromSection Page(int pageSize, int pageIndex)
        {
            FromSection section = new FromSection(connection, tableName);
            section.pageSize = pageSize;
            section.pageIndex = pageIndex;
            return section;
        }

        /// <summary>
        /// Runs the query and returns its rows.
        /// </summary>
        public DataTable ToDataTable()
        {
            DataTable table = new DataTable(tableName);
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM " + tableName;
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                    }
                    // The rows before the page are read past rather than skipped in SQL, so the
                    // query stays plain for every provider.
                    int skip = pageSize > 0 ? (pageIndex - 1) * pageSize : 0;
                    object[] values = new object[reader.FieldCount];
                    while ((pageSize <= 0 || table.Rows.Count < pageSize) && reader.Read())
                    {
                        if (skip > 0)
                        {
                            skip--;
                            continue;
                        }
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                }
            }
            return table;
        }
    }
}
