// Internal: reads row values by field path and turns the grid's sort/filter state into OData options or a local query.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Syncfusion.Blazor.Grids
{
    internal class SortEntry
    {
        public string Field;
        public SortDirection Direction;
    }

    internal class FilterEntry
    {
        public string Field;
        public Operator Operator;
        public object Value;
        public bool? MatchCase;
    }

    internal static class GridData
    {
        private static readonly ConcurrentDictionary<(Type, string), PropertyInfo> Properties = new ConcurrentDictionary<(Type, string), PropertyInfo>();

        private static PropertyInfo Property(Type type, string name) =>
            Properties.GetOrAdd((type, name), key => key.Item1.GetProperty(key.Item2, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase));

        // "XNavigation.Name" walks the navigation; a null on the way gives null.
        internal static object GetValue(object row, string field)
        {
            if (row == null || string.IsNullOrEmpty(field))
            {
                return null;
            }
            object value = row;
            foreach (var name in field.Split('.'))
            {
                var property = value == null ? null : Property(value.GetType(), name);
                value = property?.GetValue(value);
            }
            return value;
        }

        internal static void SetValue(object row, string field, object value)
        {
            var property = row == null || string.IsNullOrEmpty(field) ? null : Property(row.GetType(), field);
            property?.SetValue(row, value);
        }

        internal static Type GetFieldType(Type rowType, string field)
        {
            var type = rowType;
            foreach (var name in (field ?? "").Split('.'))
            {
                var property = type == null ? null : Property(type, name);
                type = property?.PropertyType;
            }
            return type == null ? null : Nullable.GetUnderlyingType(type) ?? type;
        }

        // Turns text typed in the filter bar into a value of the field's type; null when it does not parse.
        internal static object Parse(string text, Type type)
        {
            if (type == null || type == typeof(string))
            {
                return text;
            }
            var culture = CultureInfo.CurrentCulture;
            if (type == typeof(bool))
            {
                return bool.TryParse(text, out var b) ? b : null;
            }
            if (type == typeof(DateTime))
            {
                return DateTime.TryParse(text, culture, DateTimeStyles.None, out var d) ? d : null;
            }
            if (type == typeof(DateOnly))
            {
                return DateOnly.TryParse(text, culture, DateTimeStyles.None, out var d) ? d : null;
            }
            if (type == typeof(Guid))
            {
                return Guid.TryParse(text, out var g) ? g : null;
            }
            if (type.IsEnum)
            {
                return Enum.TryParse(type, text, true, out var e) ? e : null;
            }
            if (decimal.TryParse(text, NumberStyles.Any, culture, out var number))
            {
                try
                {
                    return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }

        internal static string OrderBy(IEnumerable<SortEntry> sorts) =>
            string.Join(",", sorts.Select(s => Path(s.Field) + (s.Direction == SortDirection.Descending ? " desc" : " asc")));

        internal static string Filter(IEnumerable<FilterEntry> filters, bool caseSensitive) =>
            string.Join(" and ", filters.Select(f => "(" + Filter(f, f.MatchCase ?? caseSensitive) + ")"));

        private static string Filter(FilterEntry filter, bool caseSensitive)
        {
            var field = Path(filter.Field);
            var value = filter.Value;
            if (value is string text && !caseSensitive && filter.Operator != Operator.IsNotNull)
            {
                field = "tolower(" + field + ")";
                value = text.ToLowerInvariant();
            }
            switch (filter.Operator)
            {
                case Operator.IsNotNull:
                    return field + " ne null";
                case Operator.Contains when value is string:
                    return "contains(" + field + "," + Literal(value) + ")";
                case Operator.StartsWith when value is string:
                    return "startswith(" + field + "," + Literal(value) + ")";
                case Operator.DoesNotEndWith when value is string:
                    return "not endswith(" + field + "," + Literal(value) + ")";
                case Operator.GreaterThanOrEqual:
                    return field + " ge " + Literal(value is DateTime g ? g.Date : value);
                default:
                    if (value is DateTime d)
                    {
                        return field + " ge " + Literal(d.Date) + " and " + field + " lt " + Literal(d.Date.AddDays(1));
                    }
                    return field + " eq " + Literal(value);
            }
        }

        internal static bool Matches(object row, FilterEntry filter, bool caseSensitive)
        {
            var actual = GetValue(row, filter.Field);
            var value = filter.Value;
            var comparison = filter.MatchCase ?? caseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            if (filter.Operator == Operator.IsNotNull)
            {
                return actual != null;
            }
            if (value is string text)
            {
                var s = actual?.ToString();
                switch (filter.Operator)
                {
                    case Operator.Contains:
                        return s != null && s.Contains(text, comparison);
                    case Operator.StartsWith:
                        return s != null && s.StartsWith(text, comparison);
                    case Operator.DoesNotEndWith:
                        return s == null || !s.EndsWith(text, comparison);
                    case Operator.GreaterThanOrEqual:
                        return s != null && string.Compare(s, text, comparison) >= 0;
                    default:
                        return string.Equals(s, text, comparison);
                }
            }
            if (filter.Operator == Operator.GreaterThanOrEqual)
            {
                return actual != null && Compare(actual, value is DateTime d ? d.Date : value) >= 0;
            }
            if (value is DateTime day && actual is DateTime at)
            {
                return at >= day.Date && at < day.Date.AddDays(1);
            }
            return Equals(actual, value) || (actual != null && value != null && Compare(actual, value) == 0);
        }

        internal static int Compare(object x, object y)
        {
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }
            if (x is string sx && y is string sy)
            {
                return string.Compare(sx, sy, StringComparison.CurrentCultureIgnoreCase);
            }
            if (x.GetType() != y.GetType() && x is IConvertible && y is IConvertible && !(x is DateTime) && !(y is DateTime))
            {
                try
                {
                    return Convert.ToDecimal(x, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(y, CultureInfo.InvariantCulture));
                }
                catch (Exception)
                {
                    return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
                }
            }
            return x is IComparable c ? c.CompareTo(y) : string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
        }

        internal static List<T> ApplyLocal<T>(IEnumerable<T> source, IList<FilterEntry> filters, IList<SortEntry> sorts, bool caseSensitive)
        {
            IEnumerable<T> rows = (source ?? Enumerable.Empty<T>()).Where(r => filters.All(f => Matches(r, f, caseSensitive)));
            IOrderedEnumerable<T> ordered = null;
            foreach (var sort in sorts)
            {
                var comparer = Comparer<object>.Create(Compare);
                Func<T, object> key = r => GetValue(r, sort.Field);
                ordered = ordered == null
                    ? (sort.Direction == SortDirection.Descending ? rows.OrderByDescending(key, comparer) : rows.OrderBy(key, comparer))
                    : (sort.Direction == SortDirection.Descending ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer));
            }
            return (ordered ?? rows).ToList();
        }

        internal static IEnumerable<object> AsObjects(object source) =>
            source is IEnumerable items && !(source is string) ? items.Cast<object>() : Enumerable.Empty<object>();

        private static string Path(string field) => (field ?? "").Replace('.', '/');

        private static string Literal(object value) => value switch
        {
            null => "null",
            string s => "'" + s.Replace("'", "''") + "'",
            bool b => b ? "true" : "false",
            DateTime d => d.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture),
            DateOnly d => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            Enum e => Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => "'" + value.ToString().Replace("'", "''") + "'"
        };
    }
}
