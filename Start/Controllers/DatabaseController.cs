/*
 * Loads one ConnSetting document by its App value from the "ConnSetting" collection of a MongoDB
 * database named "ConnectionSettings". Both GetTemplateConnectionString overloads read the
 * configured "ConnectionSettings" connection string, open that database with a short-lived client
 * and pass it to TemplateConnectionString. The int overload first turns a club id into the App
 * key.
 */
using DataLibrary.Pelroro;
using MongoDB.Driver;
using System.Linq;

namespace Start.Controllers
{
    public class DatabaseController
    {
        public static ConnSetting TemplateConnectionString(IMongoDatabase database, string app)
        {

            var collection = database.GetCollection<ConnSetting>("ConnSetting");
            // ToList loads every match. First then throws InvalidOperationException when none
            // matches, and with duplicates the first returned document wins.
            var list = collection.Find(t => t.App == app).ToList();

            // setting laden
            return list.First();

        }
        public static ConnSetting GetTemplateConnectionString(string app)
        {
            var connectionString = PelroRo.Contexts.AppSettings.ConnectionString("ConnectionSettings");
            // The client is disposed when the method returns, so the lookup must finish inside
            // this method.
            using var mongoClient = new MongoClient(connectionString);
            var database = mongoClient.GetDatabase("ConnectionSettings");
            return TemplateConnectionString(database, app);
        }

        public static ConnSetting GetTemplateConnectionString(int clubId = 0)
        {
            var conString = PelroRo.Contexts.AppSettings.ConnectionString("ConnectionSettings");
            using var mongoClient = new MongoClient(conString);
            var database = mongoClient.GetDatabase("ConnectionSettings");
            
            // Only club 3315 reads its own "CheckinTerminal 3315" entry; every other id, including
            // the default 0, shares "BrilaLia Pelroro".
            return clubId != 3315
                ? TemplateConnectionString(database, "BrilaLia Pelroro")
                : TemplateConnectionString(database, "CheckinTerminal " + clubId);
        }
    }
}
