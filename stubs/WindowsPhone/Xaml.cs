// Stand-in for the Silverlight XAML reader behind Application.LoadComponent: reads a XAML file
// embedded in its assembly and sets up the component from it.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class Xaml
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces =
            { "System.Windows", "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media", "System.Windows.Media.Imaging" };

        /// <summary>
        /// Reads "/Assembly;component/path" from that assembly's embedded resources.
        /// </summary>
        internal static XElement Read(Uri resourceLocator)
        {
            var parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, 2, StringSplitOptions.None);
            using (var stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
                return XElement.Load(stream);
        }

        /// <summary>
        /// The class that a XAML file's x:Class names, in the XAML's assembly.
        /// </summary>
        internal static Type ClassOf(Uri resourceLocator)
        {
            var assembly = Assembly.Load(resourceLocator.OriginalString.TrimStart('/').Split(';')[0]);
            return assembly.GetType(Read(resourceLocator).Attribute(X + "Class").Value, true);
        }

        internal static object Create(XElement element, object root)
        {
            var type = TypeOf(element.Name);
            if (type == typeof(DataTemplate))
                return new DataTemplate(element.Elements().Single());
            var created = Activator.CreateInstance(type);
            Fill(created, element, root);
            return created;
        }

        internal static void Fill(object target, XElement element, object root)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
                SetAttribute(target, attribute, root);
            foreach (var child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    AddContent(target, Create(child, root));
                    continue;
                }
                // A property element: its children go into the property's list, or are its value.
                var property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                foreach (var value in child.Elements().Select(e => Create(e, root)))
                {
                    var list = property.GetValue(target) as IList;
                    if (list != null)
                        list.Add(value);
                    else
                        property.SetValue(target, value);
                }
            }
        }

        private static void SetAttribute(object target, XAttribute attribute, object root)
        {
            string name = attribute.Name.LocalName;
            if (attribute.Name.Namespace == X)
            {
                if (name == "Name")
                {
                    ((FrameworkElement)root).RegisterName(attribute.Value, target);
                    var element = target as FrameworkElement;
                    if (element != null)
                        element.Name = attribute.Value;
                }
                return;
            }
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                // An attached property: Owner.Property calls Owner.SetProperty(target, value).
                var ownerNamespace = attribute.Name.Namespace == XNamespace.None ? (XNamespace)Presentation : attribute.Name.Namespace;
                var setter = TypeOf(ownerNamespace + name.Substring(0, dot)).GetMethod("Set" + name.Substring(dot + 1));
                setter.Invoke(null, new[] { target, Value(attribute.Value, setter.GetParameters()[1].ParameterType) });
                return;
            }
            var ev = target.GetType().GetEvent(name);
            if (ev != null)
            {
                var handler = root.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, root, handler));
                return;
            }
            var property = target.GetType().GetProperty(name);
            // An attribute that names no property, event or attached property is kept in Values
            // under its own name, where the Silverlight XAML parser throws a XamlParseException.
            if (property == null)
                ((DependencyObject)target).Values[name] = attribute.Value;
            else if (attribute.Value.StartsWith("{Binding ", StringComparison.Ordinal))
                ((FrameworkElement)target).Bindings.Add(new Collections.Generic.KeyValuePair<PropertyInfo, string>(property, attribute.Value.Substring(9).TrimEnd('}')));
            else
                property.SetValue(target, Value(attribute.Value, property.PropertyType));
        }

        private static object Value(string text, Type type)
        {
            if (text.StartsWith("{StaticResource ", StringComparison.Ordinal))
                return Application.Current.Resources[text.Substring(16).TrimEnd('}')];
            if (type.IsEnum)
                return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static void AddContent(object target, object content)
        {
            var panel = target as Panel;
            if (panel != null)
                panel.Children.Add((UIElement)content);
            else
                ((ContentControl)target).Content = content;
        }

        /// <summary>
        /// The presentation namespace stands for the Silverlight namespaces, "clr-namespace:NS;assembly=A" for NS.
        /// </summary>
        private static Type TypeOf(XName name)
        {
            var namespaces = name.NamespaceName == Presentation
                ? PresentationNamespaces
                : new[] { name.NamespaceName.Split(';')[0].Substring("clr-namespace:".Length) };
            return namespaces.Select(ns => typeof(Xaml).Assembly.GetType(ns + "." + name.LocalName)).First(t => t != null);
        }
    }
}
