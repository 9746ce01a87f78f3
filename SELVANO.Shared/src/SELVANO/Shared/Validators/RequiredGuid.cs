/*
 * Treats Guid.Empty as a missing value for a Guid property, field or parameter.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SELVANO.Shared.Validators
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    internal class RequiredGuid : ValidationAttribute
    {
        /// <summary>
        /// {0} is filled with the member's display name when ValidationAttribute formats the error
        /// message.
        /// </summary>
        public const string ErrorMessage = "The {0} field is required.";

        public RequiredGuid() : base(ErrorMessage)
        {
        }

        public override bool IsValid(object? value)
        {
            // A null value passes, so a nullable Guid left unset is not rejected here.
            if (value == null)
                return true;

            // Any non-Guid value passes. A Guid fails only when it equals Guid.Empty, all zeros.
            return !(value is Guid guid) || guid != Guid.Empty;
        }
    }
}
