/*
 * Turns a parameterless action and an optional predicate into a WPF ICommand; CanExecute and
 * Execute both ignore the command parameter.
 */
using BrilaLia.Base.Interfaces;
using System.Runtime.CompilerServices;

namespace BrilaLia.Base.Classes;

public sealed class RelayCommand : IRelayCommand
{
    private readonly Action execute;
    private readonly Func<bool> canExecute;

    public event EventHandler CanExecuteChanged;

    public RelayCommand(Action execute)
    {
        ArgumentNullException.ThrowIfNull(execute);

        this.execute = execute;
    }

    public RelayCommand(Action execute, Func<bool> canExecute)
    {
        ArgumentNullException.ThrowIfNull(execute);

        ArgumentNullException.ThrowIfNull(canExecute);

        this.execute = execute;
        this.canExecute = canExecute;
    }

    /// <summary>
    /// CanExecuteChanged is raised only here, so callers must call this whenever the state read by
    /// the predicate changes.
    /// </summary>
    public void NotifyCanExecuteChanged()
    {
        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool CanExecute(object parameter) => canExecute?.Invoke() ?? true;

    public void Execute(object parameter) => execute();
}
