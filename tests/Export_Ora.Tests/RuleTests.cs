/*
 * Tests DB_Ora, DB_MSSQL and XML_Serialize directly, without starting the program. Parameters come
 * from a shared SettingXML, and only their connection string is pointed at a SQLite file in a
 * fresh folder. The tests check the count and order of rows from Read_FUEL_DATE, the return of
 * SendMessage_to_FuelTankersData on success and failure, and that the tanker date file
 * round-trips.
 */
using System.Collections.Generic;
using System.IO;
using Export_Ora;
using Xunit;

namespace Export_Ora.Tests
{
    public class RuleTests
    {
        private static SettingXML Setting = new SettingXML();

        [Fact]
        public void Read_FUEL_DATE_gives_at_most_50_rows_oldest_first_and_null_when_nothing_is_newer()
        {
            string folder = ProgramTests.Folder(mssql: false);
            // The recursive query counts i from 60 down to 0, giving 61 rows for 312 from 00:00 to
            // 01:00 on 01/01/2026, plus one 311 row at 00:30 to check the VEHID filter.
            ProgramTests.Sql(folder, "ora.db", "WITH RECURSIVE n(i) AS (SELECT 60 UNION ALL SELECT i - 1 FROM n WHERE i > 0) "
                + "INSERT INTO FUEL_DATA (VEHID, DATETIME) SELECT 312, datetime('2026-01-01', '+' || i || ' minutes') FROM n; "
                + "INSERT INTO FUEL_DATA (VEHID, DATETIME) VALUES (311, '2026-01-01 00:30:00')");
            SettingXML.Database_Ora ora = Setting.GetParams_Database_Ora();
            // Mode=ReadWrite makes opening fail if the file is missing instead of creating an
            // empty one.
            ora.connection_string = "Data Source=" + Path.Combine(folder, "ora.db") + ";Mode=ReadWrite";
            DB_Ora OraDB = new DB_Ora(ora);

            List<Dictionary<string, object>> rows = OraDB.Read_FUEL_DATE("312", "01/01/2026 00:00:00");

            // Only rows after the given time count, so 00:00 is left out and 60 remain, cut to the
            // 50 oldest, 00:01 to 00:50, with dates back in dd/MM/yyyy form.
            Assert.Equal(50, rows.Count);
            Assert.Equal("01/01/2026 00:01:00", rows[0]["@v1"]);
            Assert.Equal("01/01/2026 00:50:00", rows[49]["@v1"]);
            // VEHID comes back as a long, the type SQLite integers are read as.
            Assert.All(rows, row => Assert.Equal(312L, row["@v2"]));
            Assert.Equal(11, rows[0].Count);
            // At 01:00 no row is later, and the result is null, not an empty list.
            Assert.Null(OraDB.Read_FUEL_DATE("312", "01/01/2026 01:00:00"));
        }

        [Fact]
        public void SendMessage_to_FuelTankersData_returns_v1_and_null_when_not_connected()
        {
            string folder = ProgramTests.Folder(ora: false);
            SettingXML.Database_MSSQL mssql = Setting.GetParams_Database_MSSQL();
            mssql.connection_string = "Data Source=" + Path.Combine(folder, "mssql.db") + ";Mode=ReadWrite";
            Dictionary<string, object> row = new Dictionary<string, object>();
            // Fills @v1 to @v11 with 1 to 11; @v1 then carries the date, and @v2, value 2, lands
            // in VEHID.
            for (int i = 1; i <= 11; i++)
                row.Add("@v" + i, i);
            row["@v1"] = "01/02/2026 10:00:00";

            Assert.Equal("01/02/2026 10:00:00", new DB_MSSQL(mssql).SendMessage_to_FuelTankersData(row));
            Assert.Equal(new[] { "01/02/2026 10:00:00|2" }, ProgramTests.Sql(folder, "mssql.db", "SELECT DATETIME, VEHID FROM FuelTankersData"));

            // none.db does not exist and ReadWrite mode will not create it, so the failed
            // connection gives null.
            mssql.connection_string = "Data Source=" + Path.Combine(folder, "none.db") + ";Mode=ReadWrite";
            Assert.Null(new DB_MSSQL(mssql).SendMessage_to_FuelTankersData(row));
        }

        [Fact]
        public void XML_Serialize_saves_and_loads_the_tankers_unchanged()
        {
            string file = Path.GetTempFileName();
            Tankers_fuel_Obj tankers = new Tankers_fuel_Obj();
            // Fills the default tankers at the current time, then replaces one so a changed entry
            // is round-tripped as well.
            tankers.Greated_now();
            tankers._Tankers[1] = new Tanker("312", "01/03/2026 10:00:00");

            XML_Serialize.Save(tankers, file);

            // Both lists must match entry for entry, in order.
            Assert.Equal(tankers._Tankers, XML_Serialize.Load(file)._Tankers);
        }
    }
}
