#pragma warning disable 1591

using System;
using System.Collections.Generic;
using Windows.UI.Xaml.Markup;

namespace SpectraSnap.SpectraSnap_XamlTypeInfo
{
    /// <summary>
    /// Answers the XAML framework for the project's own types: the pages that Frame.Navigate
    /// opens and the user controls that XAML creates, with the members XAML sets on them.
    /// Framework types are answered by name only (XamlSystemBaseType), so the framework uses its
    /// own metadata for them.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
    internal partial class XamlTypeInfoProvider
    {
        private readonly Dictionary<string, IXamlType> _xamlTypes = new Dictionary<string, IXamlType>();

        public IXamlType GetXamlTypeByType(Type type)
        {
            if (type == typeof(double))
                return GetXamlTypeByName("Double");
            if (type == typeof(int))
                return GetXamlTypeByName("Int32");
            return GetXamlTypeByName(type.FullName);
        }

        public IXamlType GetXamlTypeByName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return null;
            lock (_xamlTypes)
            {
                IXamlType xamlType;
                if (!_xamlTypes.TryGetValue(typeName, out xamlType))
                {
                    xamlType = CreateXamlType(typeName);
                    if (xamlType != null)
                        _xamlTypes.Add(typeName, xamlType);
                }
                return xamlType;
            }
        }

