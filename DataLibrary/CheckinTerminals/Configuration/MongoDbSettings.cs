/*
 * Holds the MongoDB connection string and database name, each defaulting to an empty string.
 */
namespace DataLibrary.CheckinTerminals.Configuration;

public class MongoDbSettings
{
    public string ConnectionString { get; set; } = string.Empty;
    public string DatabaseName { get; set; } = string.Empty;
}
