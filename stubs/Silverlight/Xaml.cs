// Stand-in for Silverlight's XAML reader (System.Windows.Markup.XamlReader, and Application.LoadComponent
// through it): one small reader over System.Xml for the XAML that this program writes. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    public static class XamlReader
    {
        const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        const string X = "http://schemas.microsoft.com/winfx/2006/xaml";
        const string Compatibility = "http://schemas.openxmlformats.org/markup-compatibility/2006";

        static readonly Dictionary<string, Type> PresentationTypes = typeof(XamlReader).Assembly.GetExportedTypes()
            .Where(t => t.Namespace.StartsWith("System.Windows")).ToDictionary(t => t.Name);

        /// <summary>Builds the tree; x:Name names go to the root (a template's names to the template).</summary>
        public static object Load(string xaml)
        {
            XElement element = XElement.Parse(xaml);
            object root = Activator.CreateInstance(TypeOf(element.Name));
            LoadInto(root, element);
            return root;
        }

        internal static void LoadInto(object root, XElement element)
        {
            var names = (root as ControlTemplate)?.Names ?? (root as FrameworkElement)?.Names ?? new Dictionary<string, object>();
            var ignorable = new HashSet<string>(((string)element.Attribute(XName.Get("Ignorable", Compatibility)) ?? "")
                .Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(prefix => element.GetNamespaceOfPrefix(prefix).NamespaceName));
            Fill(root, element, names, ignorable);
        }

        static void Fill(object target, XElement element, Dictionary<string, object> names, HashSet<string> ignorable)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                string ns = attribute.Name.NamespaceName, name = attribute.Name.LocalName;
                if (attribute.IsNamespaceDeclaration || ns == Compatibility || ignorable.Contains(ns) || (ns == X && name == "Class")) continue;
                if (ns == X && name == "Name")
                    names[attribute.Value] = target;
                else if (name.Contains('.'))
                {
                    string[] parts = name.Split('.');
                    var field = TypeOf(XName.Get(parts[0], Presentation)).GetField(parts[1] + "Property");
                    var property = (DependencyProperty)field.GetValue(null);
                    ((DependencyObject)target).SetValue(property, Convert(attribute.Value, property.Type));
                }
                else
                {
                    // An attribute that names no property fails here with a
                    // NullReferenceException, where Silverlight throws a XamlParseException.
                    PropertyInfo property = target.GetType().GetProperty(name);
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
                }
            }

            foreach (XElement child in element.Elements())
            {
                if (ignorable.Contains(child.Name.NamespaceName)) continue;
                if (child.Name.LocalName.Contains('.'))
                {
                    // A property element: its children are the property's value or go into its collection.
                    PropertyInfo property = target.GetType().GetProperty(child.Name.LocalName.Split('.')[1]);
                    foreach (XElement item in child.Elements())
                        AddOrSet(target, property, Create(item, names, ignorable));
                }
                else
                {
                    var content = target.GetType().GetProperty("Children")
                        ?? target.GetType().GetProperty("Content", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    AddOrSet(target, content, Create(child, names, ignorable));
                }
            }
        }

        static void AddOrSet(object target, PropertyInfo property, object value)
        {
            if (property.GetValue(target) is IList list) list.Add(value);
            else property.SetValue(target, value);
        }

        static object Create(XElement element, Dictionary<string, object> names, HashSet<string> ignorable)
        {
            object created = Activator.CreateInstance(TypeOf(element.Name));
            Fill(created, element, names, ignorable);
            return created;
        }

        /// <summary>The presentation namespace maps to this stand-in's types, clr-namespace: to the app's.</summary>
        static Type TypeOf(XName name)
        {
            if (name.NamespaceName == Presentation) return PresentationTypes[name.LocalName];
            string clrNamespace = name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0];
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(clrNamespace + "." + name.LocalName)).First(t => t != null);
        }

        static object Convert(string text, Type type)
        {
            // Braced markup extensions such as {StaticResource} are not parsed and pass on as
            // literal text, unlike Silverlight.
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            // Only names of Colors properties are read, and this stub's Colors has just Black and
            // White. A "#AARRGGBB" value, which Silverlight accepts, throws here.
            if (type == typeof(Brush)) return new SolidColorBrush((Color)typeof(Colors).GetProperty(text).GetValue(null));
            if (type == typeof(ImageSource)) return new BitmapImage(new Uri(text, UriKind.Relative));
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