        private IXamlType CreateXamlType(string typeName)
        {
            const string page = "Windows.UI.Xaml.Controls.Page";
            const string userControl = "Windows.UI.Xaml.Controls.UserControl";
            switch (typeName)
            {
                case page:
                    return new XamlSystemBaseType(typeName, typeof(global::Windows.UI.Xaml.Controls.Page));
                case userControl:
                    return new XamlSystemBaseType(typeName, typeof(global::Windows.UI.Xaml.Controls.UserControl));
                case "Double":
                    return new XamlSystemBaseType(typeName, typeof(double));
                case "Int32":
                    return new XamlSystemBaseType(typeName, typeof(int));

                case "SpectraSnap.MainPage":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.MainPage), page, () => new global::SpectraSnap.MainPage());
                case "SpectraSnap.MeasurePage":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.MeasurePage), page, () => new global::SpectraSnap.MeasurePage());
                case "SpectraSnap.CalculationsPage":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.CalculationsPage), page, () => new global::SpectraSnap.CalculationsPage());
                case "SpectraSnap.SettingsPage":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.SettingsPage), page, () => new global::SpectraSnap.SettingsPage());
                case "SpectraSnap.SettingsPages.GeneralPage":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.SettingsPages.GeneralPage), page, () => new global::SpectraSnap.SettingsPages.GeneralPage());
                case "SpectraSnap.SettingsPages.SpectPage":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.SettingsPages.SpectPage), page, () => new global::SpectraSnap.SettingsPages.SpectPage());
                case "SpectraSnap.SettingsPages.GraphPage":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.SettingsPages.GraphPage), page, () => new global::SpectraSnap.SettingsPages.GraphPage());
                case "SpectraSnap.SettingsPages.CalPage":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.SettingsPages.CalPage), page, () => new global::SpectraSnap.SettingsPages.CalPage());
                case "SpectraSnap.SettingsPages.WiPage":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.SettingsPages.WiPage), page, () => new global::SpectraSnap.SettingsPages.WiPage());
                case "SpectraSnap.SettingsPages.Diagnostics":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.SettingsPages.Diagnostics), page, () => new global::SpectraSnap.SettingsPages.Diagnostics());
                case "SpectraSnap.SettingsPages.AboutPage":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.SettingsPages.AboutPage), page, () => new global::SpectraSnap.SettingsPages.AboutPage());

                case "SpectraSnap.MyGraph":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.MyGraph), userControl, () => new global::SpectraSnap.MyGraph());
                case "SpectraSnap.MyBarGraph":
                    return new XamlUserType(this, typeName, typeof(global::SpectraSnap.MyBarGraph), userControl, () => new global::SpectraSnap.MyBarGraph());
                case "SpectraSnap.RangeSelector":
                {
                    XamlUserType userType = new XamlUserType(this, typeName, typeof(global::SpectraSnap.RangeSelector), userControl, () => new global::SpectraSnap.RangeSelector());
                    userType.AddMember("Minimum", "Double", instance => ((global::SpectraSnap.RangeSelector)instance).Minimum, (instance, value) => ((global::SpectraSnap.RangeSelector)instance).Minimum = (double)value);
                    userType.AddMember("Maximum", "Double", instance => ((global::SpectraSnap.RangeSelector)instance).Maximum, (instance, value) => ((global::SpectraSnap.RangeSelector)instance).Maximum = (double)value);
                    userType.AddMember("RangeMin", "Double", instance => ((global::SpectraSnap.RangeSelector)instance).RangeMin, (instance, value) => ((global::SpectraSnap.RangeSelector)instance).RangeMin = (double)value);
                    userType.AddMember("RangeMax", "Double", instance => ((global::SpectraSnap.RangeSelector)instance).RangeMax, (instance, value) => ((global::SpectraSnap.RangeSelector)instance).RangeMax = (double)value);
                    return userType;
                }
                case "SpectraSnap.SignalStrength":
                {
                    XamlUserType userType = new XamlUserType(this, typeName, typeof(global::SpectraSnap.SignalStrength), userControl, () => new global::SpectraSnap.SignalStrength());
                    userType.AddMember("Strength", "Int32", instance => ((global::SpectraSnap.SignalStrength)instance).Strength, (instance, value) => ((global::SpectraSnap.SignalStrength)instance).Strength = (int)value);
                    userType.AddMember("SecurityOption", "Int32", instance => ((global::SpectraSnap.SignalStrength)instance).SecurityOption, (instance, value) => ((global::SpectraSnap.SignalStrength)instance).SecurityOption = (int)value);
                    return userType;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A framework type, known to the XAML framework by its name; only the name and the type are
    /// given.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
    internal partial class XamlSystemBaseType : IXamlType
    {
        public XamlSystemBaseType(string fullName, Type underlyingType)
        {
            FullName = fullName;
            UnderlyingType = underlyingType;
        }

        public string FullName { get; }
        public Type UnderlyingType { get; }

        public IXamlType BaseType => throw new NotImplementedException();
        public IXamlMember ContentProperty => throw new NotImplementedException();
        public bool IsArray => throw new NotImplementedException();
        public bool IsCollection => throw new NotImplementedException();
        public bool IsConstructible => throw new NotImplementedException();
        public bool IsDictionary => throw new NotImplementedException();
        public bool IsMarkupExtension => throw new NotImplementedException();
        public bool IsBindable => throw new NotImplementedException();
        public IXamlType ItemType => throw new NotImplementedException();
        public IXamlType KeyType => throw new NotImplementedException();
        public object ActivateInstance() => throw new NotImplementedException();
        public IXamlMember GetMember(string name) => throw new NotImplementedException();
        public void AddToVector(object instance, object value) => throw new NotImplementedException();
        public void AddToMap(object instance, object key, object value) => throw new NotImplementedException();
        public void RunInitializer() => throw new NotImplementedException();
        public object CreateFromString(string input) => throw new NotImplementedException();
    }

    /// <summary>
    /// A page or user control of the project: created through its parameterless constructor,
    /// with the members XAML sets on it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
    internal partial class XamlUserType : IXamlType
    {
        private readonly XamlTypeInfoProvider _provider;
        private readonly string _baseTypeName;
        private readonly Func<object> _activator;
        private readonly Dictionary<string, IXamlMember> _members = new Dictionary<string, IXamlMember>();

        public XamlUserType(XamlTypeInfoProvider provider, string fullName, Type underlyingType, string baseTypeName, Func<object> activator)
        {
            _provider = provider;
            FullName = fullName;
            UnderlyingType = underlyingType;
            _baseTypeName = baseTypeName;
            _activator = activator;
        }

        public void AddMember(string name, string typeName, Func<object, object> getter, Action<object, object> setter)
        {
            _members.Add(name, new XamlMember(_provider, this, name, typeName, getter, setter));
        }

        public string FullName { get; }
        public Type UnderlyingType { get; }
        public IXamlType BaseType => _provider.GetXamlTypeByName(_baseTypeName);
        public IXamlMember ContentProperty => null;
        public bool IsArray => false;
        public bool IsCollection => false;
        public bool IsConstructible => true;
        public bool IsDictionary => false;
        public bool IsMarkupExtension => false;
        public bool IsBindable => false;
        public IXamlType ItemType => null;
        public IXamlType KeyType => null;

        public object ActivateInstance()
        {
            return _activator();
        }

        public IXamlMember GetMember(string name)
        {
            IXamlMember member;
            _members.TryGetValue(name, out member);
            return member;
        }

        public void AddToVector(object instance, object value) => throw new NotImplementedException();
        public void AddToMap(object instance, object key, object value) => throw new NotImplementedException();
        public object CreateFromString(string input) => throw new NotImplementedException();

        public void RunInitializer()
        {
            // Registers the type's dependency properties before XAML sets them.
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(UnderlyingType.TypeHandle);
        }
    }

    /// <summary>
    /// A dependency property of a user type (every member listed above is one), read and written
    /// through its CLR property.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 10.0.18362.1")]
    internal partial class XamlMember : IXamlMember
    {
        private readonly XamlTypeInfoProvider _provider;
        private readonly string _typeName;
        private readonly Func<object, object> _getter;
        private readonly Action<object, object> _setter;

        public XamlMember(XamlTypeInfoProvider provider, IXamlType targetType, string name, string typeName, Func<object, object> getter, Action<object, object> setter)
        {
            _provider = provider;
            TargetType = targetType;
            Name = name;
            _typeName = typeName;
            _getter = getter;
            _setter = setter;
        }

        public string Name { get; }
        public IXamlType TargetType { get; }
        public IXamlType Type => _provider.GetXamlTypeByName(_typeName);
        public bool IsAttachable => false;
        public bool IsDependencyProperty => true;
        public bool IsReadOnly => false;

        public object GetValue(object instance)
        {
            return _getter(instance);
        }

        public void SetValue(object instance, object value)
        {
            _setter(instance, value);
        }
    }
}

#pragma warning restore 1591
