// Stand-in for the Prism library (only the members this program calls).
using System.Windows.Input;

namespace Prism.Commands;

/// <summary>
/// Shared part of the delegate commands. CanExecuteChanged is raised on the synchronization
/// context that was current when the command was created (the UI thread's, for commands made
/// by view models), or directly when there was none or the caller is already on it.
/// </summary>
public abstract class DelegateCommandBase : ICommand
{
    private readonly SynchronizationContext? _synchronizationContext = SynchronizationContext.Current;

    /// <inheritdoc />
    public event EventHandler? CanExecuteChanged;

    /// <summary>Tells bound controls to query CanExecute again.</summary>
    public void RaiseCanExecuteChanged() => OnCanExecuteChanged();

    /// <summary>Raises CanExecuteChanged.</summary>
    protected virtual void OnCanExecuteChanged()
    {
        var handler = CanExecuteChanged;
        if (handler == null) return;
        if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
            _synchronizationContext.Post(_ => handler(this, EventArgs.Empty), null);
        else
            handler(this, EventArgs.Empty);
    }

    /// <summary>Runs the command with the parameter a control passes.</summary>
    protected abstract void Execute(object? parameter);

    /// <summary>Asks whether the command can run with the parameter a control passes.</summary>
    protected abstract bool CanExecute(object? parameter);

    void ICommand.Execute(object? parameter) => Execute(parameter);

    bool ICommand.CanExecute(object? parameter) => CanExecute(parameter);
}

/// <summary>A command without parameter that calls delegates.</summary>
public class DelegateCommand : DelegateCommandBase
{
    private readonly Action _executeMethod;
    private readonly Func<bool> _canExecuteMethod;

    /// <summary>A command that can always run.</summary>
    public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
    {
    }

    /// <summary>A command that can run while <paramref name="canExecuteMethod"/> returns true.</summary>
    public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
    {
        _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
    }

    /// <summary>Runs the command.</summary>
    public void Execute() => _executeMethod();

    /// <summary>True when the command can run.</summary>
    public bool CanExecute() => _canExecuteMethod();

    /// <inheritdoc />
    protected override void Execute(object? parameter) => Execute();

    /// <inheritdoc />
    protected override bool CanExecute(object? parameter) => CanExecute();
}

/// <summary>A command with a parameter of type <typeparamref name="T"/> that calls delegates.</summary>
public class DelegateCommand<T> : DelegateCommandBase
{
    private readonly Action<T> _executeMethod;
    private readonly Func<T, bool> _canExecuteMethod;

    /// <summary>A command that can always run.</summary>
    public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true)
    {
    }

    /// <summary>A command that can run while <paramref name="canExecuteMethod"/> returns true for the parameter.</summary>
    public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
    {
        _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
    }

    /// <summary>Runs the command with <paramref name="parameter"/>.</summary>
    public void Execute(T parameter) => _executeMethod(parameter);

    /// <summary>True when the command can run with <paramref name="parameter"/>.</summary>
    public bool CanExecute(T parameter) => _canExecuteMethod(parameter);

    /// <inheritdoc />
    protected override void Execute(object? parameter) => Execute(Convert(parameter));

    /// <inheritdoc />
    protected override bool CanExecute(object? parameter) => CanExecute(Convert(parameter));

    // A null parameter becomes default(T); any other value must be a T.
    private static T Convert(object? parameter) => parameter == null ? default! : (T)parameter;
}
