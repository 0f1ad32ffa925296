using System;
using UFIDA.U8.Portal.GuaZhangQueR;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GuaZhangQueR.Tests
{
    /// <summary>Starts the SQL Server stand-in once, with the scripts that the start command runs.</summary>
    static class StandIn
    {
        public const string Connection = "Data Source=127.0.0.1;Initial Catalog=UFDATA_006_2020;User ID=sa;Password=test";
        /// <summary>
        /// Lazy runs Program.Start only on the first read of Value, so later Start calls skip the
        /// server start and just reset the connection.
        /// </summary>
        static readonly Lazy<bool> started = new Lazy<bool>(() =>
        {
            GuaZhangQueR.SqlServer.Program.Start(1433, "vendor.sql", "GuaZhangQueR.sql");
            return true;
        });

        public static string Start()
        {
            bool ok = started.Value;
            SqlHelper.ConnectionString = Connection;
            return Connection;
        }
    }
}
