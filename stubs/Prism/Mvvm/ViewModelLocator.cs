// Stand-in for the Prism library (only the members this program calls).
using System.ComponentModel;
using System.Windows;
using Prism.Ioc;

namespace Prism.Mvvm;

/// <summary>
/// The attached property AutoWireViewModel. When set to true on a view, the view model is found
/// by naming convention (Namespace.Views.FooView becomes Namespace.ViewModels.FooViewModel, in the
/// view's assembly), resolved from the application's container and set as the view's
/// DataContext. When false, nothing happens.
/// </summary>
public static class ViewModelLocator
{
    /// <summary>The AutoWireViewModel attached property.</summary>
    public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
        "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), new PropertyMetadata(false, OnAutoWireViewModelChanged));

    /// <summary>Gets AutoWireViewModel.</summary>
    public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

    /// <summary>Sets AutoWireViewModel.</summary>
    public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);

    private static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is not true) return;
        if (DesignerProperties.GetIsInDesignMode(d)) return;
        if (d is not FrameworkElement view) return;

        var viewModelType = FindViewModelType(view.GetType())
            ?? throw new InvalidOperationException($"No view model found for view {view.GetType().FullName}.");
        var container = ContainerLocator.Container
            ?? throw new InvalidOperationException("AutoWireViewModel needs the application's container (ContainerLocator).");
        view.DataContext = container.Resolve(viewModelType);
    }

    /// <summary>The view model type that the naming convention gives for <paramref name="viewType"/>, or null.</summary>
    public static Type? FindViewModelType(Type viewType)
    {
        var fullName = viewType.FullName;
        if (fullName == null) return null;
        var candidate = fullName.Replace(".Views.", ".ViewModels.");
        candidate += candidate.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
        return viewType.Assembly.GetType(candidate, throwOnError: false);
    }
}
