using System.Collections.Generic;
using System.Xml;
using Npgsql;

namespace Importer
{
    /// <summary>
    /// Imports the issues of a JIRA XML export (rss/channel/item) into the database.
    /// </summary>
    public class JIRAImportController
    {
        private readonly NpgsqlConnection mConnection;

        public JIRAImportController(NpgsqlConnection connection)
        {
            mConnection = connection;
        }

        /// <summary>
        /// The keys that the last import stored, in file order.
        /// </summary>
        public List<string> ImportedList { get; private set; }

        /// <summary>
        /// Stores each issue of the file with its key, summary and the model's handler; an issue
        /// whose key is stored already is left alone.
        /// </summary>
        public void Import(JIRAImportModel model)
        {
            XmlDocument document = new XmlDocument();
            document.Load(model.ImportFile);

            ImportedList = new List<string>();
            mConnection.Open();
            try
            {
                foreach (XmlNode item in document.SelectNodes("/rss/channel/item"))
                {
                    using (NpgsqlCommand command = new NpgsqlCommand(
                        "INSERT INTO jira_issue (issue_key, summary, handler) VALUES (@key, @summary, @handler) " +
                        "ON CONFLICT (issue_key) DO NOTHING", mConnection))
                    {
                        string key = item["key"].InnerText;
                        command.Parameters.AddWithValue("key", key);
                        command.Parameters.AddWithValue("summary", item["summary"].InnerText);
                        command.Parameters.AddWithValue("handler", model.Handler);
                        if (command.ExecuteNonQuery() == 1)
                            ImportedList.Add(key);
                    }
                }
            }
            finally
            {
                mConnection.Close();
            }
        }
    }
}
