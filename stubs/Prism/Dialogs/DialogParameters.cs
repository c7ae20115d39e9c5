// Stand-in for the Prism library (only the members this program calls).
using System.Collections;

namespace Prism.Dialogs;

/// <summary>Named values passed into and out of a dialog.</summary>
public interface IDialogParameters : IEnumerable<KeyValuePair<string, object>>
{
    /// <summary>Adds a value (a key may hold several).</summary>
    void Add(string key, object value);

    /// <summary>True when <paramref name="key"/> holds a value.</summary>
    bool ContainsKey(string key);

    /// <summary>The number of values.</summary>
    int Count { get; }

    /// <summary>The distinct keys.</summary>
    IEnumerable<string> Keys { get; }

    /// <summary>The first value under <paramref name="key"/> as <typeparamref name="T"/>; default when there is none.</summary>
    T GetValue<T>(string key);

    /// <summary>Every value under <paramref name="key"/> that is a <typeparamref name="T"/>.</summary>
    IEnumerable<T> GetValues<T>(string key);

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
    public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

    /// <inheritdoc />
    public int Count => _entries.Count;

    /// <inheritdoc />
    public IEnumerable<string> Keys => _entries.Select(e => e.Key).Distinct().ToArray();

    /// <inheritdoc />
    public T GetValue<T>(string key) => TryGetValue<T>(key, out var value) ? value : default!;

    /// <inheritdoc />
    public IEnumerable<T> GetValues<T>(string key)
    {
        var result = new List<T>();
        foreach (var entry in _entries)
        {
            if (entry.Key == key && TryConvert<T>(entry.Value, out var converted)) result.Add(converted);
        }
        return result;
    }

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

    // A value of type T is returned as is; a null becomes default(T); other convertible values
    // (numbers, strings, enums by name) are converted.
    private static bool TryConvert<T>(object? raw, out T value)
    {
        if (raw is T typed)
        {
            value = typed;
            return true;
        }
        value = default!;
        if (raw == null) return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
        var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        try
        {
            if (target.IsEnum)
            {
                value = (T)(raw is string s ? Enum.Parse(target, s) : Enum.ToObject(target, raw));
                return true;
            }
            if (raw is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                value = (T)Convert.ChangeType(raw, target, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
        }
        catch (Exception ex) when (ex is InvalidCastException or FormatException or OverflowException or ArgumentException)
        {
        }
        return false;
    }

    /// <inheritdoc />
    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.ToList().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
