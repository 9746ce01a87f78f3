// Shared by the stand-in's input components: tells an enclosing EditForm that a bound field changed, and converts
// values between the types the inputs are bound to.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Forms;

namespace Syncfusion.Blazor
{
    internal static class FieldChange
    {
        // Notifies the EditContext of the field named by the bind expression, so validation runs for it.
        public static void Notify<T>(EditContext editContext, Expression<Func<T>> expression)
        {
            if (editContext != null && expression != null)
            {
                editContext.NotifyFieldChanged(FieldIdentifier.Create(expression));
            }
        }

        // The EditContext's validation css class ("modified", "invalid") for the bound field.
        public static string CssClass<T>(EditContext editContext, Expression<Func<T>> expression)
        {
            if (editContext == null || expression == null)
            {
                return null;
            }
            return editContext.FieldCssClass(FieldIdentifier.Create(expression));
        }

        // Converts a value (e.g. an item's key property or typed text) to T; null or an unconvertible value gives default.
        public static bool TryConvert<T>(object value, out T result)
        {
            result = default;
            if (value == null)
            {
                return true;
            }
            if (value is T typed)
            {
                result = typed;
                return true;
            }
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (value is string text)
                {
                    if (text.Length == 0 && (Nullable.GetUnderlyingType(typeof(T)) != null || !typeof(T).IsValueType))
                    {
                        return true;
                    }
                    var converter = TypeDescriptor.GetConverter(target);
                    result = (T)converter.ConvertFromString(null, CultureInfo.CurrentCulture, text);
                    return true;
                }
                if (target == typeof(Guid))
                {
                    result = (T)(object)Guid.Parse(value.ToString());
                    return true;
                }
                if (target.IsEnum)
                {
                    result = (T)Enum.ToObject(target, value);
                    return true;
                }
                if (target == typeof(string))
                {
                    result = (T)(object)Convert.ToString(value, CultureInfo.CurrentCulture);
                    return true;
                }
                result = (T)Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is NotSupportedException || ex is OverflowException || ex is ArgumentException)
            {
                result = default;
                return false;
            }
        }
    }
}
