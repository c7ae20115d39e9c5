/*
 * Keeps one process-wide lookup from data type code to definition, with user-added codes backed by
 * MongoDB. InitializeAsync fills it with four built-in codes and the stored dynamic ones, and
 * should run before lookups, since GetByKuerzel and GetAllTypesAsync read only the cache.
 * RegisterDynamicType and DeleteDynamicType change the cache under the write lock, then write to
 * the database outside it. A reader-writer lock guards cache access, and a separate semaphore
 * serialises initialization.
 */
using System.Collections.Concurrent;
using MongoDB.Driver;
using MongoDB.Entities;

namespace DataLibrary.Pelroro.DataTypes;

public sealed class DataTypeRegistry : IDisposable
{
    // Thread-safe Singleton using Lazy<T>
    private static readonly Lazy<DataTypeRegistry> _instance = new(() => new DataTypeRegistry());

    // Verwende Dictionary für direkten Zugriff
    private readonly ReaderWriterLockSlim _lock = new();
    /// <summary>
    /// Uses the default string comparer, so codes are case-sensitive: "R18" and "r18" are different
    /// keys.
    /// </summary>
    private readonly ConcurrentDictionary<string, DataTypeDefinition> _typeByKuerzel = new();

    private readonly SemaphoreSlim _initializationLock = new(1, 1);
    private bool _isInitialized;

    private DataTypeRegistry()
    {
    }

    public static DataTypeRegistry Instance => _instance.Value;


    /// <summary>
    ///     Initialisation
    /// </summary>
    /// <returns></returns>
    public async Task InitializeAsync()
    {
        await _initializationLock.WaitAsync();
        try
        {
            // After a successful run, later calls do nothing. If loading throws, the flag stays
            // false and the next call retries, with TryAdd skipping the static codes already
            // added.
            if (!_isInitialized)
            {
                RegisterStaticType(new DataTypeDefinition("R18", "18-Loch Runde", true));
                RegisterStaticType(new DataTypeDefinition("R9", "9-Loch Runde", true));
                RegisterStaticType(new DataTypeDefinition("V", "Verkauf", true));
                RegisterStaticType(new DataTypeDefinition("K", "Kommission", true));

                // Runs after the static codes, so a stored code equal to one of them is skipped
                // and the static definition stays.
                await LoadDynamicTypesFromDatabaseAsync();
                _isInitialized = true;
            }
        }
        finally
        {
            _initializationLock.Release();
        }
    }

    private void RegisterStaticType(DataTypeDefinition definition)
    {
        _typeByKuerzel.TryAdd(definition.Kuerzel, definition);
    }


    /// <summary>
    ///     Register new data type
    /// </summary>
    /// <param name="kuerzel"></param>
    /// <param name="beschreibung"></param>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    public async Task<DataTypeDefinition> RegisterDynamicType(string kuerzel, string beschreibung,
        bool clientSearchable = false)
    {
        DataTypeDefinition definition;
        // The upgradeable read lock keeps the existence check and the insert atomic against other
        // writers.
        _lock.EnterUpgradeableReadLock();
        try
        {
            if (_typeByKuerzel.ContainsKey(kuerzel))
                throw new ArgumentException($"Kürzel '{kuerzel}' existiert bereits.");

            _lock.EnterWriteLock();
            try
            {
                // Marked dynamic, so it gets a creation time and DeleteDynamicType may remove it
                // later.
                definition = new DataTypeDefinition(kuerzel, beschreibung, clientSearchable, true);

                if (!_typeByKuerzel.TryAdd(definition.Kuerzel, definition))
                    throw new InvalidOperationException("Fehler beim Hinzufügen des neuen Typs zum Cache.");
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }
        finally
        {
            _lock.ExitUpgradeableReadLock();
        }

        // Saved after the lock is released, because ReaderWriterLockSlim is tied to the acquiring
        // thread and must not be held across an await.
        await SaveToDatabaseAsync(definition);
        return definition;
    }

    private async Task SaveToDatabaseAsync(DataTypeDefinition definition)
    {
        var dynamicType = new DataType
        {
            Kuerzel = definition.Kuerzel,
            Beschreibung = definition.Beschreibung,
            ClientSearchable = definition.ClientSearchable,
            ErstelltAm = definition.ErstelltAm
        };

        // The new entity has no ID, so each call inserts a new document.
        await dynamicType.SaveAsync();
    }

    public async Task LoadDynamicTypesFromDatabaseAsync()
    {
        // The database read happens before the write lock is taken, so the lock is not held during
        // the query.
        var dynamicTypes = await DB.Find<DataType>().ExecuteAsync();

        _lock.EnterWriteLock();
        try
        {
            foreach (var dynamicType in dynamicTypes)
            {
                // Loaded types are user-defined, so DeleteDynamicType can still remove them after a
                // reload; they keep the searchable flag they were stored with.
                var definition = new DataTypeDefinition(
                    dynamicType.Kuerzel,
                    dynamicType.Beschreibung,
                    dynamicType.ClientSearchable,
                    true
                )
                {
                    ErstelltAm = dynamicType.ErstelltAm
                };

                _typeByKuerzel.TryAdd(definition.Kuerzel, definition);
            }
        }
        finally
        {
            _lock.ExitWriteLock();
        }
    }

    public async Task<bool> DeleteDynamicType(string kuerzel)
    {
        _lock.EnterWriteLock();
        try
        {
            // Returns false for unknown codes and for built-in ones, so R18 cannot be deleted.
            if (!_typeByKuerzel.TryGetValue(kuerzel, out var definition) || !definition.IsDynamisch) return false;

            _typeByKuerzel.TryRemove(kuerzel, out _);
        }
        finally
        {
            _lock.ExitWriteLock();
        }

        // Removes every stored document with this code, outside the lock.
        await DB.DeleteAsync<DataType>(t => t.Kuerzel == kuerzel);

        return true;
    }

    public DataTypeDefinition GetByKuerzel(string kuerzel)
    {
        _lock.EnterReadLock();
        try
        {
            // Null for an unknown code.
            _typeByKuerzel.TryGetValue(kuerzel, out var definition);
            return definition;
        }
        finally
        {
            _lock.ExitReadLock();
        }
    }

    public async Task<List<DataTypeDefinition>> GetAllTypesAsync()
    {
        _lock.EnterReadLock();
        try
        {
            return _typeByKuerzel.Values.OrderBy(t => t.Kuerzel).ToList();
        }
        finally
        {
            _lock.ExitReadLock();
        }
    }

    public void Dispose()
    {
        _lock.Dispose();
        _initializationLock.Dispose();
    }
}
