using System.Configuration;
using System.Data.Common;
using System.Data.Linq;

namespace TorvaFen.Repository.Data
{
    /// <summary>
    /// The repository's database. The connection comes from the "TorvaFen" connection string in
    /// Web.config, made by the DbProviderFactories entry that its providerName names.
    /// </summary>
    public class Context : DataContext
    {
        public Context() : base(CreateConnection())
        {
        }

        public Table<FileSystemInfo> FileSystemInfos
        {
            get { return GetTable<FileSystemInfo>(); }
        }

        public Table<Request> Requests
        {
            get { return GetTable<Request>(); }
        }

        public Table<User> Users
        {
            get { return GetTable<User>(); }
        }

        private static DbConnection CreateConnection()
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["TorvaFen"];
            DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            connection.ConnectionString = settings.ConnectionString;
            return connection;
        }
    }
}
