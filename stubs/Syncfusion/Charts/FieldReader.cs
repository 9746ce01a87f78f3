// Shared by the sf-views renderers (charts, kanban, schedule, pivot, diagram): reads a named field of a data item
// (a property path such as "A.B", or a key of a dictionary row).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Syncfusion.Blazor.Charts
{
    internal static class FieldReader
    {
        public static object Read(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
            {
                return null;
            }
            object current = item;
            foreach (var name in path.Split('.'))
            {
                if (current == null)
                {
                    return null;
                }
                if (current is IDictionary<string, object> dictionary)
                {
                    dictionary.TryGetValue(name, out current);
                    continue;
                }
                var property = current.GetType().GetProperty(name);
                current = property?.GetValue(current);
            }
            return current;
        }

        public static string Text(object item, string path, string format = null)
        {
            var value = Read(item, path);
            if (value is IFormattable formattable && !string.IsNullOrEmpty(format))
            {
                return formattable.ToString(format, CultureInfo.CurrentCulture);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>Sets a property of item, converting text to the property's type.</summary>
        public static void Write(object item, string name, object value)
        {
            var property = item?.GetType().GetProperty(name);
            if (property == null || !property.CanWrite)
            {
                return;
            }
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            object converted = value == null || type.IsInstanceOfType(value) ? value
                : type == typeof(Guid) ? Guid.Parse(Convert.ToString(value, CultureInfo.InvariantCulture))
                : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            property.SetValue(item, converted);
        }
    }
}
