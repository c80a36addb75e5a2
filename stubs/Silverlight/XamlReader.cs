// Stand-in for the Silverlight 1.1 plug-in runtime: the XAML subset the project's views use.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlReader
    {
        private static readonly XName ClassName = XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml");

        internal static FrameworkElement Load(string xaml)
        {
            return (FrameworkElement)Create(XElement.Parse(xaml));
        }

        /// <summary>
        /// Runtime elements by name, app classes by clr-namespace prefix, x:Class on the root.
        /// </summary>
        private static object Create(XElement element)
        {
            string class_name = (string)element.Attribute(ClassName);
            object created = Activator.CreateInstance(class_name != null ? AppType(class_name) : ElementType(element.Name));
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (attribute.IsNamespaceDeclaration || attribute.Name == ClassName)
                    continue;
                if (name == "Name")
                    ((DependencyObject)created).SetValue(FrameworkElement.NameProperty, attribute.Value);
                else if (name.Contains('.'))
                    ((DependencyObject)created).SetValue(AttachedProperty(name), attribute.Value);
                else
                {
                    PropertyInfo property = created.GetType().GetProperty(name);
                    // Attribute text reaches the property only through Enum.Parse or
                    // Convert.ChangeType, so a value that needs a XAML type converter, such as a
                    // brush name, throws here, while Silverlight's parser converts it.
                    property.SetValue(created, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, attribute.Value)
                        : Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
                }
            }
            foreach (XElement child in element.Elements())
            {
                // <Canvas.Resources> fills that property; other children go to Children.
                string property = child.Name.LocalName.Contains('.') ? child.Name.LocalName.Split('.')[1] : "Children";
                // Every dotted child's property is cast to IList and filled, unlike Silverlight
                // XAML, where a property element can also set a single-valued property.
                IList list = (IList)created.GetType().GetProperty(property).GetValue(created);
                foreach (XElement item in child.Name.LocalName.Contains('.') ? child.Elements() : new[] { child })
                    list.Add(Create(item));
            }
            return created;
        }

        /// <summary>
        /// "Canvas.Left" is the static LeftProperty of the runtime's Canvas.
        /// </summary>
        internal static DependencyProperty AttachedProperty(string name)
        {
            string[] parts = name.Split('.');
            return (DependencyProperty)ElementType(parts[0]).GetField(parts[1] + "Property").GetValue(null);
        }

        private static Type ElementType(XName name)
        {
            if (name.NamespaceName.StartsWith("clr-namespace:"))
            {
                string[] parts = name.NamespaceName.Substring(14).Split(";assembly=");
                return AppType(parts[0] + "." + name.LocalName + ";assembly=" + parts[1]);
            }
            return typeof(XamlReader).Assembly.GetTypes().First(t => t.IsPublic && t.Name == name.LocalName);
        }

        /// <summary>
        /// "Namespace.Class;assembly=Assembly", as x:Class and clr-namespace name a type of the app.
        /// </summary>
        private static Type AppType(string name)
        {
            string[] parts = name.Split(";assembly=");
            return Assembly.Load(parts[1]).GetType(parts[0], true);
        }
    }
}
