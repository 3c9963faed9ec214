// Part of the stand-in for Microsoft SQL Server: listens for SQL Server's TDS protocol on 127.0.0.1 and hands
// every request on to PostgreSQL. Usage: SqlServer <port> "<Npgsql connection string>".
using System.Net;
using System.Net.Sockets;
using Npgsql;

namespace SqlServerStandIn;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: SqlServer <port> \"<Npgsql connection string>\"");
            return 2;
        }
        var builder = new NpgsqlConnectionStringBuilder(args[1]);
        builder.Options = (builder.Options + " -c DateStyle=ISO,MDY").Trim();
        var dataSource = NpgsqlDataSource.Create(builder.ConnectionString);
        string helpers = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "helpers.sql"));
        for (int attempt = 1; ; attempt++)
        {
            try
            {
                using var connection = dataSource.OpenConnection();
                using var install = new NpgsqlCommand(helpers, connection);
                install.ExecuteNonQuery();
                break;
            }
            catch (Exception e) when (attempt < 30 && e is NpgsqlException and not PostgresException)
            {
                Console.Error.WriteLine("SQL Server stand-in: waiting for PostgreSQL: " + e.Message);
                Thread.Sleep(1000);
            }
        }
        // This binds only the loopback address, so it takes connections from this machine alone,
        // whereas SQL Server's TCP listener can be reached from other machines.
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() => new Session(client, dataSource).Run()) { IsBackground = true }.Start();
        }
    }
}
