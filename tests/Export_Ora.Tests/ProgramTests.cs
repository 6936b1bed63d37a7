/*
 * End-to-end tests that run the built Export_Ora.dll as a separate process in a new temporary
 * folder holding Setting.xml and the SQLite files ora.db and mssql.db. After each run they check
 * what the program printed, what rows landed in mssql.db and the dates left in
 * Tankers_last_date.xml. Folder builds the folder and Sql seeds and queries the databases.
 * Save_Tankers and Load_Tankers write and read the date file through XML_Serialize, and Run starts
 * the program and stops it after a set number of passes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;
using Export_Ora;
using Xunit;

namespace Export_Ora.Tests
{
    public class ProgramTests
    {
        // A new working folder, with the shipped Setting.xml and the stand-in databases made from stubs/.
        public static string Folder(bool setting = true, bool ora = true, bool mssql = true)
        {
            // Each call makes a new uniquely named folder, so tests share no files; the flags
            // leave one file out to test how the program copes without it.
            string folder = Directory.CreateTempSubdirectory("Export_Ora").FullName;
            if (setting)
                File.Copy(Path.Combine(AppContext.BaseDirectory, "Setting.xml"), Path.Combine(folder, "Setting.xml"));
            if (ora)
                Sql(folder, "ora.db", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ora.sql")));
            if (mssql)
                Sql(folder, "mssql.db", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "mssql.sql")));
            return folder;
        }

        public static List<string> Sql(string folder, string file, string sql)
        {
            List<string> rows = new List<string>();
            // Pooling is off so the file is really closed when the connection is disposed, before
            // the program under test opens it.
            using (SqliteConnection con = new SqliteConnection("Data Source=" + Path.Combine(folder, file) + ";Pooling=False"))
            {
                con.Open();
                // A script of several statements runs in full; for one with no SELECT the returned
                // list is empty.
                SqliteCommand cmd = new SqliteCommand(sql, con);
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    // Each row becomes its first two columns joined by '|', e.g. '01/01/2020
                    // 00:00:00|999'.
                    while (reader.Read())
                        rows.Add(reader.GetString(0) + "|" + reader.GetString(1));
                }
            }
            return rows;
        }

        // Starts the built program in the folder and ends it once "Program is live" is printed `passes` times.
        private static string Run(string folder, int passes = 1)
        {
            StringBuilder output = new StringBuilder();
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Export_Ora.dll"));
            start.WorkingDirectory = folder;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                // Lines arrive on another thread, so appending here and the polling below share a
                // lock on the builder.
                process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
                process.BeginOutputReadLine();
                Stopwatch watch = Stopwatch.StartNew();
                // Polls every 100 ms; after 60 s the loop gives up without failing, leaving the
                // assertions to notice the missing output.
                while (watch.Elapsed < TimeSpan.FromSeconds(60))
                {
                    lock (output)
                    {
                        if (Regex.Matches(output.ToString(), "Program is live").Count >= passes)
                            break;
                    }
                    Thread.Sleep(100);
                }
                // Kill(true) ends dotnet and any child processes; the WaitForExit that follows
                // also waits for the redirected output to be read before it is returned.
                process.Kill(true);
                process.WaitForExit();
            }
            return output.ToString();
        }

        private static void Save_Tankers(string folder, string date_311, string date_312)
        {
            // Dates are written as dd/MM/yyyy HH:mm:ss, the same form the tests parse and compare.
            XML_Serialize.Save(new Tankers_fuel_Obj(new List<Tanker> { new Tanker("311", date_311), new Tanker("312", date_312) }),
                Path.Combine(folder, "Tankers_last_date.xml"));
        }

        private static List<Tanker> Load_Tankers(string folder)
        {
            return XML_Serialize.Load(Path.Combine(folder, "Tankers_last_date.xml"))._Tankers;
        }

        [Fact]
        public void Export_copies_only_the_later_readings_and_moves_each_date()
        {
            string folder = Folder();
            Save_Tankers(folder, "05/01/2026 00:00:00", "05/01/2026 00:00:00");
            string setting = Path.Combine(folder, "Setting.xml");
            // Narrows the query in Setting.xml so the row printed from mssql.db is just the
            // tab-separated date and VEHID checked below.
            File.WriteAllText(setting, File.ReadAllText(setting).Replace("SELECT * FROM", "SELECT DATETIME, VEHID FROM"));
            // Row 999 exists before the run; the trigger makes any insert with a negative
            // FUEL_LEVEL fail.
            Sql(folder, "mssql.db", "INSERT INTO FuelTankersData (DATETIME, VEHID) VALUES ('01/01/2020 00:00:00', 999); "
                + "CREATE TRIGGER Refused BEFORE INSERT ON FuelTankersData WHEN NEW.FUEL_LEVEL < 0 BEGIN SELECT RAISE(ABORT, 'refused'); END");
            // With both dates at 05/01/2026 00:00, 311's December row is too old, its 06/01 row is
            // copied, its 07/01 row (level -1) is refused, and the expected rows show 08/01 is
            // then not copied. For 312, 04/01 is too old, and 01/02 then 01/03 are copied oldest
            // first though inserted the other way.
            Sql(folder, "ora.db", "INSERT INTO FUEL_DATA (VEHID, DATETIME, FUEL_LEVEL) VALUES "
                + "(311, '2025-12-10 08:00:00', 1), (311, '2026-01-06 09:00:00', 2), (311, '2026-01-07 09:00:00', -1), (311, '2026-01-08 09:00:00', 3), "
                + "(312, '2026-01-04 23:00:00', 3), (312, '2026-03-01 10:00:00', 5), (312, '2026-02-01 10:00:00', 4)");

            string output = Run(folder);

            Assert.Contains("Setting.xml load is OK!", output);
            Assert.Contains("ORA Connection successfully", output);
            Assert.Contains("MSSQL Connection successfully", output);
            Assert.Contains("\t01/01/2020 00:00:00\t999" + Environment.NewLine, output);
            Assert.Equal(new[] { "01/01/2020 00:00:00|999", "06/01/2026 09:00:00|311", "01/02/2026 10:00:00|312", "01/03/2026 10:00:00|312" },
                Sql(folder, "mssql.db", "SELECT DATETIME, VEHID FROM FuelTankersData ORDER BY rowid"));
            // Each date moves to the last row copied: 311 stays at 06/01 09:00 after the refusal,
            // and 312 reaches 01/03 10:00.
            Assert.Equal(new[] { new Tanker("311", "06/01/2026 09:00:00"), new Tanker("312", "01/03/2026 10:00:00") }, Load_Tankers(folder));
        }

        [Fact]
        public void First_start_writes_tankers_311_312_313_at_the_current_time()
        {
            string folder = Folder();

            Run(folder);

            List<Tanker> tankers = Load_Tankers(folder);
            Assert.Equal(new[] { "311", "312", "313" }, tankers.ConvertAll(t => t._VEHID));
            // The first tanker's date is parsed as dd/MM/yyyy and must fall within the two minutes
            // before now.
            DateTime written = DateTime.ParseExact(tankers[0]._DATETIME, "dd/MM/yyyy HH:mm:ss", null);
            Assert.InRange(written, DateTime.Now.AddMinutes(-2), DateTime.Now);
        }

        [Fact]
        public void Failed_connection_is_printed_and_the_program_goes_on_keeping_the_dates()
        {
            // With no ora.db the connection fails; two passes show the loop carries on and the
            // saved dates stay as written.
            string folder = Folder(ora: false);
            Save_Tankers(folder, "05/01/2026 00:00:00", "06/01/2026 00:00:00");

            string output = Run(folder, 2);

            Assert.Contains("ORA Connection not successful", output);
            Assert.Equal(2, Regex.Matches(output, "Program is live").Count);
            Assert.Equal(new[] { new Tanker("311", "05/01/2026 00:00:00"), new Tanker("312", "06/01/2026 00:00:00") }, Load_Tankers(folder));
        }

        [Fact]
        public void Missing_setting_is_printed_and_the_program_goes_on()
        {
            // Without Setting.xml the error is printed and the program still reaches its live
            // message.
            string output = Run(Folder(setting: false));

            Assert.Contains("ERROR LOAD SETTING FROM FILE", output);
            Assert.Contains("Program is live", output);
        }
    }
}
