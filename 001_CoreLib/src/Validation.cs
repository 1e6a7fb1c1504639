/*
 * Two WPF ValidationRule checks for bound input: one accepts only text that parses as an int, the
 * other only a path that File.Exists reports as present. Failures return false with a message.
 */
namespace CoreLib
{
    using System.Globalization;
    using System.Windows.Controls;

    using CoreLib.Io;

    public class IsValidIntegerValidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int input;
            // cultureInfo is not used, and text such as 12.5 or 3000000000 fails.
            if (!int.TryParse(value.ToString(), out input))
            {
                return new ValidationResult(false, "Must be a number!");
            }

            return ValidationResult.ValidResult;
        }
    }

    public class FileExistsValidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (!File.Exists((string)value)) return new ValidationResult(false, string.Format("File {0} does not exist", value));
            return ValidationResult.ValidResult;
        }
    }
}
