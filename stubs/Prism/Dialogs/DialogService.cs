// Stand-in for the Prism library (only the members this program calls).
using System.Windows;
using System.Windows.Data;
using Prism.Ioc;

namespace Prism.Dialogs;

/// <summary>
/// Shows a registered dialog: resolves its view and view model, puts the view in a modal
/// window (titled by the view model's Title), calls OnDialogOpened when the window has loaded,
/// closes the window when the view model invokes RequestClose (if CanCloseDialog allows), then
/// calls OnDialogClosed and the callback.
/// </summary>
public class DialogService : IDialogService
{
    private readonly IContainerProvider _containerProvider;

    /// <summary>A dialog service over the application's container.</summary>
    public DialogService(IContainerProvider containerProvider)
    {
        _containerProvider = containerProvider ?? throw new ArgumentNullException(nameof(containerProvider));
    }

    /// <inheritdoc />
    public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
    {
        var application = Application.Current;
        if (application != null && !application.Dispatcher.CheckAccess())
        {
            application.Dispatcher.Invoke(() => ShowDialog(name, parameters, callback));
            return;
        }

        parameters ??= new DialogParameters();
        var registration = FindRegistration(name);
        var view = _containerProvider.Resolve(typeof(object), name) as FrameworkElement
            ?? throw new InvalidOperationException($"The view of dialog '{name}' is not a FrameworkElement.");

        if (view.DataContext is not IDialogAware viewModel)
        {
            viewModel = _containerProvider.Resolve(registration.ViewModelType) as IDialogAware
                ?? throw new InvalidOperationException($"The view model of dialog '{name}' does not implement IDialogAware.");
            view.DataContext = viewModel;
        }

        var window = new Window
        {
            Content = view,
            DataContext = viewModel,
            SizeToContent = SizeToContent.WidthAndHeight,
            ResizeMode = ResizeMode.NoResize,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            Title = viewModel.Title ?? string.Empty,
        };
        if (viewModel.GetType().GetProperty("Title")?.PropertyType == typeof(string))
            window.SetBinding(Window.TitleProperty, new Binding("Title"));

        var owner = application?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? application?.MainWindow;
        if (owner != null && owner != window && owner.IsLoaded)
            window.Owner = owner;

        IDialogResult? result = null;
        DialogCloseListener.Connect(viewModel, r =>
        {
            // The view model may ask from a timer thread, or before the window has loaded.
            void Close()
            {
                result = r;
                if (window.IsLoaded) window.Close();
                else window.Loaded += (_, _) => window.Close();
            }

            if (window.CheckAccess()) Close();
            else window.Dispatcher.Invoke(Close);
        });

        window.Loaded += (_, _) => viewModel.OnDialogOpened(parameters);
        window.Closing += (_, e) =>
        {
            if (!viewModel.CanCloseDialog()) e.Cancel = true;
        };
        window.Closed += (_, _) =>
        {
            DialogCloseListener.Connect(viewModel, null);
            viewModel.OnDialogClosed();
            window.Content = null;
            callback?.Invoke(result ?? new DialogResult(ButtonResult.None));
        };

        window.ShowDialog();
    }

    private DialogRegistration FindRegistration(string name)
    {
        try
        {
            return (DialogRegistration)_containerProvider.Resolve(typeof(DialogRegistration), name);
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException($"No dialog is registered under the name '{name}'.", ex);
        }
    }
}
