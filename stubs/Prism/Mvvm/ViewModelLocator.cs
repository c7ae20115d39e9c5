// Stand-in for the Prism library (only the members this program calls).
using System.Windows;

namespace Prism.Mvvm;

/// <summary>
/// The attached property AutoWireViewModel. The program sets it to false only, and then nothing
/// happens.
/// </summary>
public static class ViewModelLocator
{
    /// <summary>The AutoWireViewModel attached property.</summary>
    public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
        "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), new PropertyMetadata(false));

    /// <summary>Gets AutoWireViewModel.</summary>
    public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

    /// <summary>Sets AutoWireViewModel.</summary>
    public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);
}
