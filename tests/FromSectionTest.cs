/*
 * Fills an in-memory SQLite table with 25 rows named item1 to item25. It checks that FromSection
 * counts and pages the table, and that PageDataList and PageRepeater bind just the page chosen by
 * their size and 1-based index.
 */
using System.Data;
using Brarerio.Data;
using Brarerio.Web.UI;
using Mono.Data.Sqlite;
using Xunit;

namespace Brarerio.Tests
{
    /// <summary>
    /// A table of 25 rows, id 1 to 25, in an in-memory SQLite database.
    /// </summary>
    public class FromSectionTest : System.IDisposable
    {
        /// <summary>
        /// SQLite keeps an in-memory database only while its connection is open, so this connection
        /// is opened in the constructor and held until Dispose; xUnit builds a new instance per
        /// test, giving each test a fresh table.
        /// </summary>
        private SqliteConnection connection = new SqliteConnection("Data Source=:memory:");

        public FromSectionTest()
        {
            connection.Open();
            using (SqliteCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE item (id INTEGER, name TEXT)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO item VALUES (@id, @name)";
                for (int i = 1; i <= 25; i++)
                {
                    // Parameters are cleared each round so the command carries only this row's @id
                    // and @name.
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@id", i);
                    cmd.Parameters.AddWithValue("@name", "item" + i);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public void Dispose()
        {
            connection.Dispose();
        }

        [Fact]
        public void CountsAndPagesTheTable()
        {
            FromSection section = new FromSection(connection, "item");

            Assert.Equal(25, section.Count());
            // Page index counts from 1: size 10, page 2 covers rows 11 to 20, so the first name is
            // item11.
            DataTable middle = section.Page(10, 2).ToDataTable();
            Assert.Equal(10, middle.Rows.Count);
            Assert.Equal("item11", middle.Rows[0]["name"]);
            // The last page is short: 25 rows leave 5 on page 3, ending at item25.
            DataTable last = section.Page(10, 3).ToDataTable();
            Assert.Equal(5, last.Rows.Count);
            Assert.Equal("item25", last.Rows[4]["name"]);
            Assert.Equal(25, section.ToDataTable().Rows.Count);
        }

        [Fact]
        public void PageDataListBindsTheRequestedPage()
        {
            PageDataList list = new PageDataList();
            list.FromSection = new FromSection(connection, "item");
            list.PageSize = 10;
            // Page 3 of size 10 starts at row 21 and holds the remaining 5.
            list.CurrentPageIndex = 3;
            list.DataBind();

            Assert.Equal(25, list.RecordCount);
            Assert.Equal(5, list.Items.Count);
            Assert.Equal("item21", ((DataTable)list.DataSource).Rows[0]["name"]);
        }

        [Fact]
        public void PageRepeaterBindsTheRequestedPage()
        {
            PageRepeater repeater = new PageRepeater();
            repeater.FromSection = new FromSection(connection, "item");
            repeater.PageSize = 4;
            // Size 4, page 2 gives rows 5 to 8, so the first bound row is item5 and four items are
            // built.
            repeater.CurrentPageIndex = 2;
            repeater.DataBind();

            Assert.Equal(25, repeater.RecordCount);
            Assert.Equal(4, repeater.Items.Count);
            Assert.Equal("item5", ((DataTable)repeater.DataSource).Rows[0]["name"]);
        }
    }
}
