/*
 * Validation attribute that accepts a value only when its string form exactly matches one of a
 * configured list of strings.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace MelveLin.Utils.Attributes;

public class StringRangeAttribute : ValidationAttribute
{
    public string[] AllowableValues { get; set; }

    public StringRangeAttribute(string[] allowableValues, string errorMessage = null)
    {
        AllowableValues = allowableValues;
        ErrorMessage = errorMessage;
    }

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
        // Null always passes, so a missing value has to be rejected by another attribute.
        if (value is null)
        {
            return ValidationResult.Success;
        }

        // Case-sensitive match; with a null list every non-null value fails.
        if (AllowableValues?.Contains(value?.ToString()) == true)
        {
            return ValidationResult.Success;
        }

        if (string.IsNullOrEmpty(ErrorMessage))
        {
            // For {"A","B"} this gives "Please enter one of the allowable values: A, B.".
            ErrorMessage = "Please enter one of the allowable values: " + (AllowableValues == null ? "No allowable values found" : string.Join(", ", AllowableValues)) + ".";
        }

        return new ValidationResult(ErrorMessage);
    }
}
