// Stand-in for the Prism library (only the members this program calls).
using System.Windows.Markup;

// XAML finds PrismApplication, RegionManager.RegionName and ViewModelLocator.AutoWireViewModel
// under the usual Prism namespace URI.
[assembly: XmlnsPrefix("http://prismlibrary.com/", "prism")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Navigation.Regions")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
