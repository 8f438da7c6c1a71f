/*
 * Drives the importer end to end: Export writes a temporary RSS-style JIRA export with one item
 * per key, and RunImporter calls the importer assembly's entry point with a handler and that file
 * while capturing console output. The tests then compare the printed text, and one also reads back
 * the jira_issue rows through the Importer connection string. Each run builds a fresh project
 * prefix from a GUID, so rows left by earlier runs don't match its LIKE filter.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Importer;
using Npgsql;
using Xunit;

namespace LanraLix.Tests
{
    /// <summary>
    /// Runs the Importer's Main, as `Importer handler file` does; needs the database of README.md.
    /// </summary>
    public class ImporterTests
    {
        private static string RunImporter(string handler, string file)
        {
            // Keeps the real writer so the finally block can restore it even when Main throws;
            // without that, later tests would keep writing into this StringWriter.
            TextWriter output = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            // Replaces standard input with an empty reader, so any Console.In read made by Main
            // gets end of input instead of waiting on the terminal.
            Console.SetIn(new StringReader(""));
            try
            {
                // The inner string array is the single args parameter, as a command line of
                // handler then file would give; the outer object array holds that one argument for
                // Invoke.
                typeof(JIRAImportModel).Assembly.EntryPoint.Invoke(null, new object[] { new[] { handler, file } });
            }
            finally
            {
                Console.SetOut(output);
            }
            // Normalizes line endings so the expected strings can use a plain newline on any
            // platform.
            return writer.ToString().Replace(Environment.NewLine, "\n");
        }

        private static string Export(params string[] keys)
        {
            string items = "";
            // Each key fills the title, key and summary of one item; for key X-1 the summary is
            // Summary of X-1, which the database check later reads back.
            foreach (string key in keys)
                items += "<item><title>[" + key + "] Summary of " + key + "</title><key id=\"1\">" + key +
                    "</key><summary>Summary of " + key + "</summary></item>";
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><rss version=\"0.92\"><channel><title>JIRA</title>" +
                items + "</channel></rss>");
            return file;
        }

        [Fact]
        public void ImportStoresNewIssuesWithTheHandlerOnce()
        {
            // A T followed by eight upper-case hex digits from a new GUID.
            string project = "T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            string file = Export(project + "-1", project + "-2");

            // The first run prints each imported key in file order, then the success line.
            Assert.Equal(project + "-1\n" + project + "-2\nitems imported successfully\n", RunImporter("alice", file));
            // A second run over the same file with another handler imports nothing, and the query
            // below shows the stored rows still carry the first handler.
            Assert.Equal("nothing imported. press any key to continue.\n", RunImporter("bob", file));

            List<string> rows = new List<string>();
            using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["Importer"].ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(
                "SELECT issue_key, summary, handler FROM jira_issue WHERE issue_key LIKE @project ORDER BY issue_key", connection))
            {
                // The pattern prefix-% picks only this run's keys, and ORDER BY issue_key puts -1
                // before -2 to match the expected array.
                command.Parameters.AddWithValue("project", project + "-%");
                connection.Open();
                using (NpgsqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        rows.Add(reader.GetString(0) + "|" + reader.GetString(1) + "|" + reader.GetString(2));
            }
            Assert.Equal(new[] { project + "-1|Summary of " + project + "-1|alice", project + "-2|Summary of " + project + "-2|alice" }, rows);
            File.Delete(file);
        }

        [Fact]
        public void AnExportWithoutItemsImportsNothing()
        {
            string file = Export();
            Assert.Equal("nothing imported. press any key to continue.\n", RunImporter("alice", file));
            File.Delete(file);
        }
    }
}
