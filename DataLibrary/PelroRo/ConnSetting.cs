/*
 * Stored MongoDB connection settings for an app: database, host, port, cluster flag, credential
 * database, user and password, a ready connection string and a collection name. Every string
 * defaults to null.
 */
using MongoDB.Entities;

namespace DataLibrary.Pelroro;

public class ConnSetting : Entity
{
    public string App { get; set; } = null;
    public string Database { get; set; } = null;
    public string Host { get; set; } = null;
    public bool IsCluster { get; set; }
    public int Port { get; set; }
    public string CredentialDatabase { get; set; } = null;
    public string CredentialUsername { get; set; } = null;
    public string CredentialPassword { get; set; } = null;
    public string ConnectionString { get; set; } = null;
    public string CollectionName { get; set; } = null;
}
