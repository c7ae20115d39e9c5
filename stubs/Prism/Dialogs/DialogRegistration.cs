// Stand-in for the Prism library (only the members this program calls).
using Prism.Dialogs;

namespace Prism.Dialogs
{
    /// <summary>The view and view model types registered under one dialog name (kept in the container under that name).</summary>
    public sealed class DialogRegistration
    {
        /// <summary>Records a dialog's view and view model types.</summary>
        public DialogRegistration(Type viewType, Type viewModelType)
        {
            ViewType = viewType;
            ViewModelType = viewModelType;
        }

        /// <summary>The view (a WPF UserControl or other FrameworkElement).</summary>
        public Type ViewType { get; }

        /// <summary>The view model (an <see cref="IDialogAware"/>).</summary>
        public Type ViewModelType { get; }
    }
}

namespace Prism.Ioc
{
    /// <summary>Registration of dialogs.</summary>
    public static class DialogRegistryExtensions
    {
        /// <summary>
        /// Registers the dialog view <typeparamref name="TView"/> with its view model
        /// <typeparamref name="TViewModel"/> under <paramref name="name"/> (the view's class
        /// name when null), for IDialogService.ShowDialog.
        /// </summary>
        public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry containerRegistry, string? name = null)
            where TViewModel : IDialogAware
        {
            name ??= typeof(TView).Name;
            containerRegistry.Register(typeof(object), typeof(TView), name);
            containerRegistry.RegisterInstance(typeof(DialogRegistration), new DialogRegistration(typeof(TView), typeof(TViewModel)), name);
            return containerRegistry;
        }
    }
}
