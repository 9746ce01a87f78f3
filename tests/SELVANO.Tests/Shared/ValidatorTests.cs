/*
 * Tests the shared validation attributes and the Employee model's data annotations directly,
 * without a server, through IsValid and Validator.TryValidateObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using SELVANO.Shared.Models;
using SELVANO.Shared.Validators;
using Xunit;

namespace SELVANO.Tests.Shared
{
    public class ValidatorTests
    {
        [Fact]
        public void RequiredGuid_refuses_only_the_empty_guid()
        {
            var rule = new RequiredGuid();
            Assert.False(rule.IsValid(Guid.Empty));
            Assert.True(rule.IsValid(Guid.NewGuid()));
            // Null passes; among the shown inputs, only Guid.Empty fails.
            Assert.True(rule.IsValid(null));
            Assert.Equal("The Owner field is required.", rule.FormatErrorMessage("Owner"));
        }

        [Fact]
        public void CustomUrl_needs_a_top_level_domain_at_the_end()
        {
            var rule = new CustomUrl();
            Assert.True(rule.IsValid("www.example.com"));
            Assert.False(rule.IsValid("http://localhost"));
            // A value that is not a string fails, while null passes.
            Assert.False(rule.IsValid(42));
            Assert.True(rule.IsValid(null));
        }

        [Fact]
        public void Employee_messages_come_from_the_shared_resources()
        {
            // LastNames is filled, so exactly two failures are expected: the empty FirstNames and
            // a 21-character phone number against a 20-character limit.
            var employee = new Employee { FirstNames = "", LastNames = "Hansen", PhoneMobile = new string('1', 21) };
            var results = new List<ValidationResult>();

            // With the last argument true, every attribute is checked, including length rules, not
            // only Required.
            Assert.False(Validator.TryValidateObject(employee, new ValidationContext(employee), results, true));

            var messages = results.ToDictionary(r => r.MemberNames.Single(), r => r.ErrorMessage);
            Assert.Equal(2, messages.Count);
            Assert.Equal("The FirstNames field is required.", messages["FirstNames"]);
            Assert.Equal("The field PhoneMobile must be a string with a maximum length of 20.", messages["PhoneMobile"]);
        }
    }
}
