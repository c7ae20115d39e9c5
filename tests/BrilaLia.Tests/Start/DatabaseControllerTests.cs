/*
 * Starts a local MongoDB server from the copied seed file and points the ConnectionSettings
 * connection string at it through an environment variable. It then checks that each club id
 * resolves to the app name, database and local connection string held in its seed document.
 */
using System.IO;
using MongoStandIn;
using Start.Controllers;

namespace BrilaLia.Tests.Start;

/// <summary>
/// Start-up reads its MongoDB connection from the ConnSetting documents that the stand-in's seed
/// holds, at the address the ConnectionSettings connection string names.
/// </summary>
public class DatabaseControllerTests
{
    [Theory]
    [InlineData(0, "BrilaLia Pelroro", "BrilaLia")]
    [InlineData(3315, "CheckinTerminal 3315", "zenroto")]
    public void GetTemplateConnectionString_reads_the_club_s_setting_from_the_seed(int clubId, string app, string database)
    {
        var seed = Path.Combine(AppContext.BaseDirectory, "seed.json");
        using var server = MongoStandInServer.Start(seedFile: seed);
        var before = Environment.GetEnvironmentVariable("ConnectionStrings__ConnectionSettings");
        // Under .NET configuration the double underscore maps to
        // ConnectionStrings:ConnectionSettings.
        Environment.SetEnvironmentVariable("ConnectionStrings__ConnectionSettings", server.ConnectionString);
        try
        {
            var setting = DatabaseController.GetTemplateConnectionString(clubId);

            Assert.Equal(app, setting.App);
            Assert.Equal(database, setting.Database);
            Assert.StartsWith("mongodb://127.0.0.1", setting.ConnectionString);
        }
        finally
        {
            // Restoring in finally keeps the earlier value for later tests even when an assertion
            // fails.
            Environment.SetEnvironmentVariable("ConnectionStrings__ConnectionSettings", before);
        }
    }
}
