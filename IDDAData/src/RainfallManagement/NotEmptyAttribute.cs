/*
 * Validation attribute that rejects a string that is empty or only whitespace. Null and non-string
 * values pass, because the pattern match succeeds only for a non-null string.
 */
using System.ComponentModel.DataAnnotations;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    internal class NotEmptyAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value is string str && string.IsNullOrWhiteSpace(str))
            {
                return new ValidationResult("The field cannot be empty.");
            }
            return ValidationResult.Success;
        }
    }
}
