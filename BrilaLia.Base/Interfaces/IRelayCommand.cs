/*
 * Extends ICommand so callers can tell a command to notify listeners that CanExecute may have
 * changed.
 */
using System.Windows.Input;

namespace BrilaLia.Base.Interfaces;

public interface IRelayCommand : ICommand
{
    void NotifyCanExecuteChanged();
}
