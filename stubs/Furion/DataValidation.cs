// Stand-in for Furion's data validation (Furion is not served here).
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Furion.DataValidation;

/// <summary>
/// Validation rules.
/// </summary>
public enum ValidationTypes
{
    /// <summary>
    /// A number, optionally signed, with an optional fraction.
    /// </summary>
    Numeric,
}

/// <summary>
/// Fails a value whose text does not follow the rule; a null value is left to [Required].
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
public sealed class DataValidationAttribute : ValidationAttribute
{
    /// <summary>
    /// Creates the attribute for one rule.
    /// </summary>
    public DataValidationAttribute(ValidationTypes validationType)
    {
        ValidationType = validationType;
    }

    /// <summary>
    /// The rule.
    /// </summary>
    public ValidationTypes ValidationType { get; }

    /// <inheritdoc />
    public override bool IsValid(object value) => value is null || ValidationType switch
    {
        ValidationTypes.Numeric => Regex.IsMatch(Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty, @"^[+-]?\d+(\.\d+)?$"),
        _ => false,
    };
}
