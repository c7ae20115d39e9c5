// Stand-in for a MongoDB server for this program's tests and local runs: command line "MongoStandIn [--port N] [--seed FILE]".
namespace MongoStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        int port = 27017;
        string? seed = null;
        // Only --port and --seed are understood; other mongod options print usage and exit with
        // code 2.
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--port" when i + 1 < args.Length: port = int.Parse(args[++i]); break;
                case "--seed" when i + 1 < args.Length: seed = args[++i]; break;
                default:
                    Console.Error.WriteLine("usage: MongoStandIn [--port N] [--seed FILE]");
                    return 2;
            }
        }
        using var server = MongoStandInServer.Start(port, seed);
        Console.WriteLine($"MongoStandIn listening on 127.0.0.1:{server.Port} ({server.ConnectionString}){(seed != null ? ", seed " + seed : "")}");
        var done = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => done.Set();
        done.Wait();
        return 0;
    }
}
