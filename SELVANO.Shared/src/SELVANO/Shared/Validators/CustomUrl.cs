/*
 * Validates a string as a URL by checking only that it ends in a dot followed by two or more
 * letters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace SELVANO.Shared.Validators
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    internal class CustomUrl : DataTypeAttribute
    {
        public CustomUrl() : base(DataType.Url)
        {
        }

        public override bool IsValid(object? value)
        {
            // A null value passes, so whether the field is required is left to other attributes.
            if (value == null)
                return true;
            // Any non-string value, such as a Uri, fails.
            if (!(value is string valueAsString))
                return false;

            // The pattern is anchored only at the end. For example, "example.com" passes via
            // ".com", "example.com/path" fails, and "example" fails.
            const string pattern = @"(\.[A-z]{2,})$";
            return Regex.IsMatch(valueAsString, pattern);
        }
    }
}
