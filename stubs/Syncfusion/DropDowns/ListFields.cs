// Shared by the stand-in's drop-down components: reads an item's text and value through the field names of its
// FieldSettings (properties looked up by reflection; an item without such a property stands for itself).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns
{
    internal interface IFieldSettingsHost
    {
        void SetFields(string text, string value, string iconCss);
    }

    internal sealed class ListFields<TValue, TItem>
    {
        public string TextField;
        public string ValueField;
        public string IconCssField;

        private static object Read(TItem item, string field)
        {
            if (item == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(field))
            {
                var property = item.GetType().GetProperty(field);
                if (property != null)
                {
                    return property.GetValue(item);
                }
            }
            return item;
        }

        public string Text(TItem item) => Convert.ToString(Read(item, TextField), CultureInfo.CurrentCulture);

        public object RawValue(TItem item) => Read(item, ValueField);

        public string IconCss(TItem item) => string.IsNullOrEmpty(IconCssField) ? null : Convert.ToString(Read(item, IconCssField));

        public TValue Value(TItem item)
        {
            FieldChange.TryConvert(RawValue(item), out TValue value);
            return value;
        }

        // The item whose value equals the given value, or default when there is none.
        public TItem Find(IEnumerable<TItem> items, TValue value)
        {
            if (items == null || value == null)
            {
                return default;
            }
            foreach (TItem item in items)
            {
                if (SameValue(RawValue(item), value))
                {
                    return item;
                }
            }
            return default;
        }

        public static bool SameValue(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            return Equals(a, b) || string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.Ordinal);
        }

        // The items whose text contains the filter text (case-insensitive).
        public List<TItem> Filter(IEnumerable<TItem> items, string filter)
        {
            if (items == null)
            {
                return new List<TItem>();
            }
            if (string.IsNullOrEmpty(filter))
            {
                return items.ToList();
            }
            return items.Where(item => (Text(item) ?? "").Contains(filter, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }
    }
}
