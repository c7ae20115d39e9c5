// Stand-in for the Prism library (only the members this program calls).
using System.Collections;

namespace Prism.Dialogs;

/// <summary>Named values passed into and out of a dialog.</summary>
public interface IDialogParameters : IEnumerable<KeyValuePair<string, object>>
{
    /// <summary>Adds a value (a key may hold several).</summary>
    void Add(string key, object value);

    /// <summary>The first value under <paramref name="key"/> as <typeparamref name="T"/>; default when there is none.</summary>
    T GetValue<T>(string key);

    /// <summary>The first value under <paramref name="key"/> as <typeparamref name="T"/>, if there is one.</summary>
    bool TryGetValue<T>(string key, out T value);
}

/// <summary>A list of named values (keys compared exactly).</summary>
public class DialogParameters : IDialogParameters
{
    private readonly List<KeyValuePair<string, object>> _entries = new();

    /// <inheritdoc />
    public void Add(string key, object value)
    {
        if (key == null) throw new ArgumentNullException(nameof(key));
        _entries.Add(new KeyValuePair<string, object>(key, value));
    }

    /// <inheritdoc />
    public T GetValue<T>(string key) => TryGetValue<T>(key, out var value) ? value : default!;

    /// <inheritdoc />
    public bool TryGetValue<T>(string key, out T value)
    {
        foreach (var entry in _entries)
        {
            if (entry.Key == key && TryConvert(entry.Value, out value)) return true;
        }
        value = default!;
        return false;
    }

    // A value of type T is returned as is; a null becomes default(T).
    private static bool TryConvert<T>(object? raw, out T value)
    {
        if (raw is T typed)
        {
            value = typed;
            return true;
        }
        value = default!;
        if (raw == null) return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
        return false;
    }

    /// <inheritdoc />
    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.ToList().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
