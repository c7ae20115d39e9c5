using System.IO;
using MongoDB.Driver;
using MongoDB.Entities;
using MongoStandIn;
using Npgsql;
using PelroRo.Contexts.BrilaLia;
using PelroRo.Contexts.Golfverwaltung;
using PelroRo.Models;
using Mandant = PelroRo.ModelsVerwaltung.Mandant;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrilaLia.Tests.Infrastructure;

[CollectionDefinition("Databases")]
public class DatabasesCollection : ICollectionFixture<Databases>
{
}

/// <summary>
/// The program's two stores, fresh for a test run: the MongoDB stand-in on a free port as the
/// "BrilaLia" database of the static DB, and the PostgreSQL databases BrilaLia and Golfverwaltung
/// (built from the SQL shipped in PelroRo) on the server named by BRILALIA_TEST_PG, which
/// ConnectionStrings__BrilaLia / ConnectionStrings__Golfverwaltung point the contexts at.
/// </summary>
public sealed class Databases : IAsyncLifetime
{
    private static int _lastCardNumber = 10000000;

    private MongoStandInServer _mongo = null!;

    public async Task InitializeAsync()
    {
        _mongo = MongoStandInServer.Start();
        await DB.InitAsync("BrilaLia", MongoClientSettings.FromConnectionString(_mongo.ConnectionString));

        var server = Environment.GetEnvironmentVariable("BRILALIA_TEST_PG")
                     ?? throw new InvalidOperationException("BRILALIA_TEST_PG names no PostgreSQL server.");
        var contexts = Path.Combine(RepositoryRoot(), "PelroRo", "Contexts");
        Environment.SetEnvironmentVariable("ConnectionStrings__BrilaLia",
            await CreateDatabase(server, "brilalia_test", Path.Combine(contexts, "BrilaLia", "brilalia.sql")));
        Environment.SetEnvironmentVariable("ConnectionStrings__Golfverwaltung",
            await CreateDatabase(server, "golfverwaltung_test", Path.Combine(contexts, "Golfverwaltung", "golfverwaltung.sql")));
    }

    public Task DisposeAsync()
    {
        _mongo.Dispose();
        return Task.CompletedTask;
    }

    /// <summary>A card number no other test has used in this run.</summary>
    public static int NextCardNumber() => Interlocked.Increment(ref _lastCardNumber);

    /// <summary>Adds rows (cards, records, stations, customers, ...) to the BrilaLia database.</summary>
    public static async Task Add(params object[] rows)
    {
        await using var context = new BrilaLiaContext();
        context.AddRange(rows);
        await context.SaveChangesAsync();
    }

    /// <summary>Adds the card programmes (mandates) of clubs to the Golfverwaltung database.</summary>
    public static async Task AddMandants(params (int Dgv, int Acceptance, string Name)[] mandants)
    {
        await using GolfverwaltungContext context = new();
        context.Mandants.AddRange(mandants.Select(t => new Mandant { Dgv = t.Dgv, Acceptance = t.Acceptance, Name = t.Name }));
        await context.SaveChangesAsync();
    }

    /// <summary>A card row valid for a year from today.</summary>
    public static Card Card(int acceptance, int cardNumber, int? groupNr = null, bool closed = false) => new()
    {
        Acceptance = acceptance,
        CardNumber = cardNumber,
        ValidFrom = DateTime.Today,
        ValidTill = DateTime.Today.AddYears(1),
        GroupNr = groupNr,
        Group = groupNr == null ? null : $"Gruppe {groupNr}",
        Closed = closed
    };

    /// <summary>A usage record: "K" card not sold yet, "V" sale, "3" 18 holes, "9" 9 holes.</summary>
    public static Data Record(int acceptance, int cardNumber, string dataType, decimal restRounds, DateTime accessDate,
        int clubId = 0, int maxRounds = 5) => new()
    {
        Acceptance = acceptance,
        CardNumber = cardNumber,
        DataType = dataType,
        RestRounds = restRounds,
        MaxRounds = maxRounds,
        AccessDate = accessDate,
        Created = accessDate,
        ClubId = clubId,
        LastName = "Muster",
        FirstName = "Max",
        Remarks = string.Empty
    };

    private static async Task<string> CreateDatabase(string server, string name, string schemaFile)
    {
        await using (var admin = new NpgsqlConnection(server))
        {
            await admin.OpenAsync();
            await new NpgsqlCommand($"DROP DATABASE IF EXISTS {name} WITH (FORCE)", admin).ExecuteNonQueryAsync();
            await new NpgsqlCommand($"CREATE DATABASE {name}", admin).ExecuteNonQueryAsync();
        }
        var connectionString = $"{server};Database={name}";
        await using var connection = new NpgsqlConnection(connectionString);
        await connection.OpenAsync();
        await new NpgsqlCommand(await File.ReadAllTextAsync(schemaFile), connection).ExecuteNonQueryAsync();
        return connectionString;
    }

    private static string RepositoryRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "tests", "BrilaLia.Tests")))
            dir = dir.Parent ?? throw new DirectoryNotFoundException("No repository root above " + AppContext.BaseDirectory);
        return dir.FullName;
    }
}
