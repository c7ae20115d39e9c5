/*
 * Gives a Description that is looked up lazily in a resource class. The text passed to the
 * constructor is used as the resource key, and the first read replaces it with the localized
 * string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace BrilaLia.Base.Attributes
{
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public sealed class LocalizableDescriptionAttribute: DescriptionAttribute
    {
        /// <summary>
        /// The class whose static ResourceManager and Culture properties are read when Description
        /// is first read.
        /// </summary>
        private readonly Type _resourcesType;

        private bool _isLocalized;

        public LocalizableDescriptionAttribute(string description, Type resourcesType) : base(description)
        {
            _resourcesType = resourcesType;
        }

        public override string Description
        {
            get
            {
                if (!_isLocalized)
                {
                    // Both properties are fetched by reflection as static members, public or
                    // non-public; a null Culture lets ResourceManager fall back to the current UI
                    // culture.
                    ResourceManager resourceManager = _resourcesType.InvokeMember("ResourceManager", BindingFlags.GetProperty | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, null, new object[0]) as ResourceManager;
                    CultureInfo cultureInfo = _resourcesType.InvokeMember("Culture", BindingFlags.GetProperty | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, null, new object[0]) as CultureInfo;
                    // This is set before the lookup, so the key is resolved only once and later
                    // reads return the stored value.
                    _isLocalized = true;
                    if (resourceManager != null)
                    {
                        // A missing key gives an empty string rather than the key, so "Foo" with
                        // no resource becomes "".
                        DescriptionValue = (resourceManager.GetString(DescriptionValue, cultureInfo) ?? string.Empty);
                    }
                }
                return DescriptionValue;
            }
        }
    }
}
