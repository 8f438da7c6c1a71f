using System.Configuration;
using Autofac;
using Npgsql;

namespace TeamView.Common
{
    /// <summary>
    /// Registers what the import controller is built with: a connection to the program's
    /// database, from the "Importer" connection string.
    /// </summary>
    public class CommonModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(c => new NpgsqlConnection(
                ConfigurationManager.ConnectionStrings["Importer"].ConnectionString));
        }
    }
}
